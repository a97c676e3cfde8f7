/// <summary>
/// Symbols of the bonus-level code. DataManager builds its used-code keys from the int values, so
/// they must never change.
/// </summary>
public enum UnlockCode {
    A = 0,
    B = 1,
    C = 2,
    D = 3,
}

/// <summary>
/// Set by each GameTile subclass in Init. A plain floor tile never sets it and keeps Floor.
/// </summary>
public enum TileType {
    Floor = 0,
    Start = 1,
    Draggable = 2,
    MoveFloorBase = 3,
    Blank = 4,
    Wall = 5,
    Trigger = 6,
    Switch = 7,
    Trap = 8,
    Teleporter = 9,
    Bridge = 10,
}

/// <summary>
/// Pairs a TrapTile with the TrapAnimation that plays its kill animation.
/// </summary>
public enum TrapType {
    Burn = 0,
    GrubHucker = 1,
    OilHucker = 2,
    Powder = 3,
    Slime = 4,
    Squish = 5,
    Waffle = 6,
}

/// <summary>
/// Only Moveable walls animate and can be dragged; Fixed walls stay where the level puts them.
/// </summary>
public enum WallType {
    Moveable = 0,
    Fixed = 1,
}

/// <summary>
/// The four wall positions of a BlankTile. Up is the default slot.
/// </summary>
public enum WallSlot {
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3,
}

/// <summary>
/// Indicator counts a wall passes to MarkRequiredTriggers.UpdateProgress. A raised wall blocks the
/// way, so every indicator goes black; a lowered wall opens it, so every indicator lights up (three
/// is the most indicators SetMaximum lays out).
/// </summary>
public static class TriggerState {
    public const int WALL_UP = 0;
    public const int WALL_DOWN = 3;
}

/// <summary>
/// Contents of the legacy mode file, read with JsonUtility, e.g. {"legacy": true}.
/// </summary>
[System.Serializable]
public class LegacyInfo {
    public bool legacy;
}
