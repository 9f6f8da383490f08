namespace SolmeZa
{
    /// <summary>
    /// The kinds of C4D front end the profiler drives: one on a USB unit, or a serial head.
    /// </summary>
    public enum FrontEnds
    {
        C4D,
        C4DSerial
    }
}
