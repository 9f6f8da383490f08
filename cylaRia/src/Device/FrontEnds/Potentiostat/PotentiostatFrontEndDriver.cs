/*
 * Drives a potentiostat front end over I2C by keeping shadow copies of up to four control
 * registers (_ctrl0Save to _ctrl3Save), setting their bits from the quick-set settings and writing
 * them to per-version register addresses. SetUp must run first: it picks the addresses for the
 * hardware version, probes for a PSA unit, seeds default settings and does the first hardware
 * write. SetHardware is the central path. It rebuilds the register bits through SetUpOptions,
 * SetGain and UpdateMode, then writes ctrl0 to ctrl3 in order, stopping after the first failed
 * write. When sampling, it also loads the stored zero offset for the current gain. Calibrator
 * steps through gains, measures the input, stores an offset per gain group in mCalOffsetMLV, and
 * then restores the settings it saved at the start.
 */
using System;
using System.Threading;
using SolmeZa;
using cylaRia.Device.FrontEnds.I2C;
using InterfaceFactoryNS;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using CommonTypes = InterfaceFactoryNS.CommonTypes;
using Delegates = InterfaceFactoryNS.Delegates;

namespace cylaRia.Device.FrontEnds.Potentiostat
{
    public class  PotentiostatFrontEndDriver : FrontEndDriverBaseClass
    {
       
        /// <summary>
        /// Reads the flag from the channel's settings on every access, so it follows changes made
        /// elsewhere without any local caching.
        /// </summary>
        public bool InSamplingDialog
        {
            get
            {
                PotentiostatSetting theSettings = PotentiostatSetting.Settings(this.HwChannel);
                return theSettings.GetParameters(QuickSetHardWareKey.InSamplingDialog, false).GetBool();
            }
        }

        public const string Name1 = "Potentiostat";
        /// <summary>
        /// Maps a version to the display name. Only the listed versions get a name; any other
        /// version falls through to the empty string.
        /// </summary>
        private static string DeviceName(PotentiostatVersion version)
        {
            switch (version)
            {
                case PotentiostatVersion.kPotentiostat:
                case PotentiostatVersion.kPicostat:
                case PotentiostatVersion.kPicostatV2:
                    return Name1;
                case PotentiostatVersion.kHighSpeedPot2:
                case PotentiostatVersion.kPotentiostat2:
                    return Name2;
                case PotentiostatVersion.kPicostatRevC:
                    return Name1;
                case PotentiostatVersion.kEA163v2:
                    return "EA163";
                case PotentiostatVersion.kEA165:
                    return "EA165";
            }
            return "";
        }

        /// <summary>
        /// kNumOffsets sizes the second dimension of mCalOffsetMLV, so every gain group index must
        /// stay below 64. The gain constants are gain indices passed to GainValue, not
        /// amplification factors.
        /// </summary>
        const int kNumOffsets = 64;
        const int KPot2DefaultGain = 11;
        const int KZStatDefaultGain = 6;
        const int KPot2MinGain = 11;
        const int kPot2MinGainHP = 8; //the gain that sets the HP DC In Power Supply Status
        const int KPot2MaxGain = 31;
        const int KZStatMinGain = 6;
        const int KZStatMaxGain = 26;
        AD5593_ER467 mAD5593;
        bool mHavePSA;
        public const string Name2 = "Potentiostat2";
        bool PSARunning;
        /// <summary>
        /// Calibration offsets. Row 0 holds voltage-controlled modes (Pot, Zra) and row 1 every
        /// other mode; the column is the gain group. Each value is stored divided by the gain
        /// multiplier and multiplied back when applied.
        /// </summary>
        private readonly double[,] mCalOffsetMLV;

        /// <summary>
        /// Register addresses and shadow values. An address of 255 (0xFF) marks a register the
        /// version does not have, and writes to it are skipped.
        /// </summary>
        private byte _ctrl0Address;
        private int _ctrl0Save;
        private byte _ctrl1Address;
        int _ctrl1Save
        {
            get { return _ctrl1SaveA; }
            set { _ctrl1SaveA = value; }
        }
        int _ctrl1SaveA;
        int _ctrl2Save
        {
            get { return _ctrl2SaveA; }
            set { _ctrl2SaveA = value; }
        }
        int _ctrl2SaveA;

        int _ctrl3Save
        {
            get { return _ctrl3SaveA; }
            set { _ctrl3SaveA = value; }
        }
        int _ctrl3SaveA;

        private byte _ctrl2Address;
        private byte _ctrl3Address;

        private int mCurrentGainValue;
        private int mLastGain;
        private int mFirstGain;
        /// <summary>
        /// Settings snapshots taken when calibration starts and played back when it finishes.
        /// </summary>
        private object mSavedSate;
        private object mPotentiostatSetting;

        
        /// <summary>
        /// Gives a version label that differs from DeviceName. Any version without its own case,
        /// including the Picostat variants, reports Name1.
        /// </summary>
        string VersionString()
        {
            switch ((PotentiostatVersion)MyVersion)
            {
                case PotentiostatVersion.kZStat:
                    return "ZStat";
                case PotentiostatVersion.kHighSpeedPot2:
                    return "EA163";
                case PotentiostatVersion.kPotentiostat2:
                    return "EA161";
                case PotentiostatVersion.kER466revA:
                    return "ER466revA";
                case PotentiostatVersion.kER466revB:
                    return "ER466revB";
                case PotentiostatVersion.kEA163v2:
                    return "EA163v2";
                case PotentiostatVersion.kEA165:
                    return "EA165";
                case PotentiostatVersion.kER467:
                    return "ER467";
            }
            return Name1;
        }

        /// <summary>
        /// Builds the settings object through the factory, keyed by the channel number, with the
        /// channel and version as constructor arguments.
        /// </summary>
        private PotentiostatSetting GetSettings()
        {
            return ObjectFactoryBank.CreateInstance(
                     GUID_ID.Guid_PotentiostatEndKeySettings, 
                     (int)HwChannel.Value, 
                     new object[]{this.HwChannel, this.MyVersion}) as PotentiostatSetting;
        }

