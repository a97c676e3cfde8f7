/*
 * Loads a game-over background and character sprite chosen by the current level's stage id when
 * enabled, and unloads both when disabled, so they are held only while the sign is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverSign : MonoBehaviour {

	private const string signFormat = "UI/Game Over Backgrounds/GameOver_Background_{0}";
	private const string charFormat = "UI/Game Over Characters/Character_{0}";

	public Image background;
	public Image character;

	void OnEnable() {
		Level level = Director.currentLevel;
		// Stage 3, for example, loads "UI/Game Over Backgrounds/GameOver_Background_3".
		string path = string.Format(signFormat, level.stage.id);
		Sprite sprite = Resources.Load<Sprite>(path);
		background.sprite = sprite;
		
		path = string.Format(charFormat, level.stage.id);
		sprite = Resources.Load<Sprite>(path);
		character.sprite = sprite;
	}

	/// <summary>
	/// Each Image reference is cleared before UnloadAsset, so the Image does not keep pointing at
	/// the released sprite.
	/// </summary>
	void OnDisable() {
		Sprite sprite = background.sprite;
		background.sprite = null;
		Resources.UnloadAsset(sprite);

		sprite = character.sprite;
		character.sprite = null;
		Resources.UnloadAsset(sprite);

		System.GC.Collect();
	}
}
