namespace C4DInterface
{
    /// <summary>
    /// The head on a C4D channel. ES010 is a unit's default mode before its heads are read, ET010 is
    /// the EA010 head that the serial unit drops, and HE010 is the unit-wide ET128 mode.
    /// </summary>
    public enum HeadType
    {
        Normal = 0,
        ES010 = Normal,
        ET126 = 1,
        EA010 = 2,
        ET010 = EA010,
        EA025 = 3,
        HE010 = 4
    }
}
