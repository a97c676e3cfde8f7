using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits in the "Loading" scene. Director stores the destination in sceneOnDeck before it loads
/// this scene; once the previous scene is gone this loads the destination.
/// </summary>
public class LoadSceneOnDeck : MonoBehaviour {

	void Start() {
		SceneManager.LoadScene(Director.sceneOnDeck);
	}
}
