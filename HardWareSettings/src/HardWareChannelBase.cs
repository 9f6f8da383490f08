using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using System;
using System.Xml.Serialization;
using SolmeZa;
using InterfaceFactoryNS.Interfaces;
using InterfaceFactoryNS.HardWare;

namespace HardWareSettings
{
    public abstract class HardWareChannelBase
    {
        #region Protected Constructors

        protected HardWareChannelBase(FrontEndType frontEndType, HardwareClientChannelIndex num)
        {
            HardwareChannelNumber = num;
            FrontEndType = frontEndType;
        }

        /// <summary>
        /// Copies only the front-end type and channel number; subclass state must be copied by the
        /// subclass constructor.
        /// </summary>
        protected HardWareChannelBase(HardWareChannelBase ch)
        {
            FrontEndType = ch.FrontEndType;
            HardwareChannelNumber = ch.HardwareChannelNumber;
        }
        #endregion Protected Constructors

        //
        // who is attached to this hardware channel
        //
        #region Public Properties
        public FrontEndType FrontEndType { get; protected set; }

        public HardwareClientChannelIndex HardwareChannelNumber { get; set; }
        #endregion Public Properties

        #region Public Methods
        /// <summary>
        /// Base channels report no front end; subclasses with attached hardware override this and
        /// the related queries.
        /// </summary>
        public virtual bool DoIHaveAFrontEnd()
        {
            return false;
        }

        public virtual void Frontend_Update(bool sampling)
        {
        }

        public virtual bool DoIHaveAIsoPod()
        {
            return false;
        }

        // are we prepared for sampling?
        public abstract bool PrepareToSample();

        public virtual void InitializeNewDocument()
        {
        }

        /// <summary>
        /// Reaching this base version trips a debug assertion, so subclasses that are tested this
        /// way must override it.
        /// </summary>
        public virtual Object PrepareToSampleTester()
        {
            DebugAssertError.Assert0();
            return null;
        }

        public virtual bool FrontEnd_Zero_Device(HardwareClientChannelIndex channel, UpdateStatusD callBack)
        {
            return false;
        }

        public abstract void DeviceInitialization();

        public virtual ushort DeviceVersion { get { return 0; } }
        /// <summary>
        /// Volts unless a subclass overrides; both ChannelHardWareUnits and DeviceUnitsTypeString
        /// read this.
        /// </summary>
        public virtual string UnitName { get { return "V"; } }
        /// <summary>
        /// Builds the hardware units for this channel from the channel's UI gain and unit name.
        /// Used for updating the tools scale factors and units strings for graphs and spreadsheets
        /// </summary>
        /// <returns>An instance of settings which can produce an array of scaling values for this device.</returns>
        // the sample rate for this channel is not used by this method
        public virtual IHardwareUnits ChannelHardWareUnits()
        {
 
            GainNumInfo info;
            // The settings object is looked up by this channel's number, so HardwareChannelNumber
            // must be set before calling; an entry that is not a HardWareChannelBaseSettings gives
            // null here and the next line throws.
            HardWareChannelBaseSettings inputSettings = InterfaceFactoryNS.Settings.HardwareChannelManager.GetInputSettings(this.HardwareChannelNumber) as  HardWareChannelBaseSettings; 

            GainValue gain = inputSettings.GetUIGain();
                info=GainNumInfo.FindGainInfo(gain);
                // Overrides the unit on the found gain info with this channel's UnitName, so
                // subclasses change units by overriding UnitName alone.
                info.UnitType = this.UnitName;
                return new HardWareUnits(info);

        }

        // strings must be set at the top level.
        public virtual string DeviceUnitsTypeString()
        {
            return UnitName;
        }

        public virtual bool Is_C4D_Device_EA010() { return false; }
        #endregion Public Methods

    }

    /// <summary>
    /// The ways a channel's gain can be chosen.
    /// </summary>
    public enum GainSelector
    {
        DefaultGainE,
        HardwareGainE,
        UIGain
    }
}
