/*
 * Fills the sibling Text from Localization using the lower-cased category name and componentName,
 * upper-casing the result unless allCaps is off. RefreshText also answers the language-change
 * broadcast.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadFromLocalization : MonoBehaviour {

	[SerializeField] private Category category;
	[SerializeField] private string componentName;
	[SerializeField] private bool allCaps = true;

	void OnEnable () {
		if (componentName.Length == 0) {
			Debug.LogError("[Developer] Load from localization does not have a component name set. " + name);
			return;
		}

		RefreshText();
	}

	public void RefreshText() {
		Text text = GetComponent<Text>();
		text.text = Localization.GetValue(category.ToString().ToLower(), componentName);
		if (allCaps)
			text.text = text.text.ToUpper();
	}

	private enum Category {
		headings,
		misc
	}
}
