/*
 * Implements HardWareDetailsI for a serial device as a fixed info string plus settable hardware
 * properties. MainsSupported, SupportAnalogOutput and AmIThisECorder answer false whatever has
 * been set.
 */
using InterfaceFactoryNS.HardWare;

namespace C4DSerialLib
{
    public class SerialDetails : HardWareDetailsI
    {
        private readonly string mInfo;

        /// <summary>
        /// The info string is fixed at construction and InfoString returns it unchanged.
        /// </summary>
        public SerialDetails(string info)
        {
            
            mInfo = info;
        }
        public string InfoString()
        {
            return mInfo;
        }

        /// <summary>
        /// Performance Speed for this Hardware
        /// </summary>
        public int kKeyADCPerChannelID { get; set; }

        /// <summary>
        /// USB 1.1 or USB 2
        /// </summary>
        public int kKeyUSBSpeedID { get; set; }

        /// <summary>
        /// ROM version number
        /// </summary>
        public int ROMVers { get; set; }

        /// <summary>
        /// ROM Sub Version
        /// </summary>
        public int ROMSubvers { get; set; }

        /// <summary>
        /// 50/60
        /// </summary>
        public int Mains { get; set; }

        /// <summary>
        /// Reports false regardless of the Mains value set above.
        /// </summary>
        public bool MainsSupported { get { return false; } }

        public int CpuClock { get; set; }

        public int TotalRAM { get; set; }

        public int TimeUnit { get; set; }

        public string CpuKind { get; set; }

        public string BoxType { get; set; }

        public string BoxName { get; set; }

        public int LastFESelectID { get; set; }

        public bool CanDisableUSB2ID { get; set; }

        /// <summary>
        /// Returns false for every eCoder string, null included, so this device never matches by
        /// name.
        /// </summary>
        public bool AmIThisECorder(string eCoder)
        {

            return false;
        }

        public string EnablerFile() { return ""; }
        public bool SupportAnalogOutput { get { return false; } }

    }
}