        /// <summary>
        /// Gets the stimulator output settings from the factory under the fixed key -99 with no
        /// arguments.
        /// </summary>
        private OutPut_StimularSettings GetStimularSettings()
        {
            return ObjectFactoryBank.CreateInstance(
                     GUID_ID.Guid_StimulatorOutPutSettings, 
                     -99, 
                     new object[]{ }) as OutPut_StimularSettings;
        }
        /// <summary>
        /// PSA parameter block. SetUp resets it, and SetHardware sends its bytes whenever a PSA
        /// unit was detected.
        /// </summary>
        readonly PSA_t mPSA_t = new PSA_t();
        PotentiostatMode mTheMode = PotentiostatMode.ConnectDummyG;

        /// <summary>
        /// Only allocates the offset table. Addresses, shadow registers and defaults stay unset
        /// until SetUp is called.
        /// </summary>
        public PotentiostatFrontEndDriver(DeviceNumberType device,
        PotentiostatVersion version,
        string name, CommonTypes.HardwareClientChannelIndex channel)
            : base(
            device,
            (byte)version,
            name,
            FrontEndType.Potentiostat,
            channel)
        {
            mCalOffsetMLV = new double[2, kNumOffsets];
        }
        /// <summary>
        /// Versions that can switch to the dummy cell. Calibration uses the dummy cell on these and
        /// standby on all others.
        /// </summary>
        bool CanDisconnect()
        {
            return MyVersion == (int)PotentiostatVersion.kER466revA
               || MyVersion == (int)PotentiostatVersion.kER466revB
               || MyVersion == (int)PotentiostatVersion.kEA163v2
               || MyVersion == (int)PotentiostatVersion.kEA165;
        }

        /// <summary>
        /// Only EA165 and ER467 are queried; every other version reports false. It reads the ctrl3
        /// register and tests bit 0x20, so _ctrl3Address must already be set by SetUp. A failed
        /// read also returns false.
        /// </summary>
        public bool HighPowerDCOK()
        {
            byte value;
            FrontEndChannelBase frontEndController = FrontEndController;
            frontEndController.SelectDevice();
            if (IsEA165() || IsER467())
            {
                if (frontEndController.Get_I2C_Byte((DeviceAddressType)_ctrl3Address, out value))
                {
                    return (((value) & 0x20) > 1);
                }
            }
            return false;
        }


        private bool IsER466()
        {
            return MyVersion == (int)PotentiostatVersion.kER466revA || MyVersion == (int)PotentiostatVersion.kER466revB;

        }

        private bool IsER467()
        {
            return MyVersion == (int)PotentiostatVersion.kER467;

        }

        private bool IsEA165()
        {
            return MyVersion == (int)PotentiostatVersion.kEA165;
        }
       
        bool HavePSA()
        {
            return mHavePSA;
        }

        /// <summary>
        /// Resets the quick-set options to off or zero, and only resets the version-specific
        /// enables on the versions that have them.
        /// </summary>
        void InputDefaults()
        {
            var settings = PotentiostatSetting.Settings(this.HwChannel);

            settings.SetParameters(QuickSetHardWareKey.AutoCal, false);
            settings.SetParameters(QuickSetHardWareKey.FrequencyResponseRange, 0);
            settings.SetParameters(QuickSetHardWareKey.InternalR, false);
            settings.SetParameters(QuickSetHardWareKey.ClampEnabled, false);
            settings.SetParameters(QuickSetHardWareKey.HighBandwidthMode, false);
            settings.SetParameters(QuickSetHardWareKey.A2D1Offset, 0);

            if (IsEA165())
            {
                settings.SetParameters(QuickSetHardWareKey.EnableAD5593, false);
            }
            if (IsER467())
            {
                settings.SetParameters(QuickSetHardWareKey.EnableAD5270, false);
            }
            if (IsER466() || IsER467())
            {
                settings.SetParameters(QuickSetHardWareKey.Enable4PCell, false);
            }
            // The default gain depends on InGalvanostatMode, which reads bit 0x10 of _ctrl1Save
            // rather than the settings. During SetUp _ctrl1Save is 255, so that bit is set and the
            // non-galvanostat branch runs: ZStat gets gain 6 and all others gain 11.
            int version = MyVersion;
            if (InGalvanostatMode())
            {
                if (version == (int)PotentiostatVersion.kZStat)
                {
                    settings.SetParameters(QuickSetHardWareKey.Gain, new GainValue(PotentiostatFrontEndDriver.kPot2MinGainHP));
                }
                else
                {
                    settings.SetParameters(QuickSetHardWareKey.Gain, new GainValue(PotentiostatFrontEndDriver.KPot2MinGain));
                }
            }
            else
            {
                if (version == (int)PotentiostatVersion.kZStat)
                {
                    settings.SetParameters(QuickSetHardWareKey.Gain, new GainValue(KZStatDefaultGain));
                }
                else 
                    settings.SetParameters(QuickSetHardWareKey.Gain, new GainValue(PotentiostatFrontEndDriver.KPot2DefaultGain));
            }
        }

        /// <summary>
        /// Zeroes the stimulator DC level and picks an output gain index. Outside galvanostat mode,
        /// ZStat gets 8 and others 11; in galvanostat mode, ZStat gets 6 and others 11.
        /// </summary>
        void SetToDefaultsOutPut()
        {
            var output = GetStimularSettings();
            output.SetParameters(QSStimulatorKey.DC, 0.0);

            GainValue newGain = null;
            if (!InGalvanostatMode())
            {
                newGain = MyVersion == (int)PotentiostatVersion.kZStat ? new GainValue(PotentiostatFrontEndDriver.kPot2MinGainHP) : new GainValue(PotentiostatFrontEndDriver.KPot2MinGain);
            }
            else
            {
                newGain = MyVersion == (int)PotentiostatVersion.kZStat ? new GainValue(PotentiostatFrontEndDriver.KZStatMinGain) : new GainValue(PotentiostatFrontEndDriver.KPot2MinGain);
            }
            output.SetParameters(QSStimulatorKey.OutputGain, newGain);
        }

