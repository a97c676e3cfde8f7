/*
 * Destroys its own GameObject three seconds after Start runs.
 */
using UnityEngine;

public class DestroyAfterTime : MonoBehaviour {

	const float delayTime = 3f;

	void Start () {
		Invoke("DestroyMe", delayTime);
	}

	void DestroyMe()
	{
		Destroy (this.gameObject);
	}
}
