using cylaRia.USB;

namespace cylaRia.Managers
{
    /// <summary>
    /// State shared by the message services of the engine.
    /// </summary>
    public static class ServicesEngine
    {
        /// <summary>
        /// The details of the message being built, for a block that carries none of its own.
        /// </summary>
        public static MessageDetails CurrentMessageDetails { get; set; }
    }

    /// <summary>
    /// The C limits of the unit's 16-bit sample words.
    /// </summary>
    public static class Defs
    {
        public const int SHRT_MAX = short.MaxValue;
        public const int USHRT_MAX = ushort.MaxValue;
    }
}