        /// <summary>
        /// Initialisation sequence; call it before any other hardware method. The order matters:
        /// the addresses are assigned before HighPowerDCOK and SetCurrentLimit read or write ctrl3,
        /// and the defaults are stored before SetHardware turns them into register bits.
        /// </summary>
        public void SetUp(PotentiostatCapabilities capabilities)
        {
            PotentiostatSetting theSettings =GetSettings() ;
            OutPut_StimularSettings theOut = GetStimularSettings();
            // Links the stimulator output settings to the potentiostat's gain delegate so both
            // settings objects agree on the available gains.
            theOut.SetDelegate(theSettings.GetStimulatorGainsDelegate);

            // Starting shadow values. ctrl1 to ctrl3 begin with all bits set; EA165 starts ctrl3
            // at 240, leaving its low four bits clear.
            _ctrl0Save = 0x2F;

            _ctrl1Save = 255;
            _ctrl2Save = 255;
            _ctrl3Save = IsEA165() ? 240 : 255;
            // Register address layout per version. ZStat and HighSpeedPot2 have no ctrl3 register
            // (255). Any version not listed must be Potentiostat2, EA163v2 or EA165, and only
            // EA165 among these gets a ctrl3 address.
            switch ((PotentiostatVersion)MyVersion)
            {
                case PotentiostatVersion.kZStat:
                    _ctrl0Address = 0x00;
                    _ctrl1Address = 0x04;
                    _ctrl2Address = 0x01;
                    _ctrl3Address = 255;
                    break;
                case PotentiostatVersion.kER467:
                case PotentiostatVersion.kER466revA:
                case PotentiostatVersion.kER466revB:
                    _ctrl0Address = 0x00;
                    _ctrl1Address = 0x01;
                    _ctrl2Address = 0x02;
                    _ctrl3Address = 0x03;
                    break;
                case PotentiostatVersion.kHighSpeedPot2:
                    _ctrl0Address = 0x00;
                    _ctrl1Address = 0x04;
                    _ctrl2Address = 0x01;
                    _ctrl3Address = 255;
                    break;
                default:
                    DebugAssertError.Assert((PotentiostatVersion)MyVersion == PotentiostatVersion.kPotentiostat2
                        || (PotentiostatVersion)MyVersion == PotentiostatVersion.kEA163v2
                        || IsEA165(), "Assert()");
                    _ctrl0Address = 0x00;
                    _ctrl1Address = 0x04;
                    _ctrl2Address = 0x05;
                    _ctrl3Address = (byte)(IsEA165() ? 0x06 : 255);
                    break;
            }

            capabilities.HG_Gain = HighPowerDCOK();

            PSARunning = false;
            byte value1;
            // A PSA counts as present only if the read succeeds and returns 0x50; a failed read
            // leaves mHavePSA false.
            mHavePSA = FrontEndController.Get_I2C_Byte(DeviceAddressType.Potentiostat_kPSAAddress, out value1) && value1 == 0x50;

            theSettings.SetParameters(QuickSetHardWareKey.PotentiostatMode, PotentiostatMode.StandbyP);

            OutPut_StimularSettings theOutSettings = GetStimularSettings();
            theOutSettings.SetParameters(QSStimulatorKey.OutputGain, new GainValue(GainValueE.E100));


            // Clears the five PSA time and value pairs and leaves the PSA disabled with decay 10
            // and version 2.
            for (int i = 0; i < 5; i++)
            {
                mPSA_t.T[i] = 0.0F;
                mPSA_t.V[i] = 0.0F;
            }
            mPSA_t.Decay = 10.0F;
            mPSA_t.Enabled = 0;
            mPSA_t.Version = 2;
            // On EA165 the current limit is set when the high-power DC check fails, and the AD5593
            // is set up on the same controller.
            if (IsEA165())
            {
                SetCurrentLimit(!HighPowerDCOK());
                InitialiseAD5593(FrontEndController);
            }
            // Writes the defaults, pushes them to hardware, then pulses the overload reset so the
            // circuit starts out without a latched overload.
            InputDefaults();
            SetToDefaultsOutPut();
            SetHardware(true);
            ResetOverload();
        }

        /// <summary>
        /// Sets or clears bit 0x10 of ctrl3 and writes it at once. It needs a real ctrl3 address,
        /// which in SetUp means EA165.
        /// </summary>
        void SetCurrentLimit(bool limited)
        {
            DebugAssertError.Assert(_ctrl3Address != 0xFF, "Assert()");
            _ctrl3Save = (_ctrl3Save & (~0x10)) | (limited ? 0x10 : 0x0);
            FrontEndChannelBase frontEndController = FrontEndController;
            frontEndController.Send_I2C_Byte((DeviceAddressType)_ctrl3Address, (byte)_ctrl3Save);
        }
        /// <summary>
        /// Creates and configures the AD5593 helper for this device and version, then writes 0xFFF,
        /// the highest 12-bit code, to DAC channels 0, 4, 2 and 7.
        /// </summary>
        void InitialiseAD5593(FrontEndChannelBase frontEndController)
        {
            mAD5593 = new AD5593_ER467(DeviceNumber, MyVersion);
            mAD5593.FrontEndController = frontEndController;
            mAD5593.Reference(true);//enable internal reference
            mAD5593.DACRange(false);
            mAD5593.DACOutSelect(0xD5);
            mAD5593.ThreeStateSelect(0x00);
            mAD5593.GPInputSelect(0x00);
            mAD5593.Pulldown(0x00);
            mAD5593.LDACMode(0);
            mAD5593.Update(false);
            mAD5593.WriteDAC(0, 0xFFF);
            mAD5593.WriteDAC(4, 0xFFF);
            // These next slew rate reductions may not be required
            mAD5593.WriteDAC(2, 0xFFF); // slew rate reduction
            mAD5593.WriteDAC(2, 0xFFF); //ditto
            mAD5593.WriteDAC(7, 0xFFF); //ditto

        }

