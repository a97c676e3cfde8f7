using UnityEngine;
using SOLDARIA;

/// <summary>
/// Every game event goes out as one Garnedor event. Levels are progression events named
/// "Stage{stage}:Level{level}"; the rest are design events named from the method, e.g. PauseOn
/// sends "Pause:On". IDs are built only from fixed words, ids, level titles ("2-3") and enum
/// names, so each part stays within the trackers' rules (letters, digits, '-', '_'; at most five
/// parts of 32 characters).
/// </summary>
public static class AnalyticsManager {

	private const string stageFormat = "Stage{0}";
	private const string levelFormat = "Level{0}";

	#region Levels
	public static void LevelStart(Level level) {
		Garnedor.StartProgress(StageName(level.stage), LevelName(level));
	}

	/// <summary>
	/// Carries the seconds played before the character died.
	/// </summary>
	public static void LevelFail(Level level) {
		Garnedor.FailProgress(StageName(level.stage), LevelName(level), (int)GameManager.gameTimer);
	}

	public static void LevelComplete(Level level, int badges) {
		Garnedor.CompleteProgress(StageName(level.stage), LevelName(level), badges);
	}
	#endregion

	#region Level screens
	public static void PauseOn() { Design("Pause:On"); }
	public static void PauseOff() { Design("Pause:Off"); }
	public static void PauseExit() { Design("Pause:Exit"); }
	public static void PauseRestart() { Design("Pause:Restart"); }
	public static void PauseInstructions() { Design("Pause:Instructions"); }
	public static void CompleteExit() { Design("Complete:Exit"); }
	public static void CompleteRestart() { Design("Complete:Restart"); }
	public static void CompleteNext() { Design("Complete:Next"); }
	public static void FailedExit() { Design("Failed:Exit"); }
	public static void FailedRestart() { Design("Failed:Restart"); }

	/// <summary>
	/// The value is the real time in seconds the fast forward button was held.
	/// </summary>
	public static void DidFastForward(float seconds) { Design("Did:FastForward", seconds); }
	#endregion

	#region Instructions
	public static void InstructionsOpen() { Design("Instructions:Open"); }

	public static void InstructionsExit(Instruction instruction) {
		Design("Instructions:Exit:" + PageName(instruction));
	}

	public static void InstructionsNext(Level level, Instruction instruction, bool isTutorial) {
		Design(InstructionID("Next", level, instruction, isTutorial));
	}

	public static void InstructionsBack(Level level, Instruction instruction, bool isTutorial) {
		Design(InstructionID("Back", level, instruction, isTutorial));
	}

	public static void InstructionsReady(Level level, Instruction instruction, bool isTutorial) {
		Design(InstructionID("Ready", level, instruction, isTutorial));
	}

	/// <summary>
	/// e.g. "Instructions:Next:Floor:Tutorial:1-1". Director keeps the last level after leaving it,
	/// so outside a level the place is "Menu".
	/// </summary>
	static string InstructionID(string action, Level level, Instruction instruction, bool isTutorial) {
		string place = (level != null && GameManager.instance != null) ? level.title : "Menu";
		return "Instructions:" + action + ":" + PageName(instruction) + ":" + (isTutorial ? "Tutorial" : "Help") + ":" + place;
	}

	static string PageName(Instruction instruction) {
		return instruction == null ? "None" : instruction.instructionType.ToString();
	}
	#endregion

	#region Menu and settings
	public static void MapReturn() { Design("Map:Return"); }
	public static void SettingsOpen() { Design("Settings:Open"); }
	public static void SettingsClose() { Design("Settings:Close"); }
	public static void SettingsOpenCredits() { Design("Settings:Open:Credits"); }
	public static void SettingsCloseCredits() { Design("Settings:Close:Credits"); }
	public static void SettingsEnglish() { Design("Settings:English"); }
	public static void SettingsFrench() { Design("Settings:French"); }
	public static void SettingsVolumeOn() { Design("Settings:Volume:On"); }
	public static void SettingsVolumeOff() { Design("Settings:Volume:Off"); }
	#endregion

	#region Unlocks
	public static void UnlockedBonusLevel(Level level) {
		Design("Unlocked:BonusLevel:" + level.title);
	}

	public static void UnlockedNewEnvironment(Stage stage) {
		Design("Unlocked:NewEnvironment:" + StageName(stage));
	}
	#endregion

	#region Helpers
	static string StageName(Stage stage) {
		return string.Format(stageFormat, stage.id);
	}

	static string LevelName(Level level) {
		return string.Format(levelFormat, level.id);
	}

	static void Design(string eventID) {
		Logger.Info(eventID);
		Garnedor.Event(eventID);
	}

	static void Design(string eventID, float value) {
		Logger.Info(eventID + " " + value);
		Garnedor.Event(eventID, value);
	}
	#endregion
}
