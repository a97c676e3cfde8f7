/*
 * Holds a level's fixed definition (its stage, id, badge requirement, bonus flag, two par times
 * and instructions) and, after SetUserData, the player's progress and unlock state read from
 * DataManager. The title is not stored; Director builds it each time it is read.
 */
using UnityEngine;

public class Level
{
    public Stage stage { get; internal set; }
    public int id { get; internal set; }
    public int requiredBadges { get; internal set; }
    public int badgesCollected { get; internal set; }
    public bool isBonusLevel { get; internal set; }
    public bool completed { get; internal set; }
    public bool unlocked { get; internal set; }
    public int[] parTimes { get; internal set; }
    public InstructionType[] instructions { get; internal set; }
    public string title { get { return Director.GetLevelFormat(this); } }

    public Level(Stage stage, int levelID, int requiredBadges, bool isBonusLevel, int threeStarPar, int twoStarPar)
    {
        Initialize(stage, levelID, requiredBadges, isBonusLevel, threeStarPar, twoStarPar, null);
    }

    public Level(Stage stage, int levelID, int requiredBadges, bool isBonusLevel, int threeStarPar, int twoStarPar, InstructionType[] newMechanics)
    {
        Initialize(stage, levelID, requiredBadges, isBonusLevel, threeStarPar, twoStarPar, newMechanics);
    }
    
    private void Initialize(Stage stage, int levelID, int requiredBadges, bool isBonusLevel, int threeStarPar, int twoStarPar, InstructionType[] newMechanics)
    {
        this.stage = stage;
        this.id = levelID;
        this.requiredBadges = requiredBadges;
        this.isBonusLevel = isBonusLevel;
        // Index 0 holds the three-star par and index 1 the two-star par.
        this.parTimes = new int[] { threeStarPar, twoStarPar };
        this.instructions = newMechanics;
    }

    public void SetUserData()
    {
        this.completed = DataManager.HasCompletedLevel(this);
        this.badgesCollected = DataManager.GetEarnedBadgesFromLevel(this);

        if (!isBonusLevel)
        {
            // Because && binds tighter than ||, a regular level is unlocked if it is completed, if
            // it is level 1 of an unlocked stage, or if the level with the next lower id is
            // completed; for example, level 3 unlocks once level 2 of the same stage is done.
            unlocked = completed || (id == 1 && stage.unlocked) || stage.PreviousLevel(this) != null && stage.PreviousLevel(this).completed;
        }
        else
        {
            // Bonus levels ignore level order and unlock through legacy mode or DataManager's
            // bonus record.
            unlocked = DataManager.legacyModeEnabled || DataManager.IsBonusLevelUnlocked(this);
        }

        // This setting overrides both rules above.
        if (GameSettings.unlockAllLevels)
        {
            unlocked = true;
        }
    }

    public bool IsParentStageUnlocked()
    {
        // Looks the stage up again by id through GameSettings instead of using the stored stage
        // reference.
        Stage parent = GameSettings.GetStage(stage.id);

        return parent.unlocked;
    }
}
