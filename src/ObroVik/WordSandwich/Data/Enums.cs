namespace ObroVik.WordSandwich.Data {
    /// <summary>
    /// A Gold puzzle is timed and pays the golden word bonus when solved in time.
    /// </summary>
    public enum PuzzleType {
        Normal,
        Gold
    }

    public enum LevelStateType {
        Locked,
        Unlocked,
        Completed
    }

    /// <summary>
    /// What GameLevel.IncrementPuzzleIndex did: moved to the next puzzle, finished the level for
    /// the first time, or wrapped to the first puzzle of a level already completed.
    /// </summary>
    public enum PuzzleIncrementResult {
        Move_To_Next,
        Move_To_Next_Level,
        Loop
    }

    public enum SwitchState {
        Off,
        On
    }

    public enum WordSpacing {
        None,
        First,
        Last,
        Both
    }

    public enum RecipeState {
        Locked,
        Unlocked
    }
}
