/*
 * Holds the per-channel settings for a potentiostat front end and converts what the UI asks for
 * into the codes the hardware and the E-Corder expect. A prototype instance is registered with the
 * Factory once, and CreateInstance then makes one instance per hardware channel. Settings looks up
 * that existing per-channel instance. The gain and filter conversions read the stored PotVersion
 * and Mode values, so the answer for the same UI gain can differ with the selected version and
 * mode. The static mode predicates and FindMode classify and build PotentiostatMode values from a
 * cell and a mode choice.
 */
using cylaRia.Device.FrontEnds.Potentiostat;
using SolmeZa;
using HardWareSettings;
using static HardWareSettings.DriverCapabilities;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;

namespace cylaRia.Device.FrontEnds.Potentiostat
{
	public class PotentiostatSetting : HardWareChannelBaseSettings, LoadMyConstructor
	{
		/// <summary>
		/// Adds one entry per key with its starting value. Each key is added once here, so later
		/// code reads and changes these entries rather than adding new ones.
		/// </summary>
		private void SetUpDefaults(byte version)
		{
			SettingsList.Add(new DataMType<byte>(version, QuickSetHardWareKey.PotVersion));
			// non-default settings
			SettingsList.Add(new DataMType<PotentiostatMode>(PotentiostatMode.StandbyP, QuickSetHardWareKey.Mode));
			SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.AuxBoard));
			SettingsList.Add(new DataMType<ushort>((ushort) 0x0000, QuickSetHardWareKey.Filter));
			SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.Compensation));
			SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.AmplifierControl));
			SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.CurrentScalingControl));
			SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.CellActive));
			SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.CalWithP));
			SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.CBShake));
			SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.PlatinumG));
			// The keys the front-end driver reads and writes, with the values its SetUp and
			// InputDefaults give them.
			SettingsList.Add(new DataMType<int>(0, QuickSetHardWareKey.FrequencyResponseRange));
			SettingsList.Add(new DataMType<ushort>((ushort) 0, QuickSetHardWareKey.A2D1Offset));
			// Every key in this array starts out false. It is the same as nine separate boolean
			// Add calls.
			foreach (QuickSetHardWareKey key in new[] { QuickSetHardWareKey.InSamplingDialog, QuickSetHardWareKey.AutoCal, QuickSetHardWareKey.InternalR,
				QuickSetHardWareKey.ClampEnabled, QuickSetHardWareKey.HighBandwidthMode, QuickSetHardWareKey.EnableAD5593, QuickSetHardWareKey.EnableAD5270,
				QuickSetHardWareKey.Enable4PCell, QuickSetHardWareKey.EnableHighCurrentBooster })
			{
				SettingsList.Add(new DataMType<bool>(false, key));
			}
		}

		/// <summary>
		///     default values, can be changed after the constructor by SetNewValue
		/// </summary>
		/// <param name="id"></param>
		/// <param name="version"></param>
		protected PotentiostatSetting(int id, byte version)
			: base(id)
		{
			// The stored PotVersion comes from the version argument. The gain and filter
			// conversions below select their tables from it.
			SetUpDefaults(version);
		}

		public sealed override GUID_ID.MyGuid GUIDForClass()
		{
			// Combines the potentiostat settings GUID with this instance's channel, so each
			// channel's settings get a distinct identity.
			return GUIDForClassWithChannel(GUID_ID.Guid_PotentiostatEndKeySettings);
		}

		/// <summary>
		/// Calling this empty static method makes the runtime run the static constructor, which
		/// registers the prototype with the Factory.
		/// </summary>
		public static void Load()
		{
		}

		/// <summary>
		/// Runs once per process, before the first use of the type. It registers a prototype with
		/// channel -99 and version 0, which the Factory uses to call CreateInstance.
		/// </summary>
		static PotentiostatSetting()
		{
			InterfaceFactoryNS.Factory.Register(new PotentiostatSetting(-99, 0));
			DebugAssertError.LogEvent(EventE.FactoryCatalogLoadSettings, IssueLevelE.Info, "PotentiostatSetting installed into Factory");
		}

		/// <summary>
		///     this does not create the settings,
		///     use when done with Factory
		/// </summary>
		/// <param name="hwChannel"></param>
		/// <returns></returns>
		public static PotentiostatSetting Settings(HardwareClientChannelIndex hwChannel)
		{
			// Returns null if no instance exists for this channel or if the instance found is not
			// a PotentiostatSetting. It does not create one.
			return ObjectFactoryBank.GetInstance(GUID_ID.Guid_PotentiostatEndKeySettings, hwChannel.Value) as PotentiostatSetting;
		}

		/// <summary>
		///     this does create the HardWareChannel settings,
		/// </summary>
		/// <param name="type"></param>
		/// <param name="args"></param>
		/// <returns></returns>
		public override IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args)
		{
			// args[0] must be a HardwareClientChannelIndex and args[1] a boxed byte. Unboxing a
			// boxed value of another type, such as an int, throws InvalidCastException.
			DebugAssertError.Assert(args.Length == 2, "Assert()");
			var chanNum = (HardwareClientChannelIndex) args[0];
			var version = (byte) args[1];
			return new PotentiostatSetting(chanNum.Value, version);
		}

		/// <summary>
		///     Convert from the UI to the E-Corder
		/// </summary>
		/// <returns></returns>
		public override GainValue GetECorderGainValue()
		{
			// Uses the same GetGains2 mapping as GetPotGainValue, but returns the E-Corder gain
			// instead of the front-end gain code.
			GainValue gain0 = GetUIGain();
			var version = (PotentiostatVersion) GetParameters(QuickSetHardWareKey.PotVersion).GetByte();
			byte feGainCode;
			GainValue gain;
			bool ok = GetGains2(gain0, version, out feGainCode, out gain);
			DebugAssertError.Assert(ok, "Assert()");
			return gain;
		}

		/// <summary>
		///     Convert from the UI to the front end gain code,
		///     this method is for Potentiostat
		/// </summary>
		/// <returns></returns>
		public byte GetPotGainValue()
		{
			// Returns 0xff, meaning "leave unchanged", when the mode is neither ZRA nor
			// potentiostat. That default is set in GetGains2.
			GainValue gain0Ui = GetUIGain();
			byte feGainCode;
			GainValue gain;
			var version = (PotentiostatVersion) GetParameters(QuickSetHardWareKey.PotVersion).GetByte();
			bool ok = GetGains2(gain0Ui, version, out feGainCode, out gain);
			DebugAssertError.Assert(ok, "Assert()");
			return feGainCode;
		}

		private IHardwareUnits GetUnitsForChannel()
		{
			DeviceMode unitsMode = DeviceMode.IN_POT;
			var mode = (PotentiostatMode) GetParameters(QuickSetHardWareKey.Mode).GetENUM();
			if (IsGalv(mode) || IsHighZ(mode))
				unitsMode = DeviceMode.IN_GALVO;

			GetUIGain();

			return new HardWareUnits();
		}

		/// <summary>
		///     Convert from the UI to the E-Corder,
		///     this method is for Galvanostat and also Potentiostat
		/// </summary>
		/// <returns></returns>
		public override uint GetECorder_FilterGainValue()
		{
			uint eCorderFilter;
			int unusedCtrl1Save = 0;
			// Starts from a control word of 0. Only the E-Corder filter output is kept, and the
			// control bits are discarded.
			GetFilterValues(out eCorderFilter, ref unusedCtrl1Save);
			return eCorderFilter;
		}

		/// <summary>
		///     Convert from the UI to the E-Corder,
		///     the Ctrl Register, this method is for Potentiostat
		///     unless kER466revA the filter bits of the ctrl register are set from the filter value
		/// </summary>
		/// <param name="ctrl1Save"></param>
		/// <returns></returns>
		public int GetPotFilterValue(int ctrl1Save)
		{
			uint unusedeCorderFilter;
			// The caller's control word goes in and comes back with only bits 0x40 and 0x80
			// possibly changed. For kER466revA it comes back unchanged.
			GetFilterValues(out unusedeCorderFilter, ref ctrl1Save);

			return ctrl1Save;
		}

		/// <summary>
		/// </summary>
		/// <param name="eCorderFilter"></param>
		/// <param name="ctrl1Save"></param>
		/// <returns></returns>
		private bool GetFilterValues(out uint eCorderFilter, ref int ctrl1Save)
		{
			// For kER466revA the filter value goes straight to the E-Corder. For any other version
			// it is split between control-register bits and the E-Corder filter.
			var val = (uint) GetParameters(QuickSetHardWareKey.LowPassFilter);

			var version = (PotentiostatVersion)GetParameters(QuickSetHardWareKey.PotVersion).GetByte();
			if (version == PotentiostatVersion.kER466revA)
			{
				eCorderFilter = val;
			}
			else
			{
				// Clears both filter bits first, so a previous setting cannot combine with the new
				// one.
				ctrl1Save = ctrl1Save & ~0xC0;
				var filterValue = (int) (val + 0.1);

				// Three ranges: 101 to 1000 sets 0x40, 11 to 100 sets 0x80, and 1 to 10 sets both
				// bits. For example, 500 sets 0x40, and 20 sets 0x80. A value of 0, or anything
				// above 1000, leaves both bits clear.
				if (filterValue <= 1000 && filterValue != 0)
				{
					if (filterValue > 100)
						ctrl1Save = ctrl1Save | 0x40;
					else if (filterValue > 10)
						ctrl1Save = ctrl1Save | 0x80;
					else
						ctrl1Save = ctrl1Save | 0xC0;
				}
				;
				// Examples: 500 passes through as 500, while 100 and 20000 give 0. Since 0 is not
				// in this test, 0 also passes through as 0.
				if (filterValue >= 10000 || filterValue == 10 || filterValue == 100 || filterValue == 1000 || filterValue == 10000)
				{
					// POT hardware can not handle these, so set the E-corder filter to zero.
					eCorderFilter = 0;
				}
				else
				{
					// legal POT value so write it into the E-corder filter
					eCorderFilter = val;
				}
			}

			return true;
		}

		public static int iRCompensation_MaxDac()
		{
			return 0x0FA0;
		}

		/// <summary>
		/// The mode predicates below group the same enum two ways. IsStandby, IsDummy and IsReal
		/// group by cell connection. IsPot, IsGalv, IsZra and IsHighZ group by operating family.
		/// </summary>
		public static bool IsZra(PotentiostatMode mode)
		{
			return mode == PotentiostatMode.StandbyZra || mode == PotentiostatMode.ConnectDummyZra || mode == PotentiostatMode.ConnectRealZra;
		}

		public static bool IsHighZ(PotentiostatMode mode)
		{
			return mode == PotentiostatMode.StandbyHighZ || mode == PotentiostatMode.ConnectDummyHighZ || mode == PotentiostatMode.ConnectRealHighZ;
		}

		public static bool IsStandby(PotentiostatMode mode)
		{
			return mode == PotentiostatMode.StandbyG || mode == PotentiostatMode.StandbyP || mode == PotentiostatMode.StandbyZra || mode == PotentiostatMode.StandbyHighZ;
		}

		public static bool IsDummy(PotentiostatMode mode)
		{
			return mode == PotentiostatMode.ConnectDummyG || mode == PotentiostatMode.ConnectDummyP || mode == PotentiostatMode.ConnectDummyZra ||
			       mode == PotentiostatMode.ConnectDummyHighZ;
		}

		public static bool IsReal(PotentiostatMode mode)
		{
			return mode == PotentiostatMode.ConnectRealG || mode == PotentiostatMode.ConnectRealP || mode == PotentiostatMode.ConnectRealZra || mode == PotentiostatMode.ConnectRealHighZ;
		}

		public static bool IsGalv(PotentiostatMode mode)
		{
			return mode == PotentiostatMode.StandbyG || mode == PotentiostatMode.ConnectDummyG || mode == PotentiostatMode.ConnectRealG;
		}

		public static bool IsPot(PotentiostatMode mode)
		{
			return mode == PotentiostatMode.StandbyP || mode == PotentiostatMode.ConnectDummyP || mode == PotentiostatMode.ConnectRealP;
		}

		/// <summary>
		/// Each of the three cells maps each of the four WhichMode choices to one PotentiostatMode,
		/// giving twelve results. For example, CellReal with ModeZra gives ConnectRealZra.
		/// </summary>
		public static PotentiostatMode FindMode(WhichCell cell, WhichMode mode)
		{
			if (cell == WhichCell.CellDummy)
			{
				if (mode == WhichMode.ModePot)
					return PotentiostatMode.ConnectDummyP;
				if (mode == WhichMode.ModeGalv)
					return PotentiostatMode.ConnectDummyG;
				if (mode == WhichMode.ModeZra)
					return PotentiostatMode.ConnectDummyZra;
				if (mode == WhichMode.ModeHighZ)
					return PotentiostatMode.ConnectDummyHighZ;
			}
			else if (cell == WhichCell.CellStandby)
			{
				if (mode == WhichMode.ModePot)
					return PotentiostatMode.StandbyP;
				if (mode == WhichMode.ModeGalv)
					return PotentiostatMode.StandbyG;
				if (mode == WhichMode.ModeZra)
					return PotentiostatMode.StandbyZra;
				if (mode == WhichMode.ModeHighZ)
					return PotentiostatMode.StandbyHighZ;
			}
			else if (cell == WhichCell.CellReal)
			{
				if (mode == WhichMode.ModePot)
					return PotentiostatMode.ConnectRealP;
				if (mode == WhichMode.ModeGalv)
					return PotentiostatMode.ConnectRealG;
				if (mode == WhichMode.ModeZra)
					return PotentiostatMode.ConnectRealZra;
				if (mode == WhichMode.ModeHighZ)
					return PotentiostatMode.ConnectRealHighZ;
			}

			// Reached only for a cell or mode value outside the cases above. It asserts and
			// returns ModeNotSet.
			DebugAssertError.Assert0("Assert0()");
			return PotentiostatMode.ModeNotSet;
		}

		/// <summary>
		/// </summary>
		/// <param name="totalGain"></param>
		/// <param name="version"></param>
		/// <param name="feGainCode"></param>
		/// <param name="mlGainCode"></param>
		/// <returns></returns>
		public bool GetGains2(GainValue totalGain, PotentiostatVersion version, out byte feGainCode, out GainValue mlGainCode)
		{
			// Starts with feGainCode 0xff so that any path that does not pick a chip range tells
			// the caller to keep the current front-end gain.
			feGainCode = 0xff; // default don't change value, most cases DC level don't set this value
			var eGain = totalGain.IndexValue();
			var mode = (PotentiostatMode) GetParameters(QuickSetHardWareKey.Mode).GetENUM();

			// z-stat and FET galv
			if (!IsZra(mode) && !IsPot(mode))
			{
				// In galvanostat and high-Z modes the whole gain goes to the E-Corder and
				// feGainCode stays 0xff.
				mlGainCode = totalGain;
				return true;
			};

			if (version == PotentiostatVersion.kZStat)
			{
				// The E-Corder gain cycles through 5, 6 and 7 within each band of three indices.
				// For example, index 11 gives 5 + 9 % 3 = 5 with KGain10mA, and index 12 gives 6.
				// The bands step down one chip range for every three indices, from 6 to 29.
				// Indices 5 and below, and 30 and above, stay Undef.
				mlGainCode = new GainValue(5 + (eGain - 2)%3);
				var feCode = ChipStates.Undef;
				if (eGain <= 5)
					feCode = ChipStates.Undef;
				else if (eGain <= 8)
					feCode = ChipStates.KGain100mA;
				else if (eGain <= 11)
					feCode = ChipStates.KGain10mA;
				else if (eGain <= 14)
					feCode = ChipStates.KGain1mA;
				else if (eGain <= 17)
					feCode = ChipStates.KGain100uA;
				else if (eGain <= 20)
					feCode = ChipStates.KGain10uA;
				else if (eGain <= 23)
					feCode = ChipStates.KGain1uA;
				else if (eGain <= 26)
					feCode = ChipStates.kGainBits;
				else if (eGain <= 29)
					feCode = ChipStates.KGain100nA;
				else
					feCode = ChipStates.Undef;
				feGainCode = (byte) feCode;
			}
			else
			{
				DebugAssertError.Assert(version == PotentiostatVersion.kPotentiostat2
				         || version == PotentiostatVersion.kER466revA
				         || version == PotentiostatVersion.kER466revB
				         || version == PotentiostatVersion.kER467
				         || version == PotentiostatVersion.kHighSpeedPot2
						 || version == PotentiostatVersion.kEA163v2
				         || version == PotentiostatVersion.kEA165, "Assert()");
				// The same 5/6/7 E-Corder cycle as kZStat, but the bands start two indices later,
				// at 8, and begin with kGain1A. For example, index 11 gives E-Corder 5 and
				// KGain100mA, while kZStat gives KGain10mA for the same index.
				mlGainCode = new GainValue(5 + (eGain - 2)%3);
				var feCode = ChipStates.Undef;
				if (eGain <= 7)
					feCode = ChipStates.Undef;
				else if (eGain <= 10)
					feCode = ChipStates.kGain1A;
				else if (eGain <= 13)
					feCode = ChipStates.KGain100mA;
				else if (eGain <= 16)
					feCode = ChipStates.KGain10mA;
				else if (eGain <= 19)
					feCode = ChipStates.KGain1mA;
				else if (eGain <= 22)
					feCode = ChipStates.KGain100uA; // 3, 6, 9, ok
				else if (eGain <= 25)
					feCode = ChipStates.KGain10uA; // 4,7,10 OUT of range
				else if (eGain <= 28)
					feCode = ChipStates.KGain1uA; // OK
				else if (eGain <= 31)
					feCode = ChipStates.KGain100nA;
				else
					feCode = ChipStates.Undef;
				feGainCode = (byte) feCode;
			}

			return true;
		}

		public bool GetStimulatorGainsDelegate(GainValue gainValue, out GainValue ecorder, out byte frontEnd, GainWanted gWanted)
		{
			ChipStates feCode = ChipStates.Undef;
			ecorder = new GainValue(GainValueE.Bit0);

			var version = (PotentiostatVersion) GetParameters(QuickSetHardWareKey.PotVersion).GetByte();
			var mode = (PotentiostatMode) GetParameters(QuickSetHardWareKey.Mode).GetENUM();
			if (!IsGalv(mode))
			{
				// Outside galvanostat modes the requested gain is copied unchanged to the E-Corder
				// output, and the front-end gain is left alone.
				frontEnd = 0xff; // don't change the FEgain value
				ecorder = (GainValue) gainValue.Clone();
				return true;
			}

			// Looks up the stimulator output settings under channel -99. When they exist, their
			// StimulatorGain replaces the gainValue the caller passed in.
			var stim = ObjectFactoryBank.CreateInstance(GUID_ID.Guid_StimulatorOutPutSettings, -99) as OutPut_StimularSettings;

			if (stim != null)
			{
				var newValue = (GainValue) stim.GetParameters(QSStimulatorKey.StimulatorGain);
				gainValue = (GainValue) newValue.Clone();
			}

			// With AnyGain, frontEnd is the Undef code and ecorder keeps the Bit0 value set at the
			// start.
			if (gWanted == GainWanted.AnyGain) // just don't want Fegain, passing this after filling in gainvalue is used by reprogramming feGain
			{
				frontEnd = (byte) feCode;
				return true;
			}

			uint eGain = gainValue.IndexValue();
			if (version == PotentiostatVersion.kZStat)
			{
				// Only the first index of each band of three is accepted here, unlike the range
				// bands in GetGains2. Any other index asserts and falls back to KGain1uA.
				switch (eGain)
				{
					case 8:
						feCode = ChipStates.KGain100mA;
						break;
					case 11:
						feCode = ChipStates.KGain10mA;
						break;
					case 14:
						feCode = ChipStates.KGain1mA;
						break;
					case 17:
						feCode = ChipStates.KGain100uA;
						break;
					case 20:
						feCode = ChipStates.KGain10uA;
						break;
					case 23:
						feCode = ChipStates.KGain1uA;
						break;
					case 26:
						feCode = ChipStates.kGainBits;
						break;
					default:
						DebugAssertError.Assert0("Assert0()");
						feCode = ChipStates.KGain1uA;
						eGain = 26;
						break;
				}
			}
			else
			// Immortal  using POT front End chip, each way of using this application may have different requirements
			// how FEgain is set versus what is done in digitizer FPGA and in software front end. 
			// Also if pulsing this application must re-program FEgain many times.
			{
				DebugAssertError.Assert(version == PotentiostatVersion.kPotentiostat2 
					|| version == PotentiostatVersion.kER466revA 
					|| version == PotentiostatVersion.kER466revB 
					|| version == PotentiostatVersion.kER467 
					|| version == PotentiostatVersion.kHighSpeedPot2
					|| version == PotentiostatVersion.kEA163v2				
					|| version == PotentiostatVersion.kEA165, "Assert()");
				// This table is the kZStat table moved down one range, so index 8 selects kGain1A
				// instead of KGain100mA.
				switch (eGain) // eGain found ok is used for error reporting
				{
					case 8:
						feCode = ChipStates.kGain1A;
						break;
					case 11:
						feCode = ChipStates.KGain100mA;
						break;
					case 14:
						feCode = ChipStates.KGain10mA;
						break;
					case 17:
						feCode = ChipStates.KGain1mA;
						break;
					case 20:
						feCode = ChipStates.KGain100uA; // 3, 6, 9, ok
						break;
					case 23:
						feCode = ChipStates.KGain10uA; // 4,7,10 OUT of range
						break;
					case 26:
						feCode = ChipStates.KGain1uA; // OK
						break;
					default:
						DebugAssertError.Assert0("Assert0()");
						feCode = ChipStates.KGain1uA;
						eGain = 26;
						break;
				}
			}

			// On this galvanostat path ecorder is never reassigned after the start, so it stays at
			// Bit0.
			frontEnd = (byte) feCode;
			return true;
		}
	}
}
