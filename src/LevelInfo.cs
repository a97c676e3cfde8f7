/*
 * Shows one level tile. Init stores the Level, sets the title, tints the tile and label by lock
 * state while keeping each image's alpha, and shows either the collected badges or a lock icon.
 * SelectLevel starts an unlocked level. For a locked bonus level outside legacy mode, it opens the
 * code entry screen with this tile as the target.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class LevelInfo : MonoBehaviour {

	public int levelID;
	public Color lockedColor;
	public Color unlockedColor;
	public Color labelBackgroundLockedColor;
	public Color labelBackgroundUnlockedColor;
	public Text title;
	public Text titleShadow;
	public Image background;
	public Image labelBackground;
	public GameObject unlockedGO;
	public GameObject lockedGO;
	public GameObject bonusLockGO;
	public GameObject lockGO;
	public Image[] badgeIcons;

	[HideInInspector]
	public Level level;
	
	private float bgAlpha;
	private float labelBGAlpha;

	public void Init(Level level) {
		this.level = level;
		
		title.text = level.title;
		titleShadow.text = title.text;

		// Alpha is read from the Image before recolouring; an alpha of 0.6 with an opaque unlocked
		// colour gives that colour at 0.6. A second Init reads the same alpha back.
		bgAlpha = background.color.a;
		labelBGAlpha = labelBackground.color.a;
		background.color = GetTextureColor(bgAlpha);
		labelBackground.color = GetLabelBackgroundTextureColor(labelBGAlpha);

		lockedGO.SetActive(!level.unlocked);
		unlockedGO.SetActive(level.unlocked);
		badgeIcons[0].transform.parent.gameObject.SetActive(level.unlocked);
		labelBackground.gameObject.SetActive(level.unlocked);

		if (level.unlocked) {
			for (int i = 0; i < badgeIcons.Length; i ++) {
				// The count of icons shown equals badgesCollected; with 2 collected, the first two
				// icons show.
				bool collected = i < level.badgesCollected;
				badgeIcons[i].gameObject.SetActive(collected);
			}
		} else if (level.isBonusLevel) {
			lockGO.SetActive(false);
			bonusLockGO.SetActive(true);
		}
	}

	public void SelectLevel() {
		AudioManager.PlayButtonE();
		if (!level.unlocked) {
			if (level.isBonusLevel && !DataManager.legacyModeEnabled) {
				CodeEntryController.unlockTarget = this;
				MenuController.GoToScreen(Screens.Code);
			}
			// Locked levels stop here and never reach LevelController.
			return;
		}

		LevelController.SelectLevel(level);
	}
	
	private Color GetTextureColor(float originalAlpha) {
		Color color = level.unlocked ? unlockedColor : lockedColor;
		color.a = originalAlpha;
		return color;
	}
	
	private Color GetLabelBackgroundTextureColor(float originalAlpha) {
		Color color = level.unlocked ? labelBackgroundUnlockedColor : labelBackgroundLockedColor;
		color.a = originalAlpha;
		return color;
	}
}
