/*
 * Fills a level-start sign from Director.currentLevel when it is enabled, and releases its sprite
 * when it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartSign : MonoBehaviour {

	private const string levelFormat = "{0} {1}-{2}"; // Level: 1-1

	private const string imageFormat = "UI/Start Signs/StartSign_{0}";

	public Animation anim;
	public Image sign;
	public Text stage;
	public Text stageShadow;
	public Text level;
	public Text levelShadow;
	[HideInInspector]
	public GameObject screeen;

	void OnEnable() {

		if (GameManager.instance == null) return;

		screeen = transform.parent.gameObject;

		Level currentLevel = Director.currentLevel;

		stage.text = currentLevel.stage.title;
		stageShadow.text = stage.text;
		// With stage id 2 and level id 3, this shows the localized label followed by "2-3"; the
		// shadow texts copy the main texts.
		level.text = string.Format(levelFormat, Localization.GetValue("misc", "level_start"), currentLevel.stage.id, currentLevel.id);
		levelShadow.text = level.text;

		// Stage id 2 loads the sprite at UI/Start Signs/StartSign_2.
		string imagePath = string.Format(imageFormat, currentLevel.stage.id);
		Sprite image = Resources.Load<Sprite>(imagePath);
		sign.sprite = image;

	}

	public void DoneAnimating() {

		GameManager.DoneStartSign();
		screeen.SetActive(false);

	}

	void OnDisable() {

		Sprite image = sign.sprite;
		sign.sprite = null;
		
		// The sprite is detached first so that the image no longer refers to it when it is
		// unloaded.
		Resources.UnloadAsset(image);
		System.GC.Collect();

	}
	
}
