namespace SOLDARIA {
    /// <summary>
    /// Status of a progression event (StartProgress, FailProgress, CompleteProgress).
    /// </summary>
    public enum GarnedorProgressionStatus {
        Start = 0,
        Fail = 1,
        Complete = 2,
    }
}
