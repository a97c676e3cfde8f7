/// <summary>
/// Plain enumerations with explicit values from zero. GridBounds and MoveDirection share member
/// names but not values (Left is 2 in one and 1 in the other), so converting between them through
/// an int does not keep the direction.
/// </summary>
public enum CharacterType {
    Winston = 0,
    Dudley = 1,
    Hampton = 2,
}

public enum GameScreen {
    HUD = 0,
    Pause = 1,
    Complete = 2,
    Fail = 3,
}

public enum GridBounds {
    Up = 0,
    Right = 1,
    Left = 2,
    Down = 3,
}

public enum InstructionType {
    Objective = 0,
    Floor = 1,
    Traps = 2,
    Button = 3,
    TriggerOnce = 4,
    Teleporter = 5,
    ToggleTrigger = 6,
    Two_Objective = 7,
    Triple_Objective = 8,
}

public enum Language {
    English = 0,
    French = 1,
}

public enum MoveDirection {
    Up = 0,
    Left = 1,
    Down = 2,
    Right = 3,
}

public enum Screens {
    Levels = 0,
    Help = 1,
    Credits = 2,
    Intro = 3,
    Settings = 4,
    Code = 5,
    Download = 6,
}
