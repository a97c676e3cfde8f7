using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DataManager : MonoBehaviour
{	//Local data keys
	private const string firstPlayKey 		= "First_Play";				//Bool indicating if this is their first play
	private const string languageKey		= "Language";				//Language Setting
	private const string usedCodeKey		= "Code_{0}_{1}_{2}_{3}";	//Used code string key
	private const string bonusKey			= "{0}_Bonus";				//Level key to indicate that this bonus level is unlocked
	private const string soundKey			= "Sound_Enabled";			//Bool indicating if sound is on / off
	private const string levelBadgesKey		= "Badges_{0}-{1}";			//Number of badges earned on a specific Stage and Level Id
	private const string mechanicKey		= "Mechanic_{0}";			//Key noting that the player saw a game mechanic
	public const int maxBadgesPerLevel		= 3;						//Max badges available per level

	//Local data
	[HideInInspector] public static bool firstPlay = true;								//True if this person has never played the game before, false if they have
	[HideInInspector] public static bool soundOn = true;								//True if audio is on. False if muted
	[HideInInspector] public static int badgesEarned = 0;								//Total Badges earned by the player
	[HideInInspector] public static Language language;									//Language setting

	//Remote storage, used to test/deploy new content without re-uploading the game
	[HideInInspector] public static bool legacyModeEnabled 	= false;					//If this is true, all bonus levels will be unlocked
	[HideInInspector] public string legacyURL				= "https://content.example/legacy.json?"; 	//The URL defined here


	private static bool refreshedTwice 							= false;
	private static bool dirtyData 								= false;
	private static LevelInfo dirtyLevel 						= null;
	private static Dictionary<int, UnlockCode> dirtyCode 		= null;
	private static List<Stage> stagesUnlocked 					= null;

	// Initialize
	private void Awake()
	{	//Prevent web caching
		// Adds a random number to the query string so each launch requests a new URL and skips
		// cached copies. Awake runs once, so the URL grows only once per instance.
		legacyURL += Random.Range(0.0f, 100.0f).ToString();

		//Load any locally stored data for this user
		LoadLanguageSetting();
		LoadMiscSettings();

		//Set our language data before loading level data
		GetComponent<Localization>().Init();
		GameSettings.SetLevelData();

		//Load stage and level relevant information
		RefreshStageData();

		//Load sound settings
		LoadSoundSettings();
	}

	private void Start()
	{	//Start looking for the legacy mode file online
		StartCoroutine(CheckLegacyMode());
	}

	//Co routine that checks if we're in legacy mode. Generally used for testing new bonus levels
	private IEnumerator CheckLegacyMode()
	{	//Get the legacy mode file
		WWW www = new WWW(legacyURL);
		yield return www;

		//Check if we succeeded or failed
		if (string.IsNullOrEmpty(www.error)) 
		{	//We found the file! Load the data
			// FromJson throws on malformed text. If it does, the default value set above stays and
			// the bonus stage refresh below never runs.
			var legacyInfo = JsonUtility.FromJson<LegacyInfo>(www.text);

			//Store legacy status
			legacyModeEnabled = legacyInfo.legacy;
		}
		else
		{	//We didn't find the file. So we must be on the production server
			legacyModeEnabled = false;
		}

		//Refresh our bonus stage to check for any new levels
		GameSettings.RefreshBonusStage();
	}

	private void Update()
	{	//Do we need to refresh our stage data
		// Nothing in this file sets dirtyData, so this refresh runs only when another script sets
		// the flag.
		if (dirtyData)
		{	//Refresh and cease it
			RefreshStageData();
			dirtyData = false;
		}

		//Do we need to record any unlocking / badge relevant data
		if (dirtyCode != null)
		{	//Record the changes
			SaveUsedCode(dirtyCode);
			SaveBonusLevelUnlocked(dirtyLevel.level);
			dirtyLevel.level.SetUserData();
			// SetUserData and Init run after the unlock is saved, so the level reads its new
			// unlocked state.
			dirtyLevel.Init( dirtyLevel.level );

			//Reset variables
			dirtyLevel = null;
			CodeEntryController.unlockTarget = null;
			// Both fields are cleared before the screen change so the work is not repeated on the
			// next frame.
			dirtyCode = null;

			//And refresh level screen
			MenuController.GoToScreen(Screens.Levels);
		}
	}

	//Reset all player data
	public static void EraseAllData()
	{	//Delete all locally stored settings
		PlayerPrefs.DeleteAll();
		RefreshStageData();
		Application.Quit();
	}

	//Helper function that unlocks all limited levels
	public static void UnlockAllLevels()
	{
		// Nothing in this file reads this key. Both this method and EraseAllData quit after
		// refreshing, so the change shows on the next launch.
		PlayerPrefs.SetInt("UnlockAllLevels", 1);
		RefreshStageData();
		Application.Quit();
	}

	//Return the next unlocked level from the current level
	public static Level GetNextLevel()
	{	//Get the current level the user is playing on
		var currentLevel = Director.currentLevel;

		//See if there is a level after this one
		var nextLevel = currentLevel.stage.GetLevel(currentLevel.id + 1);

		//If this is the 2nd web player stage, don't unlock any more web levels.
		if (currentLevel.stage.id == 6 && currentLevel.id == 5) return null;

		//If this is the web player, don't unlock any more web levels.
		if (Utility.isWebPlayer && currentLevel.stage.id == 1 && currentLevel.id > 3) return null;

		//Check if this level is unlocked before serving it
		if (nextLevel != null)
		{	//Yes, there is a level 
			if (nextLevel.unlocked)
			{	//Return it and exit the function
				return nextLevel;
			}
		}
		else
		{	//It returned a null level, meaning we didn't find a level with that id. Which means we're on the last level of the stage. 
			Stage nextStage = Director.currentLevel.stage.GetNextStage();
			if (nextStage != null)
			{	//Check in the first level on the next stage
				// Assumes every stage has a level with id 1. If it does not, the line below
				// throws.
				nextLevel = nextStage.GetLevel(1);

				//Check if this level is unlocked before serving it
				if (nextLevel.unlocked)
				{	//Return it and exit the function
					return nextLevel;
				}
			}
		}
			
		//We only get here if we couldn't find a valid new unlocked level
		return null;
	}

	//Check for code ( true / false , int with string number)
	public static void CheckCode(Dictionary<int, UnlockCode> code, System.Action<bool, int> callback)
	{	//See if the user has used this code before
		// Checking used codes first means a matching code used a second time gets result 3 and
		// never reaches the list below.
		if (HasUsedCode(code))
		{	//Let callee know we're done
			callback(false, 3);

			//Exit the function
			Debug.LogWarning("User has already claimed this code: " + code[0] + code[1] + code[2] + code[3]);
			return;
		}

		//Check against our list of hard coded codes and see if there's a match
		var codes = new List<UnlockCode[]>{
			new UnlockCode[]{ UnlockCode.B, UnlockCode.A, UnlockCode.A, UnlockCode.D  },
			new UnlockCode[]{ UnlockCode.C, UnlockCode.A, UnlockCode.B, UnlockCode.B  },
			new UnlockCode[]{ UnlockCode.D, UnlockCode.A, UnlockCode.C, UnlockCode.C  },	
			new UnlockCode[]{ UnlockCode.A, UnlockCode.D, UnlockCode.A, UnlockCode.D  },
			new UnlockCode[]{ UnlockCode.B, UnlockCode.C, UnlockCode.D, UnlockCode.B  }
		};

		//Loop through each code we made above, check for a match
		var userCode = new UnlockCode[]{ code[0], code[1], code[2], code[3] };
		foreach (var acceptedCode in codes)
		{	//Let's assume they match until we learn otherwise
			bool matchFound = true;

			//So we can loop through each one for a match
			for (int i = 0; i < userCode.Length; i++)
			{	//Is this individual character not a match?
				if (userCode[i] != acceptedCode[i])
				{	//Make a note of it
					matchFound = false;
					break;
				}
			}

			//We found a matching unlock code!
			if (matchFound && CodeEntryController.unlockTarget != null)
			{	//Note that data needs to be recorded and stored locally
				// Only stores the match. Nothing is written until the next Update, so the callback
				// reports success before the save.
				DataManager.dirtyCode = code;
				DataManager.dirtyLevel = CodeEntryController.unlockTarget;

				//Let callee know the result
				callback(true, 0);
				return;
			}
		}

		//Unfortunately we did not find a match! Let the callee know
		callback(false, 2);
	}

	//Saves to PlayerPrefs that this bonus level has been unlocked. Also records in analytics
	private static void SaveBonusLevelUnlocked(Level level)
	{	//Create our bonus key
		// The key uses the level title, so renaming a bonus level makes its old unlock record no
		// longer match.
		var bonusID = string.Format(bonusKey, level.title);

		//Code for analytics
		AnalyticsManager.UnlockedBonusLevel(level);

		//Store the unlock setting for this level
		PlayerPrefs.SetString(bonusID, "UNLOCKED");
		PlayerPrefs.Save();
	}

	//Checks to see if this code has been used pier viously
	private static bool HasUsedCode(Dictionary<int, UnlockCode> code)
	{	//Create our PlayerPrefs key
		// The key is built from the enum's integer values, so reordering UnlockCode would make old
		// used-code records point at other codes. This must match the format in SaveUsedCode.
		var usedCode = string.Format(usedCodeKey, 
							(int)code[0],
							(int)code[1],
							(int)code[2],
							(int)code[3]);

		//Check to see if we have a record of this code being used
		return PlayerPrefs.HasKey(usedCode);
	}

	//Saves that the unlock code has been used
	private static void SaveUsedCode(Dictionary<int, UnlockCode> code)
	{	//Create our PlayerPrefs key
		var usedCode = string.Format(usedCodeKey, 
			(int)code[0],
			(int)code[1],
			(int)code[2],
			(int)code[3]);


		//Save it off
		PlayerPrefs.SetString(usedCode, "USED");

		//Save our settings
		PlayerPrefs.Save();
	}

	//Returns a bool indicating if this bonus level is unlocked
	public static bool IsBonusLevelUnlocked(Level level)
	{	//Create our bonus key
		var bonusID = string.Format(bonusKey, level.title);

		//Check if this bonus level was unlocked before
		return PlayerPrefs.HasKey(bonusID);
	}

	//Load any miscelaneous settings
	private static void LoadMiscSettings()
	{	//See if this is the users first time playing
		// Only whether the key exists matters. It is written on the first launch, and
		// PlayerPrefs.Save is not called here.
		firstPlay = !PlayerPrefs.HasKey(firstPlayKey);

		//If it is, we need to store it 
		if (firstPlay)
		{	//Store it off
			PlayerPrefs.SetInt(firstPlayKey, 1);
		}
	}

	//Returns a list of stages which are unlocked
	private static List<Stage> GetStagesUnlocked()
	{	//So we can find all stages unlocked
		return GameSettings.stages.FindAll(stage => stage.unlocked);
	}

	//Called to refresh all of our stage and level meta data
	private static void RefreshStageData()
	{	//Refresh our badge data
		GameSettings.stages.ForEach(stage => { stage.SetUserData(); });
		badgesEarned = GetTotalBadgesEarned();

		//Bug fix for refreshing the levels
		//It appears that when you begin to unlock new mechanics for the first time it does not refresh. Probably because the levels haven't been refreshed when CheckUnlockNewMechanics is called. 
		if (!refreshedTwice)
		{	//Mark that we have refreshed twice
			refreshedTwice = true;

			//Refresh stage data once more to catch any skipped steps
			RefreshStageData();
		}
		else
		{	//If we are in the 2nd loop and our stagesUnlocked has been set then we need to check if we've unlocked any stages
			// stagesUnlocked is only set by SaveEarnedBadgesFromLevel just before its refresh, so
			// stage-unlock analytics fire only after a saved level result. It is cleared only when
			// a new stage appears, so otherwise the old snapshot stays for the next comparison.
			if (stagesUnlocked != null)
			{	//So we can see if we've unlocked another stage
				var unlocked = GetStagesUnlocked();

				//So we can see if we've unlocked a new stage
				if (unlocked.Count > stagesUnlocked.Count)
				{	//Collect the unlocked stages
					// Reports each stage present now but absent from the snapshot. If the snapshot
					// held 2 stages and 3 are unlocked now, one event fires.
					var newUnlock = unlocked.FindAll( stage => !stagesUnlocked.Contains(stage) );

					//Let analytics know we've unlocked a new stage!
					foreach (var stage in newUnlock) { AnalyticsManager.UnlockedNewEnvironment(stage); }

					//Reset unlocked
					stagesUnlocked = null;
				}
			}

			//Reset fields
			refreshedTwice = false;
		}
	}

	//Returns the total number of badges earned for the current player
	public static int GetTotalBadgesEarned()
	{	//Accumulator
		int count = 0;

		//So we can accumulate
		foreach (var stage in GameSettings.stages)
		{	//Add each
			count += stage.badgesEarned;
		}

		//Return results
		return count;
	}

	//Returns the number of badges earned for the passed level
	public static int GetEarnedBadgesFromLevel(Level level)
	{	//Create our PlayerPrefs key
		var levelID = string.Format(levelBadgesKey, level.stage.id, level.id);
		var badges = 0;

		//Check to see if we've earned badges for this level
		if (PlayerPrefs.HasKey(levelID))
		{	//We've earned some badges
			badges = PlayerPrefs.GetInt(levelID);
			badges = Mathf.Min(badges, maxBadgesPerLevel);
		}

		//Serve results back to callee
		return badges;
	}

	//Saves the number od badges earned for earthe level
	public static void SaveEarnedBadgesFromLevel(Level level, int badges)
	{	//Never store more than max badges on any given level
		badges = Mathf.Min(badges, maxBadgesPerLevel);

		//Check if we've already completed this level
		if (HasCompletedLevel(level)) 
		{	//If we have beaten their previous score, continue and save
			// Values above maxBadgesPerLevel are cut to that value when read. A result equal to
			// the stored one is not saved and does not reach analytics.
			var previousScore = GetEarnedBadgesFromLevel(level);
			previousScore = Mathf.Min(previousScore, maxBadgesPerLevel);

			//Is their current score less than their previous
			if (badges <= previousScore) { return; } //If it is, no need to save

			//Otherwise keep on going and save their new high score
		}

		//If this is the first playthrough, we can use this time to indicate to analytics how the level went
		AnalyticsManager.LevelComplete(Director.currentLevel, badges);

		//Create our PlayerPrefs key
		var levelID = string.Format(levelBadgesKey, level.stage.id, level.id);

		//Save our level info
		PlayerPrefs.SetInt(levelID, badges);
		PlayerPrefs.Save();

		//For record keeping
		stagesUnlocked = GetStagesUnlocked();

		//Need to re-evaluate all of our levels and badges
		RefreshStageData();
	}

	//Returns true if the player has completed this level before
	public static bool HasCompletedLevel(Level level)
	{	//Create our PlayerPrefs key
		var levelID = string.Format(levelBadgesKey, level.stage.id, level.id);

		//Check to see if we've earned badges for this level
		return PlayerPrefs.HasKey(levelID);
	}

	//Returns true or false indicating if the player has a game mechanic
	public static bool HasSeenMechanic(InstructionType mechanic, bool saveIfNot)
	{	//Format key
		var key = string.Format(mechanicKey, mechanic.ToString());

		//So we can store 
		if (PlayerPrefs.HasKey(key))
		{	//This player has seen this game mechanic before!
			return true;
		}
		else
		{	//They have not seen it! Should we save it?
			if (saveIfNot)
			{	//Write this mechanic to disk
				PlayerPrefs.SetString(key, "True");
				PlayerPrefs.Save();
			}
		}

		//Return default value because they have not see this game mechanic before
		return false;
	}

	//Toggles the language between the two choices
	public static void ToggleLanguage()
	{	//Toggle the value of language
		if (language == Language.French)
		{
			language = Language.English;
		}
		else
		{
			language = Language.French;
		}

		//Store it off
		SaveLanguageSetting(language);
	}

	//Set the language to a specific setting
	public static void SetLanguage(Language newLanguage)
	{	//Set the value of language
		language = newLanguage;

		//Store it off
		SaveLanguageSetting(language);
	}

	//Loads our language setting from PlayerPrefs
	private static void LoadLanguageSetting()
	{	//Check if we've stored a setting before
		Language newLanguage = Language.English;
		if (PlayerPrefs.HasKey(languageKey))
		{	//We have a stored language. Load it in.
			// Only "French" is recognised. Any other stored text, including "English", falls back
			// to English.
			var storedLanguage = PlayerPrefs.GetString(languageKey);

			//See which setting was stored
			switch (storedLanguage)
			{
				case "French":
					newLanguage = Language.French;
					break;
				// Any stored value other than "French" gives English.
				default:
					newLanguage = Language.English;
					break;
			}
		}
		else if (Application.systemLanguage == SystemLanguage.French || Director.instance.defaultToFrench)
		{	//Default language should be French, because the system language is French OR the default language is set that way
			newLanguage = Language.French;
		}

		//Store our language setting
		language = newLanguage;
	}

	//Save the new language setting
	private static void SaveLanguageSetting(Language setting)
	{	//Save the setting off
		PlayerPrefs.SetString(languageKey, setting.ToString());
		PlayerPrefs.Save();
	}

	//Toggle the sound on / off
	public static void ToggleSound()
	{	//Toggle
		soundOn = !soundOn;

		//Update anayltics
		if (soundOn)
		{	
			AnalyticsManager.SettingsVolumeOn();
		}
		else
		{
			AnalyticsManager.SettingsVolumeOff();
		}

		//Update our sound settings
		ApplySoundSettings();
	}

	//Loads our sound settings from player prefs
	private static void LoadSoundSettings()
	{	//See if we've saved this settings before
		if (PlayerPrefs.HasKey(soundKey))
		{	//Get Data
			var storedSetting = PlayerPrefs.GetInt(soundKey);

			//Parse the setting IE convert the stored int to bool
			soundOn = System.Convert.ToBoolean(storedSetting);
		}

		//Apply our settings
		ApplySoundSettings();
	}

	//Applies settings to sound engines
	private static void ApplySoundSettings()
	{	//Make the call
		AudioManager.ApplySoundSettings();

		//Store Data
		PlayerPrefs.SetInt(soundKey, ((int)AudioListener.volume));
		PlayerPrefs.Save();
	}
}
