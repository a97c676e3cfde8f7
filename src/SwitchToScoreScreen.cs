/*
 * Gives a parameterless method that asks the HUD to show the score screen.
 */
using UnityEngine;

public class SwitchToScoreScreen : MonoBehaviour {

	public void ActivatePanel() {

		HUDController.instance.SwitchToScoreScreen();

	}

}
