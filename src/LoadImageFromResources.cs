/*
 * On enable, loads a sprite from Resources under "UI/", using the French name when French is
 * active and that name is set. On disable, unloads it.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadImageFromResources : MonoBehaviour {

	private Image image;

	public string imageName;
	public string imageNameFrench;

	void OnEnable() {
		if (image == null)
			image = GetComponent<Image>();

		string name = imageName;
		if (DataManager.language == Language.French && imageNameFrench.Length != 0)
			name = imageNameFrench;

		Sprite sprite = Resources.Load<Sprite>("UI/" + name);
		image.sprite = sprite;
	}

	void OnDisable() {
		Sprite sprite = image.sprite;
		image.sprite = null;
		Resources.UnloadAsset(sprite);

		System.GC.Collect();
	}
}