        /// <summary>
        /// Sets the mode-dependent bits of the shadow registers from the settings mode. Unlike
        /// SetUpOptions, bit 0x02 of ctrl2 stays clear for HighZ here, and this method also sets
        /// ctrl2 bits 0x80 and 0x08. Because SetHardware calls it last, these values are the ones
        /// left in the fields.
        /// </summary>
        void UpdateMode()
        {
            var theSettings = PotentiostatSetting.Settings(this.HwChannel);
            PotentiostatMode curMode = (PotentiostatMode)theSettings.GetParameters(QuickSetHardWareKey.PotentiostatMode, false).GetENUM();

            // ctrl2 bit 0x01 is set for standby and dummy cells. Bit 0x02 is set for those cells
            // and for Zra.
            if (PotentiostatSetting.IsStandby(curMode) || PotentiostatSetting.IsDummy(curMode)) _ctrl2Save |= 0x01; else _ctrl2Save &= ~0x01;
            if (PotentiostatSetting.IsZra(curMode) || PotentiostatSetting.IsStandby(curMode) || PotentiostatSetting.IsDummy(curMode)) _ctrl2Save |= 0x02; else _ctrl2Save &= ~0x02;

            if (PotentiostatSetting.IsZra(curMode) || PotentiostatSetting.IsPot(curMode)) _ctrl1Save |= 0x10; else _ctrl1Save &= ~0x10;

            if (IsER466() || IsER467())
            {
                // On ER466 and ER467, ctrl3 bit 0x08 is cleared for HighZ and Zra and set for
                // every other mode.
                if (PotentiostatSetting.IsHighZ(curMode) || PotentiostatSetting.IsZra(curMode)) _ctrl3Save &= ~0x08; else _ctrl3Save |= 0x08;
            }

            // Bit 0x80 of ctrl2 is cleared for Zra and HighZ and set otherwise. Bit 0x08 follows
            // it only on versions where CanOCDisable is true.
            if (PotentiostatSetting.IsZra(curMode) || PotentiostatSetting.IsHighZ(curMode))
            {
                _ctrl2Save &= ~0x80;
                if (CanOCDisable()) _ctrl2Save &= ~0x08;
            }
            else
            {
                _ctrl2Save |= 0x80;
                if (CanOCDisable()) _ctrl2Save |= 0x08;
            }
        }

        /// <summary>
        /// Turns the stored options (filter, internal resistor, clamp, bandwidth, cell type) into
        /// shadow register bits. If the settings cannot be loaded, only the ER466/ER467 cell bits
        /// are touched.
        /// </summary>
        void SetUpOptions()
        {
            var theSettings = PotentiostatSetting.Settings(this.HwChannel);
            DebugAssertError.Assert(theSettings != null, "Failed to load settings");

            if (theSettings != null)
            {
                PotentiostatMode curMode = (PotentiostatMode)theSettings.GetParameters(QuickSetHardWareKey.PotentiostatMode, false).GetENUM();


                if (PotentiostatSetting.IsZra(curMode) || PotentiostatSetting.IsPot(curMode))
                    _ctrl1Save |= 0x10;
                else
                    _ctrl1Save &= ~0x10;
                // The filter value is taken from the settings object, which is given the current
                // ctrl1 and returns the new one. SetGain runs after this in SetHardware and
                // overwrites the low four bits.
                _ctrl1Save = theSettings.GetPotFilterValue(_ctrl1Save);
                // The internal resistor and the clamp both work on inverted bits: turning the
                // option on clears its ctrl2 bit (0x40 or 0x10).
                if ((bool)theSettings.GetParameters(QuickSetHardWareKey.InternalR, false))
                {
                    _ctrl2Save &= ~0x40;
                }
                else
                {
                    _ctrl2Save |= 0x40;
                }

                if ((bool)theSettings.GetParameters(QuickSetHardWareKey.ClampEnabled, false))
                {
                    _ctrl2Save &= ~0x10;
                }
                else
                {
                    _ctrl2Save |= 0x10;
                }
                // With the clamp on, its 12-bit level is sent straight away as a high byte and a
                // low byte. For example, 0x3E8 is sent as 0x03 then 0xE8. ER466 and ER467 use a
                // different DAC address.
                if ((bool)theSettings.GetParameters(QuickSetHardWareKey.ClampEnabled, false))
                {
                    int value = theSettings.GetParameters(QuickSetHardWareKey.A2D1Offset, false).GetUInt16();
                    byte[] array = new byte[2];
                    array[0] = (byte)((value & 0xF00) >> 8);
                    array[1] = (byte)(value & 0xFF); //the clamp
                    FrontEndChannelBase theController = FrontEndController;
                    DeviceAddressType clampphysicaladdress = DeviceAddressType.QuadDacAddr;
                    if (IsER466() || IsER467())
                        clampphysicaladdress = DeviceAddressType.Er466DacAddr;
                    bool success = theController.Send_I2C_Bytes(clampphysicaladdress, array, 2);
                    DebugAssertError.Assert(success, "Assert()");
                }

                // High bandwidth clears ctrl2 bit 0x20 and sets 0x04; normal bandwidth does the
                // reverse, so exactly one of the two bits is ever set.
                if ((bool)theSettings.GetParameters(QuickSetHardWareKey.HighBandwidthMode, false))
                {
                    _ctrl2Save &= ~0x20;
                    _ctrl2Save |= 0x04;
                }
                else
                {
                    _ctrl2Save |= 0x20;
                    _ctrl2Save &= ~0x04;
                }


                if (PotentiostatSetting.IsStandby(curMode) || PotentiostatSetting.IsDummy(curMode)) _ctrl2Save |= 0x01; else _ctrl2Save &= ~0x01;
                if (PotentiostatSetting.IsZra(curMode) || PotentiostatSetting.IsHighZ(curMode) || PotentiostatSetting.IsStandby(curMode) || PotentiostatSetting.IsDummy(curMode))
                {
                    _ctrl2Save |= 0x02;
                }
                else
                {
                    _ctrl2Save &= ~0x02;
                }

                if (IsER466() || IsER467())
                {
                    if (PotentiostatSetting.IsHighZ(curMode) || PotentiostatSetting.IsZra(curMode)) _ctrl3Save &= ~0x08; else _ctrl3Save |= 0x08;
                }
            }

            // On ER466 and ER467 with a ctrl3 register, the low three bits of ctrl3 select the
            // cell: 0x02 for a four-point cell and 0x01 otherwise. 0x01 is also used when the
            // settings are missing.
            if (IsER466() || IsER467())
            {
                if (_ctrl3Address != 0xFF)
                {
                    _ctrl3Save &= ~0x07;
                    int cellBits = theSettings != null && (bool)theSettings.GetParameters(QuickSetHardWareKey.Enable4PCell, false) ? 0x02 : 0x01;

                    _ctrl3Save |= cellBits;
                }
            }
        }

