/*
 * Sends Garnedor event Scene2/OK on Awake, and Load returns to GarnedorTesterScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class NewScene : MonoBehaviour {
    private void Awake() {
        SOLDARIA.Garnedor.Event( "Scene2", "OK" );
    }

    public void Load() {
        SceneManager.LoadScene( "GarnedorTesterScene" );
    }
}
