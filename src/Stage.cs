/*
 * Groups levels into a stage, creates them through CreateLevel and derives the stage's progress.
 * SetUserData refreshes every level and then sums their badges. unlocked is recomputed on every
 * read by IsUnlocked, which depends on GameSettings, Director, DataManager and the previous
 * stage's last level, so its value can change between reads.
 */
using System.Collections.Generic;
using System.Linq;

public class Stage
{
    public int id { get; internal set; }
    public string title { get; internal set; }
    public int badgeRequirement { get; internal set; }
    public bool unlocked { get { return IsUnlocked(); } }
    public int badgesEarned { get; internal set; }
    
    public List<Level> levels;

    public Stage(int stageID, int badgeRequirement)
    {
        id = stageID;
        title = Localization.GetStageName(id).ToUpper();
        this.badgeRequirement = badgeRequirement;
        levels = new List<Level>();
    }

    public void RefreshTitle()
    {
        title = Localization.GetStageName(id).ToUpper();
    }

    public void SetUserData()
    {
        // Levels refresh in list order, and each level's unlock check reads the completed flag of
        // the level with the next lower id, so results are current only if lower ids come earlier
        // in the list.
        levels.ForEach(level => level.SetUserData());

        badgesEarned = 0;

        foreach (Level level in levels)
        {
            badgesEarned += level.badgesCollected;
        }
    }

    public void CreateLevel(int levelID, int badgeRequirement, bool isBonusLevel, int threeStarPar, int twoStarPar)
    {
        CreateLevel(levelID, badgeRequirement, isBonusLevel, threeStarPar, twoStarPar, null);
    }

    public void CreateLevel(int levelID, int badgeRequirement, bool isBonusLevel, int threeStarPar, int twoStarPar, InstructionType[] instructions)
    {
        Level level = new Level(this, levelID, badgeRequirement, isBonusLevel, threeStarPar, twoStarPar, instructions);
        levels.Add(level);
    }

    public Level GetLevel(int levelID)
    {
        foreach (Level level in levels)
        {
            if (level.id == levelID)
            {
                return level;
            }
        }

        return null;
    }

    public Level PreviousLevel(Level level)
    {
        // Works by id, not list position: level 1 gives index 0 and returns null, and level 3
        // returns GetLevel(2), which is null if no such level exists.
        int index = level.id - 1;

        if (index > 0)
        {
            return GetLevel(index);
        }

        return null;
    }

    public Stage GetPreviousStage()
    {
        return GameSettings.GetStage(id - 1);
    }

    public Stage GetNextStage()
    {
        return GameSettings.GetStage(id + 1);
    }

    public Level GetLastLevel()
    {
        // Returns the level with the highest id, or null when the stage has no levels.
        return levels.OrderByDescending(level => level.id).FirstOrDefault();
    }

    private bool IsUnlocked()
    {
        // Stage 6 is always unlocked. Next, on non-mobile platforms every other stage above 1 is
        // locked, even when unlockAllLevels is set, so only stage 1 gets past this point there.
        if (id == 6)
        {
            return true;
        }
        if (id > 1 && !Director.isMobile && id != 6)
        {
            return false;
        }

        if (GameSettings.unlockAllLevels)
        {
            return true;
        }

        Stage previousStage = GetPreviousStage();

        // A stage with no predecessor, such as the first stage, is unlocked.
        if (previousStage == null)
        {
            return true;
        }

        bool previousCompleted = previousStage.GetLastLevel().completed;
        // Compares the game-wide badge total from DataManager, not this stage's badgesEarned,
        // against the requirement.
        bool badgeRequirementMet = DataManager.badgesEarned >= badgeRequirement;

        if (previousCompleted && badgeRequirementMet)
        {
            return true;
        }

        return false;
    }
}