        /// <summary>
        /// Adjusts the cell and control bits for the requested mode, then pushes everything through
        /// SetHardware(true). It returns the failure code with a message key if the write fails,
        /// and otherwise always reports OK.
        /// </summary>
        public PlStartFailMode SetupSampling(PotentiostatMode mode, bool areWeSampling, out string failReason)
        {
            failReason = "";
            if ((PotentiostatSetting.IsStandby(mode)) && InSamplingDialog)
            {
                _ctrl2Save |= 0x03;
            }
            else if (PotentiostatSetting.IsDummy(mode))
            {
                _ctrl2Save |= 0x03;
            }
            else if (PotentiostatSetting.IsReal(mode) || PotentiostatSetting.IsDummy(mode) && InSamplingDialog)
            {
                if (PotentiostatSetting.IsGalv(mode) || PotentiostatSetting.IsPot(mode))
                {
                    _ctrl2Save &= ~0x03;
                }
                else if (PotentiostatSetting.IsZra(mode) || PotentiostatSetting.IsHighZ(mode))
                {
                    _ctrl2Save |= 0x02;
                    _ctrl2Save &= ~0x01;
                }
            }

            // Bit 0x10 of ctrl1 is cleared for HighZ and Galv and set for Pot and Zra;
            // InGalvanostatMode reads this same bit. Any other mode only triggers an assertion and
            // leaves the bit unchanged.
            if (PotentiostatSetting.IsHighZ(mode) || PotentiostatSetting.IsGalv(mode))
            {
                _ctrl1Save &= ~(0x10); // ~1 is volatge mode
            }
            else if (PotentiostatSetting.IsPot(mode) || PotentiostatSetting.IsZra(mode))
            {
                _ctrl1Save |= (0x10);
            }
            else
            {
                DebugAssertError.Assert0("Assert0()");
            }
            if (!SetHardware(true))
            {
                failReason = "IDS_MESSAGE_POTENTIOSTATUPDATEFAILED";
                return PlStartFailMode.KPlStartFailure;
            }
            // The overload latch is reset only when sampling is not already running.
            if (!areWeSampling)
            {
                ResetOverload();
            }
            return PlStartFailMode.KPlStartOk;
        }

        /// <summary>
        /// Records the requested state before writing, so PSARunning changes even if the I2C write
        /// fails. The return value is that write's result.
        /// </summary>
        bool PSARun(bool go)
        {
            PSARunning = go;
            FrontEndChannelBase theController = FrontEndController;
            return theController.Send_I2C_Byte(DeviceAddressType.Potentiostat_kPSARunAddress, (go) ? (byte)0x01 : (byte)0x00);
        }

        /// <summary>
        /// Only EA165 and EA163v2 let UpdateMode drive bit 0x08 of ctrl2.
        /// </summary>
        bool CanOCDisable()
        {
            int version = MyVersion;
            return version == (int)PotentiostatVersion.kEA165 || version == (int)PotentiostatVersion.kEA163v2;
        }

        /// <summary>
        /// Rebuilds every shadow register from the settings and writes them out. It returns true
        /// only if all the required writes succeed, and false when the settings cannot be loaded,
        /// although SetUpOptions and SetGain have already updated the fields by then.
        /// </summary>
        public bool SetHardware(bool willSample)
        {
            SetUpOptions();
            SetGain();


            PotentiostatSetting theSettings = PotentiostatSetting.Settings(this.HwChannel);
            DebugAssertError.Assert(theSettings != null, "Failed to load settings");

            if (theSettings != null)
            {
                PotentiostatMode curMode = (PotentiostatMode)theSettings.GetParameters(QuickSetHardWareKey.PotentiostatMode, false).GetENUM();

                // ctrl2 is copied here, before UpdateMode runs below. The ctrl2 byte written
                // therefore carries the bits from SetUpOptions plus the cell adjustments made
                // further down, while ctrl1 and ctrl3 are written from the fields after
                // UpdateMode.
                int ctrl2 = _ctrl2Save;

                PotentiostatVersion version = (PotentiostatVersion)MyVersion;

                bool bReal = PotentiostatSetting.IsReal(curMode);
                bool bStandby = PotentiostatSetting.IsStandby(curMode);
                bool Zra = PotentiostatSetting.IsZra(curMode);
                bool HighZ = PotentiostatSetting.IsHighZ(curMode);

                bool voltageControlled = (PotentiostatSetting.IsZra(curMode) || PotentiostatSetting.IsPot(curMode));

                DebugAssertError.LogEvent(EventE.kMisc, "P2::SetHardware(willsamp=" + willSample + ") " + _ctrl0Save + " " + _ctrl1Save + " " + ctrl2);

                byte ctrl1 = (byte) ((voltageControlled) ? _ctrl1Save : ((_ctrl1Save &~0x0F) | 0x03));
                FrontEndChannelBase theController = FrontEndController;
                // The PSA is paused while its parameter block is reloaded, then restarted only if
                // it was running before.
                if (HavePSA())
                {
                    bool runningPSA = PSARunning;
                    if (runningPSA) PSARun(false);
                    int count;
                    byte[] psaBytes = mPSA_t.getBytes(out count);

                    theController.Send_I2C_Bytes(DeviceAddressType.Potentiostat_kPSAAddress, psaBytes, count);
                    if (runningPSA) PSARun(true);
                }

                // The booster enables map to different ctrl3 bits: 0x10 on ER467 and 0x80 on
                // EA165. Both are applied before ctrl3 is written below.
                if (IsER467())
                {
                    bool enableBoosterStage = (bool)theSettings.GetParameters(QuickSetHardWareKey.EnableHighCurrentBooster, false);
                    _ctrl3Save = (_ctrl3Save & ~0x10) | (enableBoosterStage ? 0x10 : 0);
                }
                if (IsEA165())
                {
                    bool enableBooster = (bool)theSettings.GetParameters(QuickSetHardWareKey.EnableAD5593, false);
                    _ctrl3Save = (_ctrl3Save & ~0x080) | (enableBooster ? 0x080 : 0);
                }
                UpdateMode();

                // When sampling outside the dialog, standby counts as a real connection. In every
                // other case the cell state comes from IsReal.
                bool realMode = (willSample && !InSamplingDialog && (bStandby != false) ? true : bReal);
                if (realMode)
                {
                    // Connecting the real cell clears both low bits of ctrl2, except for Zra and
                    // HighZ, which keep bit 0x02. Plain Potentiostat2 in HighZ also sets 0x02
                    // back. Any other cell state sets both bits.
                    ctrl2 &= ~((Zra || HighZ) ? 0x01 : 0x03);

                    if ((Zra || ((HighZ) && version == PotentiostatVersion.kPotentiostat2)))
                    {
                        ctrl2 |= 0x02;
                    }
                }
                else
                {
                    ctrl2 |= 0x03;
                }

                // Writes run in order ctrl0, ctrl1, ctrl2, ctrl3. Because && short-circuits, the
                // first failed write skips all later ones, and ctrl3 is skipped entirely when its
                // address is 0xFF.
                bool success = theController.Send_I2C_Byte((DeviceAddressType)_ctrl0Address, (byte)_ctrl0Save);

                success = success &&
                          (!voltageControlled || theController.Send_I2C_Byte((DeviceAddressType)_ctrl1Address, ctrl1)) &&
                          theController.Send_I2C_Byte((DeviceAddressType)_ctrl1Address, (byte)_ctrl1Save) &&
                          theController.Send_I2C_Byte((DeviceAddressType)_ctrl2Address, (byte)ctrl2);

                success = success && (_ctrl3Address == 0xFF ||
                                        theController.Send_I2C_Byte((DeviceAddressType)_ctrl3Address, (byte)_ctrl3Save));

                // When sampling, the zero offset stored for the current UI gain is loaded into the
                // analog input.
                if (willSample)
                {
                    GetSetOffsetForGainInMLV(curMode, (int)theSettings.GetUIGain().IndexValue());
                }

                if (success)
                {
                    if (success)
                        return success;
                }
                return false;
            }
            return false;
        }

