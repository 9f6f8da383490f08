using System.Collections.Generic;
using System.Linq;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using SolmeZa;

namespace HardWareSettings
{
    /// <summary>
    /// What a front end on a hardware channel offers: its gain ranges, filters and, for the
    /// potentiostat, whether it measures current or voltage. GUIDForClass names the channel's
    /// settings class.
    /// </summary>
    public abstract class DriverCapabilities : DriverCapabilitiesI
    {
        /// <summary>
        /// IN_GALVO measures voltage (galvanostat), IN_POT current (potentiostat).
        /// </summary>
        public enum DeviceMode
        {
            IN_GALVO,
            IN_POT
        }

        private readonly FrontEndType mFrontEndType;
        private GainValue mMinGain;
        private GainValue mMaxGain;
        private List<KeyValuePair<string, GainValue>> mRanges = new List<KeyValuePair<string, GainValue>>();

        protected DriverCapabilities(FrontEndType frontEndType)
        {
            mFrontEndType = frontEndType;
        }

        public static KeyValuePair<string, GainValue> Create(string name, int gainIndex)
        {
            return new KeyValuePair<string, GainValue>(name, new GainValue(gainIndex));
        }

        public virtual FrontEndType FrontEndType
        {
            get { return mFrontEndType; }
        }

        public abstract GUID_ID.MyGuid GUIDForClass();

        public abstract void UpdateOutPutFrontEnd();

        public virtual string GetInputName()
        {
            return FrontEndType.ToString();
        }

        public byte Version { get; set; }

        public HardwareClientChannelIndex HwChan { get; set; }

        public bool HG_Gain { get; set; }

        public uint[] AmplitudePercentagesList { get; set; }

        public uint[] FrequencySelectionsList { get; set; }

        public virtual uint[] AvailableFilterValues { get; set; }

        public virtual GainValue[] AvailableGains { get; set; }

        public virtual GainValue MinGain
        {
            get { return mMinGain; }
        }

        public virtual GainValue MaxGain
        {
            get { return mMaxGain; }
        }

        public DeviceMode PotDeviceMode { get; private set; }

        /// <summary>
        /// Switches to the ranges of a mode, given with their names; min and max are the limits.
        /// </summary>
        public void SetDeviceMode(DeviceMode mode, GainValue min, GainValue max, List<KeyValuePair<string, GainValue>> ranges)
        {
            PotDeviceMode = mode;
            mMinGain = min;
            mMaxGain = max;
            mRanges = ranges;
            AvailableGains = ranges.Select(range => range.Value).ToArray();
        }

        public virtual bool IsDeviceVoltageMode()
        {
            return PotDeviceMode == DeviceMode.IN_GALVO;
        }

        public List<string> GainsList(List<KeyValuePair<string, GainValue>> ranges)
        {
            return ranges.Select(range => range.Key).ToList();
        }

        public virtual List<string> GetAvailableGainsNames()
        {
            return GainsList(mRanges);
        }

        public virtual List<string> GetAvailableGainsNames(out int index)
        {
            index = -1;
            return GetAvailableGainsNames();
        }

        /// <summary>
        /// index is the position of currentSelection among the ranges, -1 when it is not one.
        /// </summary>
        public virtual List<string> GetAvailableGainsNames(GainValue currentSelection, out int index, out string units)
        {
            units = "";
            index = mRanges.FindIndex(range => range.Value == currentSelection);
            return GetAvailableGainsNames();
        }
    }
}
