namespace InterfaceFactoryNS
{
    /// <summary>
    /// Framework for easily create a interchangibly offline files
    /// This is the static public class that have the keys for this setting
    /// </summary>
    public class SweepSettings
    {
        /// <summary>
        /// Do not change this for persistency reasons
        /// </summary>
        public const string FileExtension = "edswp";

        /// <summary>
        /// Do not change this for persistency reasons
        /// </summary>
        public const string FileExtensionSettings = "edswpset";

        /// <summary>
        /// You can change this.. it is for ui consistency
        /// </summary>
        public const string FileExtensionName = "Sweeps Data";

        /// <summary>
        /// You can change this.. it is for ui consistency
        /// </summary>
        public const string FileExtensionNameSettings = "Sweeps Settings";
    }
}
