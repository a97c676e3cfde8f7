using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits in the "Loading" scene. Director stores the destination in sceneOnDeck before it loads
/// this scene; once the previous scene is gone this loads the destination.
/// </summary>
public class LoadSceneOnDeck : MonoBehaviour {

	void Start() {
		if (string.IsNullOrEmpty(Director.sceneOnDeck)) {
			Debug.LogError("[Developer] The loading scene was opened with no scene on deck.");
			return;
		}

		// The previous scene's assets are free now, before the next scene loads its own.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		SceneManager.LoadScene(Director.sceneOnDeck);
	}
}