        private bool IsSampling()
        {
            return true;
        }

        /// <summary>
        /// Calls SetHardware(true) whenever IsSampling reports true. The other branch returns true
        /// without writing anything.
        /// </summary>
        private bool UpdateSamplingHardware()
        {
            if (IsSampling())
                return SetHardware(true);

            return true;
        }

        PotentiostatMode CurrentMode()
        {
            var theSettings = PotentiostatSetting.Settings(this.HwChannel);
            return (PotentiostatMode)theSettings.GetParameters(QuickSetHardWareKey.PotentiostatMode, false).GetENUM();
        }

        /// <summary>
        /// Inside the sampling dialog this returns true and leaves the hardware untouched.
        /// Otherwise standby forces both low ctrl2 bits on before the rewrite.
        /// </summary>
        bool StandDown()
        {
            if (InSamplingDialog)
            {
                return true;
            }
            if (PotentiostatSetting.IsStandby(CurrentMode()))
            {
                _ctrl2Save |= 0x03;
            }

            return SetHardware(true);
        }

        /// <summary>
        /// Puts the low four bits of the gain value into ctrl1 and, on EA165 and ER467, bit 0x10 of
        /// the gain into ctrl3 bit 0x40. For example, gain value 21 (0x15) gives ctrl1 low nibble 5
        /// and sets ctrl3 bit 0x40. Pot and Zra take the potentiostat gain; all other modes take
        /// the stimulator front-end gain.
        /// </summary>
        void SetGain()
        {
            var settings = PotentiostatSetting.Settings(this.HwChannel);
            DebugAssertError.Assert(settings != null, "Failed to load settings");
            var output = GetStimularSettings();
            // The mode is read before the null check below, so missing settings fail here before
            // the warning branch is reached.
            PotentiostatMode mode = (PotentiostatMode)settings.GetParameters(QuickSetHardWareKey.PotentiostatMode, false).GetENUM();

            if (settings != null)
            {
                int value = 0;
                if (PotentiostatSetting.IsZra(mode) || PotentiostatSetting.IsPot(mode))
                {
                    value = GetSettings().GetPotGainValue();
                }
                else
                    value = output.GetFrontEndGainValue();

                _ctrl1Save = (_ctrl1Save & ~0x0F) | (value & 0x0F);
                if (IsEA165() || IsER467())
                {
                    _ctrl3Save = (_ctrl3Save & ~0x040) | (((value & 0x10) != 0) ? 0x040 : 0);
                }
            }
            else
            {
                DebugAssertError.Assert0EventMessage(EventE.kMisc, IssueLevelE.Warning,
                    "OutPut_StimularSettings is null in SetGain");
            }
        }


        /// <summary>
        /// Drops ctrl1 bit 0x20 briefly, then restores the saved value, writing to the same
        /// register each time. _ctrl1Address must already be set by SetUp.
        /// </summary>
        void ResetOverload()
        {
            FrontEndChannelBase theController = FrontEndController;
            theController.SelectDevice();		// fix for "miscellaneous checks"
            theController.Send_I2C_Byte((DeviceAddressType)_ctrl1Address, (byte)(_ctrl1Save & ~0x20)); // overload bit goes high because circuit disabled
            theController.Send_I2C_Byte((DeviceAddressType)_ctrl1Address, (byte)_ctrl1Save); // overload bit goes low because circuit enabled
        }
        /// <summary>
        /// Reads ctrl0 and reports an overload when bit 0x20 is zero. The read's success flag is
        /// not checked.
        /// </summary>
        bool IsOverloadSet()
        {
            byte value;	// overload bit is low if overload is detected
            FrontEndController.Get_I2C_Byte((DeviceAddressType)_ctrl0Address, out value);
            return ((value) & 0x20) == 0;
        }

        /// <summary>
        /// Derived from the shadow ctrl1 bit 0x10, not from the settings, so it reflects the last
        /// value set in the field.
        /// </summary>
        bool InGalvanostatMode()
        {
            return ((_ctrl1Save & 0x10) == 0);
        }

        enum Pot2CalibratorState
        {
            CalStart,
            Caling,
            CalDone
        }

        public enum PlStartFailMode
        {
            KPlStartFailure = 0,
            KPlStartOk = 1,
            KPlStartNoZero = 2,
            KPlStartCommsError = 3

        }

