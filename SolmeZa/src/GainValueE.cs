namespace SolmeZa
{
    /// <summary>
    /// A gain range as its index into the eDAQGains table: 5 is 10 full scale, 8 is 1, 11 is 0.1,
    /// and each index one 1-2-5 step more gain (a smaller full scale) than the one before. Any index
    /// may be cast in (settings files store it as a number); the names are the ranges the code picks
    /// by name. The unit (V or A) is the front end's.
    /// </summary>
    public enum GainValueE
    {
        /// <summary>Index 0, a placeholder until a real gain is filled in.</summary>
        Bit0 = 0,
        /// <summary>5 V, the input default in galvanostatic mode (the driver's KZStatDefaultGain).</summary>
        GAINP3 = 6,
        /// <summary>100 mA, the input default in potentiostatic mode (the driver's KPot2DefaultGain).</summary>
        GAINN3 = 11,
        /// <summary>100 mV or 100 mA, the potentiostat output's starting range.</summary>
        E100 = 11,
        /// <summary>200 uV full-scale deflection.</summary>
        GainUv200Fsd = 19,
        FIFTYuA = 21,
        ONEuA = 26,
        /// <summary>The serial C4D head's three ranges: 5 V, 0.5 V and 0.05 V.</summary>
        low = 6,
        medium = 9,
        high = 12,
        /// <summary>The C4D's largest gain, its 0.05 V range.</summary>
        MaxGain = high
    }

    /// <summary>
    /// C4D gain modes by their full scale, as gain indexes (cast to GainValueE).
    /// </summary>
    public enum GainMode
    {
        TwentyV = 4
    }
}
