namespace cylaRia.USB
{
    /// <summary>
    /// What the USB layer shares with its users: the outcome of a firmware update and where the
    /// update's enabler files are.
    /// </summary>
    public class UsbBaseClass
    {
        /// <summary>
        /// UpdateFailed also stands for "no update was made".
        /// </summary>
        public enum UpdateBlueResultType
        {
            UpdateFailed,
            PowerLabNeedsToRestart,
            TryAgain,
            RevertToER8x0BootloaderSuccessful
        }

        /// <summary>
        /// The folder whose enabler files UsbMessageController.UpdateBlueLite applies; unset, no
        /// update is made.
        /// </summary>
        public static string EnablerFolder { get; set; }
    }
}