        /// <summary>
        /// Splits a combined mode into its cell part. Anything unrecognised asserts and is treated
        /// as standby.
        /// </summary>
        private WhichCell TheCell(PotentiostatMode curMode)
        {
            WhichCell theCell = WhichCell.CellStandby;
            if (PotentiostatSetting.IsStandby(curMode))
            {
                theCell = WhichCell.CellStandby;
            }
            else if (PotentiostatSetting.IsDummy(curMode))
            {
                theCell = WhichCell.CellDummy;
            }
            else if (PotentiostatSetting.IsReal(curMode))
            {
                theCell = WhichCell.CellReal;
            }
            else
            {
                DebugAssertError.Assert0("Assert0()");
                theCell = WhichCell.CellStandby;
            }
            return theCell;
        }
        /// <summary>
        /// Splits a combined mode into its control part. Anything unrecognised asserts and is
        /// treated as Pot.
        /// </summary>
        private WhichMode TheMode(PotentiostatMode curMode)
        {
            WhichMode theMode = WhichMode.ModePot;
            if (PotentiostatSetting.IsZra(curMode))
            {
                theMode = WhichMode.ModeZra;
            }
            else if (PotentiostatSetting.IsHighZ(curMode))
            {
                theMode = WhichMode.ModeHighZ;
            }
            else if (PotentiostatSetting.IsPot(curMode))
            {
                theMode = WhichMode.ModePot;
            }
            else if (PotentiostatSetting.IsGalv(curMode))
            {
                theMode = WhichMode.ModeGalv;
            }
            else
            {
                DebugAssertError.Assert0("Assert0()");
                theMode = WhichMode.ModePot;
            }
            return theMode;
        }
        /// <summary>
        /// Rebuilds a combined mode from a cell and a control type. CellWhatever and ModeWhatever
        /// take that part from curMode. For example, ModeGalv with CellWhatever and curMode
        /// ConnectRealP gives ConnectRealG.
        /// </summary>
        private PotentiostatMode MakeMode(WhichCell theCell, WhichMode theMode, PotentiostatMode curMode)
        {


            int newCell = (int)(theCell == WhichCell.CellWhatever ? TheCell(curMode) : theCell);
            int newMode = (int)(theMode == WhichMode.ModeWhatever ? TheMode(curMode) : theMode);

            // The table is indexed by the enum values cast to int, so those four mode members must
            // convert to 0 to 3 and the three cell members to 0 to 2.
            PotentiostatMode[,] map = new PotentiostatMode[4, 3];
            map[(int)WhichMode.ModePot, (int)WhichCell.CellStandby] = PotentiostatMode.StandbyP;
            map[(int)WhichMode.ModePot, (int)WhichCell.CellDummy] = PotentiostatMode.ConnectDummyP;
            map[(int)WhichMode.ModePot, (int)WhichCell.CellReal] = PotentiostatMode.ConnectRealP;

            map[(int)WhichMode.ModeGalv, (int)WhichCell.CellStandby] = PotentiostatMode.StandbyG;
            map[(int)WhichMode.ModeGalv, (int)WhichCell.CellDummy] = PotentiostatMode.ConnectDummyG;
            map[(int)WhichMode.ModeGalv, (int)WhichCell.CellReal] = PotentiostatMode.ConnectRealG;

            map[(int)WhichMode.ModeZra, (int)WhichCell.CellStandby] = PotentiostatMode.StandbyZra;
            map[(int)WhichMode.ModeZra, (int)WhichCell.CellDummy] = PotentiostatMode.ConnectDummyZra;
            map[(int)WhichMode.ModeZra, (int)WhichCell.CellReal] = PotentiostatMode.ConnectRealZra;

            map[(int)WhichMode.ModeHighZ, (int)WhichCell.CellStandby] = PotentiostatMode.StandbyHighZ;
            map[(int)WhichMode.ModeHighZ, (int)WhichCell.CellDummy] = PotentiostatMode.ConnectDummyHighZ;
            map[(int)WhichMode.ModeHighZ, (int)WhichCell.CellReal] = PotentiostatMode.ConnectRealHighZ;
            return map[newMode, newCell];
        }


        /// <summary>
        /// Needs mDevice, which only Calibrator sets. It samples continuously and averages with a
        /// timeout of 1.1 × 0.5 s × 1000 = 550 ms.
        /// </summary>
        bool GetAverageNPages(CommonTypes.HardwareClientChannelIndex inputIndex, out double average, int pages, int speedIndex)
        {
            FastSamplerI samplerController = new FastSampler(mDevice, inputIndex);
            samplerController.StartSampling();

            average = 0;

            float measureSeconds = 0.5f;

            int interfaceTimeOutDelay = (int)(1.1 * measureSeconds * 1000.0);

            samplerController.GetAverageConSampling(ref average, interfaceTimeOutDelay);
            samplerController.StopSampling();
            return false;
        }
        /// <summary>
        /// Works out the offset table slot and multiplier for a gain. With withNewMLV it stores a
        /// new offset first, then always applies the stored value as the analog channel's zero.
        /// </summary>
        void GetSetOffsetForGainInMLV(PotentiostatMode modeIn, int gainIndex, bool withNewMLV = false, double newMLV = 0)
        {
            bool isVoltageSetting = PotentiostatSetting.IsPot(modeIn) || PotentiostatSetting.IsZra(modeIn);
            double[] mult = new double[3] { 1.0, 2.0, 5.0 };
            int multIndex = -1;
            int voltageIndex = isVoltageSetting ? 0 : 1;
            int gainGroupIndex = -1;

            if (isVoltageSetting)
            {
                byte range;
                GainValue gainVal;
                PotentiostatVersion version = (PotentiostatVersion)MyVersion;
                PotentiostatSetting theSettings = PotentiostatSetting.Settings(this.HwChannel);

                // In voltage modes the settings give the gain group (range) and a gain whose index
                // minus 5 must be 0, 1 or 2 to select the 1, 2 or 5 multiplier.
                theSettings.GetGains2(new GainValue(gainIndex), version, out range, out gainVal);

                multIndex = (int)gainVal.IndexValue() - 5;
                gainGroupIndex = range;
            }
            else
            {
                // In other modes gains come in groups of three starting at index 5. For example,
                // gain 11 gives group (11−5)/3 = 2 and multiplier index 0, so ×1; gain 9 gives
                // group 1 and index 1, so ×2. Gains below 5 give negative indices.
                gainGroupIndex = (gainIndex - 5) / 3;
                multIndex = (gainIndex - 5) % 3;
            }

            DebugAssertError.Assert(gainGroupIndex != -1, "Assert()");
            DebugAssertError.Assert(multIndex != -1, "Assert()");
            if (withNewMLV)
            {
                // Stored negated and divided by the multiplier, so applying it gives −newMLV back.
                // For example, newMLV 10 at ×2 stores −5, and SetZero receives −10.
                mCalOffsetMLV[voltageIndex, gainGroupIndex] = (-newMLV) / mult[multIndex];
            }
            DebugAssertError.LogEvent(EventE.kMisc, "mCalOffsetMLV[" + voltageIndex + "][" + gainGroupIndex + "] " +
                (withNewMLV ? "<=" : "=>") + " " + mCalOffsetMLV[voltageIndex, gainGroupIndex] + " * " + mult[multIndex]);
            double offsetMlv = mCalOffsetMLV[voltageIndex, gainGroupIndex] * mult[multIndex];
            FrontEndChannelBase theController = FrontEndController;
            theController.Engine.GetSamplerIn().GetAnalogChannelObject(this.HwChannel).SetZero((int)offsetMlv);


        }

