/*
 * Adapts a potentiostat driver to the generic front-end channel. It links the driver back to this
 * channel, creates and fetches per-channel settings from the object factory, and forwards sampling
 * preparation, mode updates and zeroing calls to the driver. The driver passed in must be a
 * PotentiostatFrontEndDriver; otherwise an error is logged, and both the settings instance and the
 * back-link are skipped.
 */
using SolmeZa;
using cylaRia.Factory;
using HardWareSettings;
using InterfaceFactoryNS.Settings;
using InterfaceFactoryNS.HardWare;

using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS;
using InterfaceFactoryNS.QuickSetSettings;

namespace cylaRia.Device.FrontEnds.Potentiostat
{
    public class PotentiostatFrontEnd : FrontEndChannelBase
    {
  
        public PotentiostatFrontEndDriver Driver { get; protected set; }

        public PotentiostatFrontEnd(FrontEndDriverBaseClass driver, 
            ECorderEngineServices engine,
            HardwareClientChannelIndex hardWareChannel, 
            DriverCapabilities frontEndCapabilities)
            : base(engine, driver as PotentiostatFrontEndDriver, FrontEndType.PotentiostatFrontEnd, hardWareChannel, driver.MyVersion)
        {
            // The cast uses as, so a driver of another type leaves Driver null; the methods below
            // call Driver directly and so need a successful cast.
            Driver = driver as PotentiostatFrontEndDriver;
            if (Driver != null)
            {
                ObjectFactoryBank.CreateInstance(HardWareSettings.ChannelSettings.GetGuid(FrontEndType.PotentiostatFrontEnd), (int)hardWareChannel.Value, hardWareChannel, this.Driver.MyVersion);
            }
            else
            {
                DebugAssertError.Assert0EventMessage(EventE.FrontEnd, IssueLevelE.Error, "Driver is null in Potentiostat_FrontEnd");
            }
            FrontEndCapabilities = frontEndCapabilities;
            if (Driver != null)
            {
                Driver.FrontEndController = this;
            }
        }

        public PotentiostatSetting Settings()
        {
            // The instance is looked up by a fixed settings GUID and the channel number; the
            // assert fires if no instance of that type is registered for the channel.
            PotentiostatSetting settings =ObjectFactoryBank.GetInstance(GUID_ID.Guid_PotentiostatEndKeySettings, (int)this.HardwareChannelNumber.Value) as PotentiostatSetting;
            DebugAssertError.Assert(settings != null, "Assert()");
            return settings;
        }

        public override bool PrepareToSample()
        {
            Driver.SetHardware(true);
            return (true);
        }

        public override void Frontend_Update(bool sampling)
        {
            PotentiostatCapabilities pcap = FrontEndCapabilities as PotentiostatCapabilities;
            if (pcap != null)
            {
                pcap.CheckAndUpDateMode();
                MEngine.OutPutInterfaceInterface.UpdateFrontEnd();
            }
            // The mode is read after the capabilities update, so the driver is set up with the
            // current setting; the validation message returned by SetupSampling is not used.
            PotentiostatMode newMode = (PotentiostatMode)Settings().GetParameters(QuickSetHardWareKey.PotentiostatFrontEndMode).GetENUM();
            string validTestMessage;
            Driver.SetupSampling(newMode, sampling, out validTestMessage);
        }

        public override bool FrontEnd_Zero_Device(HardwareClientChannelIndex channel, UpdateStatusD callBack)
        {
            // The channel argument is not used. Calibration runs on this front end's driver, and
            // the method returns true regardless of the outcome.
            Driver.Calibrator(MEngine.ECorderInterface(), callBack);
            return true;
        }

        public override void DeviceInitialization()
        {
            PotentiostatCapabilities pcap = FrontEndCapabilities as PotentiostatCapabilities;
            Driver.SetUp(pcap);

            // The hardware is first set up with the capabilities and then switched with false
            // here; PrepareToSample switches it with true before sampling.
            Driver.SetHardware(false);
        }

        public override string UnitName
        {
            get
            {
                HardWareChannelBaseSettings settings = HardwareChannelManager.GetInputSettings(HardwareChannelNumber) as HardWareChannelBaseSettings;
                // With no input settings, the unit falls back to volts.
                if (settings == null)
                    return ("V");
                PotentiostatMode mode = (PotentiostatMode)settings.GetParameters(QuickSetHardWareKey.PotentiostatFrontEndMode).GetENUM();
                // Modes accepted by IsZra or IsPot report amps; every other mode reports volts.
                bool isCurrent = PotentiostatSetting.IsZra(mode) || PotentiostatSetting.IsPot(mode);
                string unitName = "V";
                if (isCurrent)
                    unitName = "A";
                return (unitName);
            }
        }
    }
}
