namespace InterfaceFactoryNS
{
    //Note there should not be any dependencies within this file

    /// <summary>
    /// This is the collection of data that other parts of the application
    /// use to initialize their data types with. It is the single point
    /// of control for those globals.
    /// </summary>
    public class ApplicationDefaults
    {
        #region Globals

        /// <summary>
        /// Used as the starting value of the scope DefaultNumberOfSamplesToBeRecorded setting.
        /// </summary>
        public const short GlobalDefaultNumberOfSamplesToBeRecordedForSettings = 200;
        public const short GlobalDefaultNumberOfSamplesToBeRecordedForSettingsSerialDevice = 60;
        public const short GlobalDefaultSamplingSpeedIndex = 9;            //This needs to be consistent with the scale given in the Corder Contructor
        public const short GlobalDefaultSamplingSpeedIndexSerialDevice = 3;
        /// <summary>
        /// Keep this at or above GlobalDefaultSamplingSpeedIndexSerialDevice.
        /// </summary>
        public const short GlobalMaxSamplingSpeedIndexSerialDevice = 5;    // So the highest sampling speed for the serial device is 10ms or bigger : 5000 samples / 10ms = 5000 sampels/sec
        public const short GlobalDefaultNumberOfChannels = 4;
        public const short GlobalDefaultFreqencyDefaultIndex = 9;           // at this index the highest sampling speed allowed is 100us // 30,000 samples / 100us = 3000 sampels/10ms
        public const short GlobalDefaultMaxNumberOfChannels = 9;
        public const short GlobalDefaultMaxNumberOfHardWareChannels = 8;
        public const short GlobalDefaultMaxNumberOfOutPutHardWareChannels = 1;
        public const int GlobalSamplesMinPerScan = 1;
        /// <summary>
        /// Keep GlobalSamplesMinPerScan at or below this value for any range check built on them.
        /// </summary>
        public const int GlobalSamplesMaxPerScan = 1000000;

        #endregion
    }
}