        private ECorderInterface mDevice;

        /// <summary>
        /// Runs calibration through its three states in one synchronous call, reporting progress
        /// and checking for cancel through callBack.
        /// </summary>
        public void Calibrator(ECorderInterface device, UpdateStatusD callBack)
        {
            callBack(Delegates.Status.kProcessing, 0);
            Pot2CalibratorState state = Pot2CalibratorState.CalStart;
            mDevice = device;
            OutPut_StimularSettings theOutPut = GetStimularSettings();

            PotentiostatSetting theSettings = PotentiostatSetting.Settings(this.HwChannel);

            if (state == Pot2CalibratorState.CalStart)
            {
                DebugAssertError.LogEvent(EventE.kMisc, "CalStart");
                PotentiostatMode curMode = (PotentiostatMode)theSettings.GetParameters(QuickSetHardWareKey.PotentiostatMode, false).GetENUM();

                string failReason;
                SetupSampling(curMode, false, out failReason);

                // Both settings states are saved after SetupSampling and before calibration
                // changes the mode, bandwidth and frequency range. They are played back only when
                // calibration completes.
                mSavedSate = theOutPut.GetCurrentState();
                mPotentiostatSetting = theSettings.GetCurrentState();

                OutPut_StimularSettings.Helper_Stimulator_Base_Range_BaseLinePercent = 0;

                // Voltage modes calibrate in Zra on the dummy cell or in standby. They cover gains
                // from 8 (with high-power DC) or 11 up to 29, in steps of 3. Other modes use Galv
                // and gains 5, 8 and 11.
                if (PotentiostatSetting.IsPot(curMode) || PotentiostatSetting.IsZra(curMode))
                {
                    mTheMode = (CanDisconnect()) ? PotentiostatMode.ConnectDummyZra : PotentiostatMode.StandbyZra;
                    mFirstGain = HighPowerDCOK() ? kPot2MinGainHP : KPot2MinGain;
                    mLastGain = 29;
                }
                else
                {
                    DebugAssertError.Assert(PotentiostatSetting.IsHighZ(curMode) || PotentiostatSetting.IsGalv(curMode), "Assert()");
                    mTheMode = (CanDisconnect()) ? PotentiostatMode.ConnectDummyG : PotentiostatMode.StandbyG;
                    mFirstGain = 5;
                    mLastGain = 11;
                }

                theSettings.SetParameters(QuickSetHardWareKey.PotentiostatMode, mTheMode);
                theSettings.SetParameters(QuickSetHardWareKey.HighBandwidthMode, false);
                theSettings.SetParameters(QuickSetHardWareKey.FrequencyResponseRange, 10);

                SetUpOptions();
                SetHardware(false);
                mCurrentGainValue = mFirstGain;
                state = Pot2CalibratorState.Caling;
            }
            if (state == Pot2CalibratorState.Caling)
            {
                int safetyDog = 0;
                // safetyDog caps the loop at 100 gain steps even if the gain never passes
                // mLastGain.
                while (state == Pot2CalibratorState.Caling && safetyDog < 100)
                {
                    safetyDog++;
                    DebugAssertError.LogEvent(EventE.kMisc, "Caling");
                    theSettings.SetParameters(QuickSetHardWareKey.Gain, new GainValue(mCurrentGainValue));
                    SetHardware(false);

                    // Clears the stored offset for this gain to zero before measuring, so the
                    // readings are taken without any correction.
                    GetSetOffsetForGainInMLV(mTheMode, mCurrentGainValue, true, 0);
                    Thread.Sleep(250);

                    DebugAssertError.LogEvent(EventE.kMisc, "  for gain setting " + mCurrentGainValue);
                    int pages = 1;

                    int speedIndex = 12;

                    double totalOffset = 0;
                    // Takes up to five readings. Each reading scaled within ±32000 is added to the
                    // running total, and the total is stored as this gain's offset.
                    for (int i = 0; i < 5; i++)
                    {
                        double num;

                        uint gainValue = (uint)mCurrentGainValue;
                        GetAverageNPages(this.HwChannel, out num, pages, speedIndex);

                        num = num * 32000.0 / ((new GainValue(gainValue)).GainDoubleValue());

                        if (num > -32000.0 && num < 32000.0)
                        {
                            totalOffset += num;
                            GetSetOffsetForGainInMLV(mTheMode, mCurrentGainValue, true, totalOffset);
                        }
                        //callback percentage
                        double percent = 5 + 90.0 * (i + 5 * (mCurrentGainValue - mFirstGain)) / (5 * (mLastGain - mFirstGain));
                        bool cancel = callBack(Delegates.Status.kProcessing, (int)percent);

                        // jump out once it's less than a certain level, thus saving time
                        if (num > -15.0 && num < 15.0)
                            break;

                        // A reading within ±15 leaves the loop before cancel is checked.
                        // Cancelling returns at once and skips the settings restore at the end.
                        if (cancel)
                        {
                            callBack(Delegates.Status.kOnlyErr, 0);
                            return;
                        }
                    }

                    DebugAssertError.LogEvent(EventE.kMisc, "pot2 cal offset for gain " + mCurrentGainValue + " is " + totalOffset + " mlv");
                    // Gains advance by 3, matching the three multipliers per gain group. Passing
                    // mLastGain ends calibration with a 100 percent done status.
                    mCurrentGainValue += 3;
                    if (mCurrentGainValue > mLastGain)
                    {
                        state = Pot2CalibratorState.CalDone;
                        callBack(Delegates.Status.kCalibrateStatusDone, 100);
                    }
                }
            }
            if (state == Pot2CalibratorState.CalDone)
            {
                DebugAssertError.LogEvent(EventE.kMisc, "cal finished");

                theOutPut.PlayBackState(mSavedSate);
                theSettings.PlayBackState(mPotentiostatSetting);
            }
        }

    }
}
