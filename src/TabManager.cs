/*
 * Shows character tabs on a canvas that starts hidden, finding each tab by matching its GameObject
 * name to the character's name.
 */
using UnityEngine;

public class TabManager : MonoBehaviour {

	public GameObject[] tabs;
	public static TabManager instance;

	private Canvas canvas;

	void Awake() {
		// The last TabManager to wake becomes the instance.
		instance = this;
		canvas = transform.parent.GetComponent<Canvas>();
		ToggleCanvas(false);
	}

	public void ToggleCanvas(bool isOn) {
		canvas.enabled = isOn;
	}

	public void DisableTabs() {
		foreach (GameObject tab in tabs) {
			tab.SetActive(false);
		}
		ToggleCanvas(false);
	}

	public void EnableTab(Transform character, bool activate) {

		CharacterTab characterTab = GetCharacterTab(character);
		characterTab.gameObject.SetActive(activate);
		characterTab.SetCharacterTransform(character);

	}

	public void SetAlarm(Transform character, bool activate) {

		CharacterTab characterTab = GetCharacterTab(character);
		characterTab.SetAlarm(activate);

	}

	/// <summary>
	/// Returns null when no tab name matches; the first match wins.
	/// </summary>
	private CharacterTab GetCharacterTab(Transform character) {

		foreach (GameObject tab in tabs) {
			if (tab.name == character.name) {
				return tab.GetComponent<CharacterTab>();
			}
		}
		
		return null;

	}

}
