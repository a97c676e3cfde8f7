/*
 * Builds the static level catalogue: SetLevelData fills one list with five regular stages of four
 * levels each and a bonus stage of five levels. SetLevelData must run before GetStage or
 * RefreshBonusStage has any data. GetStage looks stages up by id, and RefreshBonusStage reloads
 * per-player data for the bonus levels.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class GameSettings {
    /// <summary>
    /// Read once when the class initializes; a missing key reads as 0, giving false, and later
    /// changes to the pref are not seen by this field.
    /// </summary>
    public static bool unlockAllLevels = PlayerPrefs.GetInt("UnlockAllLevels") == 1;

    public const float celebrationScreenTimer = 3.0f;
    public const int alarmTilesToCheck = 5;

    public static List<Stage> stages;
    private static Stage bonusStage;

    public static void SetLevelData() {
        // Each call replaces the list with freshly created stages and levels.
        stages = new List<Stage>();

        Stage stage1 = new Stage(1, 0);
        stage1.CreateLevel(1, 0, false, 30, 35, new InstructionType[]{InstructionType.Objective, InstructionType.Floor});
        stage1.CreateLevel(2, 1, false, 20, 28, new InstructionType[]{InstructionType.Traps});
        stage1.CreateLevel(3, 3, false, 32, 38, new InstructionType[]{InstructionType.Button});
        stage1.CreateLevel(4, 5, false, 38, 45, new InstructionType[]{InstructionType.TriggerOnce, InstructionType.Teleporter});
        stages.Add(stage1);

        Stage stage2 = new Stage(2, 8);
        stage2.CreateLevel(1, 0, false, 65, 72);
        stage2.CreateLevel(2, 1, false, 60, 70);
        stage2.CreateLevel(3, 3, false, 125, 160, new InstructionType[]{InstructionType.Two_Objective});
        stage2.CreateLevel(4, 5, false, 80, 110, new InstructionType[]{InstructionType.ToggleTrigger});
        stages.Add(stage2);

        Stage stage3 = new Stage(3, 14);
        stage3.CreateLevel(1, 0, false, 150, 185);
        stage3.CreateLevel(2, 1, false, 80, 95, new InstructionType[]{InstructionType.Triple_Objective});
        stage3.CreateLevel(3, 3, false, 70, 85);
        stage3.CreateLevel(4, 5, false, 120, 135);
        stages.Add(stage3);

        Stage stage4 = new Stage(4, 18);
        stage4.CreateLevel(1, 0, false, 92, 110);
        stage4.CreateLevel(2, 1, false, 165, 180);
        stage4.CreateLevel(3, 3, false, 91, 102);
        stage4.CreateLevel(4, 5, false, 103, 115);
        stages.Add(stage4);

        Stage stage5 = new Stage(5, 22);
        stage5.CreateLevel(1, 0, false, 105, 120);
        stage5.CreateLevel(2, 1, false, 142, 162);
        stage5.CreateLevel(3, 3, false, 130, 150);
        stage5.CreateLevel(4, 5, false, 140, 160);
        stages.Add(stage5);

        // Also kept in its own field so RefreshBonusStage can reach it without searching the list.
        bonusStage = new Stage(6, 0);
        bonusStage.CreateLevel(1, 0, true, 80, 90, new InstructionType[]{InstructionType.ToggleTrigger});
        bonusStage.CreateLevel(2, 1, true, 125, 140);
        bonusStage.CreateLevel(3, 3, true, 150, 165);
        bonusStage.CreateLevel(4, 5, true, 90, 105);
        bonusStage.CreateLevel(5, 0, true, 130, 150);
        stages.Add(bonusStage);
    }

    public static Stage GetStage(int stageID) {
        // Returns null when no stage has the id, and the first match when several share it.
        return(stages.FindAll(stage => stage.id == stageID).FirstOrDefault());
    }

    public static void RefreshBonusStage() {
        // Before SetLevelData has run there is nothing to refresh.
        if(bonusStage == null) {
            return;
        }

        foreach(Level level in bonusStage.levels) {
            level.SetUserData();
        }
    }
}
