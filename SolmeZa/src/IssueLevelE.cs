namespace SolmeZa
{
    /// <summary>
    /// How serious a logged event or failed assertion is. Several names mean the same level
    /// (Error, ERROR, kError, LevelError, ErrorInIssueLevel; Warning, WARNING, kWarning; Trace,
    /// TRACE; Info, Information, IssueLevelInfo; Critical, CriticalE); all are kept because the
    /// callers use each of them. The name is written to the log as it stands.
    /// </summary>
    public enum IssueLevelE
    {
        Trace,
        TRACE,
        VerboseInformationLevelEQ,
        Debug,
        Debug1,
        DebugInfo,
        Log,
        Low,
        Mid,
        Regular,
        Progress,
        Milestone,
        kMarker,
        kEngineering,
        Info,
        Info3,
        Information,
        IssueLevelInfo,
        Warning,
        WARNING,
        kWarning,
        Alert,
        Error,
        ERROR,
        kError,
        LevelError,
        ErrorInIssueLevel,
        L3PError,
        IssueLevelLogicError,
        SystemErrorMessageLevel,
        FieldSupportHighE,
        Critical,
        CriticalE,
        Crisis,
        Fatal
    }
}
