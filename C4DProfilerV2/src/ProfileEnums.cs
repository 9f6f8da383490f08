namespace C4DProfilerV2
{
    // These enums are saved by name in .c4d2prof files (C4DParameters), so the names must stay.

    /// <summary>
    /// Frequency steps per decade: a value v gives (v + 1) * 5 steps.
    /// </summary>
    public enum StepDecades
    {
        Five = 0, Ten = 1, Fifteen = 2, Twenty = 3
    }

    /// <summary>
    /// Amplitude step of a scan, in the order of the amplitude step combo box.
    /// </summary>
    public enum VoltageSteps
    {
        FivePercent = 0, TenPercent = 1, TwentyPercent = 2
    }

    public enum FileVersion
    {
        NotSet = 0, Version1 = 1, Version2 = 2
    }

    /// <summary>
    /// The plain response graph goes by three names; only the slope view differs.
    /// </summary>
    public enum Graph
    {
        Normal = 0, Response = Normal, PhaseResponse = Normal, Slope = 1
    }

    public enum DataMode
    {
        GraphA, GraphAB
    }

    enum C4DZeroerState
    {
        ZeroStart, Zeroing, ZeroDone
    }
}
