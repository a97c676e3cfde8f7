/*
 * Opens whatever text the assigned Text element shows as a URL.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenURL : MonoBehaviour {
	[SerializeField] private Text url;

	public void Open()
	{
		Application.OpenURL(url.text);
	}
}
