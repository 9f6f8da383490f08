/*
 * Configures a C4D front end according to its hardware version number and keeps shadow copies of
 * two I2C control ports, which Ad5932 also rewrites. InitDevice sets the port addresses and
 * default bytes, pulses the overload clear and starts the sweep chip where the version uses one.
 * When any setting is dirty, SendSetUpData pushes the helper's offset, frequency, amplitude and
 * gain. Daughter and octal boards receive one packed buffer, while MarkI and MarkII boards get
 * separate 12-bit DAC writes. The static predicates map version 1 to MarkI, 2, 3 and 5 to MarkII,
 * 4 and 6 to daughterboards, and 7 to the octal board.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using SolmeZa;
using cylaRia.Device.FrontEnds.I2C;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;

namespace cylaRia.Device.FrontEnds.C4D
{
	public class C4DDriver : FrontEndDriverBaseClass
	{
		public const string Name = "C4D";
		private const byte C4DdacFreq = 16;
		private const byte C4DdacLevel = 18;
		private const byte C4DdacOffsetCoarse = 20;
		private const byte C4DdacOffsetFine = 22;
		private const int KC4DOverloadBitMask = 0x20;
		private const byte BitC4DPgaX1 = 0;
		private const byte BitC4DPgaX10 = 1; // just to show what it is
		private const byte BitC4DPgaX100 = 2; // just to show what it is
		private const byte BitC4DPgaX1000 = 3; // just to show what it is
		private const byte BitC4DPgaMask = 3; // just to show what it is
		private const byte BitC4DHeadGainOff = 0;
		private const byte BitC4DHeadGainOn = 4;
		private const byte BitC4DHeadGainMask = 4; // just to show what it is
		private const byte KC4DClearBitMask = 0x08;
		private const int KIndividualDacMax = 4095; // 0xfff;
		private const byte C4D_Head_info = 0xC0;
		private const byte C4DDefaultCtrl0DataNormal = 0x2f;
		private const byte C4DDefaultCtrl1DataNormal = 0xff;
		private const byte C4DDefaultCtrl0DataDaughter = 0x0f;
		private const uint C4DDefaultDacFreq = 500000;
		private const ushort C4DDefaultDacLevel = 40; // Volts

		/// <summary>
		/// Shadow values of the two control ports. Every write rebuilds the whole byte from these,
		/// so they must track what was last sent.
		/// </summary>
		public DeviceAddressType MCtrl0Address;
		public DeviceAddressType MCtrl1Address;
		public byte MCtrl0Save;
		public byte MCtrl1Save;

		// ReSharper disable once MemberInitializerValueIgnored
		public C4DDriver(DeviceNumberType device, byte version) : base(device, version, Name, FrontEndType.C4D, HardwareClientChannelIndex.HWChannelNotConnected)
		{
			MC4DHelper = null;
			EA010 = false;
		}
		public bool EA010 { get; private set; } ///< Octal C4D present
		public C4DFrontEndHelper MC4DHelper { get; private set; }
		public void SetSettings(C4DFrontEndHelper helper)
		{
			MC4DHelper = helper;
		}


		/// <summary>
		/// Only octal versions probe. A reply byte of 0x40 sets EA010; any other byte or a failed
		/// read leaves it as it was.
		/// </summary>
		public void DeviceDetection(C4DFrontEnd device)
		{
			if(OctalC4D(MyVersion))
			{
				byte data;
				bool res = device.Get_I2C_Byte(DeviceAddressType.DualPicoAddress, out data);
				if(res) //Setup Reply if available
				{
					if(data == 0x40)
					{
						EA010 = true;
					}
				}
			}
		}
		/// <summary>
		/// The shadow bytes are set before ResetOverload and Ad5932 init because both write from
		/// them. Only MarkI and MarkII get a Ctrl1 default here and an Ad5932 initialised, while
		/// the octal branch probes the board instead.
		/// </summary>
		public void InitDevice(C4DFrontEnd device)
		{
			DebugAssertError.Assert(MarkI(MyVersion) || MarkIi(MyVersion) || DaughterBoard(MyVersion) || OctalC4D(MyVersion));
			MCtrl0Address = DeviceAddressType.KMinDeviceAddress;
			MCtrl1Address = DeviceAddressType.Pot2ControlAddr;
			if(DaughterBoard(MyVersion))
			{
				MCtrl0Save = C4DDefaultCtrl0DataDaughter;
			}
			else if(OctalC4D(MyVersion))
			{
				MCtrl0Save = C4DDefaultCtrl0DataNormal;
				DeviceDetection(device);
			}
			else
			{
				MCtrl0Save = C4DDefaultCtrl0DataNormal;
				MCtrl1Save = C4DDefaultCtrl1DataNormal;
			}
			ResetOverload(device);
			if(!DaughterBoard(MyVersion))
			{
				if(!OctalC4D(MyVersion))
				{
					Ad5932 freq = new Ad5932(device);
					freq.InitAd5932();
				}
			}
		}
		/// <summary>
		/// On MarkII only, this drives bit 3 of Ctrl1 low and then high, leaving it set in the
		/// shadow byte.
		/// </summary>
		private void ResetOverload(C4DFrontEnd device)
		{
			if(MarkIi(MyVersion))
			{
				byte clearBitMask = KC4DClearBitMask;
				// send 100
				MCtrl1Save &= (byte) (~clearBitMask);
				device.Send_I2C_Byte(MCtrl1Address, MCtrl1Save);

				// send 101
				MCtrl1Save |= clearBitMask;
				device.Send_I2C_Byte(MCtrl1Address, MCtrl1Save);
			}
		}
		/// <summary>
		/// Returns the dirty state of the first setting that matches key and clears that flag. With
		/// no match it reports dirty.
		/// </summary>
		private bool DirtyTest(List<IDataMType> settingsList, QuickSetHardWareKey key)
		{
			foreach(IDataMType keyMatch in settingsList)
			{
				if(keyMatch.DataKeyMatch((short) key))
				{
					bool dirty = keyMatch.DirtySettings();
					keyMatch.ClearDirtyFlag();
					return dirty;
				}
			}
			return true;
		}
		/// <summary>
		/// A buffer is returned only for daughter or octal versions when realMode is false. Every
		/// other path returns null, including the early exits for a missing helper, sampling off or
		/// nothing dirty.
		/// </summary>
		public byte[] SendSetUpData(bool sampling, C4DFrontEnd device, List<IDataMType> mSettingsList, int filterChoice, C4DGain fEGain, bool realMode)
		{
			if(MC4DHelper == null)
			{
				DebugAssertError.Assert0EventMessage(EventE.Exception, IssueLevelE.Fatal, "C4D, Settings object has not been creasted !!!");
				return null;
			}
			const int kC4DRetry = 5;
			if(!sampling)
			{
				return null;
			}
			int retrys = kC4DRetry;
			bool allClean = true;
			foreach(IDataMType keyMatch in mSettingsList)
			{
				if(keyMatch.DirtySettings())
				{
					allClean = false;
					break;
				}
			}
			if(allClean)
			{
				return null;
			}
			if(realMode)
			{
				device.Deselect();
				device.SelectDevice();
			}
			/* Wait after select C4D before INIT */
			Thread.Sleep(10);
			// The pre-decrement allows at most four attempts. Any failed I2C write starts the next
			// attempt from the control-port writes, and running out of attempts returns without
			// error.
			while(--retrys != 0)
			{
				if(!DaughterBoard(MyVersion) && !OctalC4D(MyVersion))
				{
					FixFlags(fEGain);
				}
				if(realMode && !device.Send_I2C_Byte(MCtrl0Address, MCtrl0Save))
				{
					continue;
				}
				if(realMode && !DaughterBoard(MyVersion) && !OctalC4D(MyVersion) && !device.Send_I2C_Byte(MCtrl1Address, MCtrl1Save))
				{
					continue;
				}
				bool flip = false;

				if(DaughterBoard(MyVersion) || OctalC4D(MyVersion))
				{
					// Byte 0 holds the gain with bit 2 for the headstage. Bytes 1-4 hold the
					// offset and bytes 5-8 the frequency, both big-endian, and byte 9 the
					// amplitude. Byte 10 holds the filter choice on versions with a selectable
					// filter. An offset of 1000 gives 00 00 03 E8.
					byte[] buf = new byte[SelectableFilter(MyVersion) ? 11 : 10];
					byte buf0 = flip ? (byte) 8 : (byte) 0;
					buf[0] = (byte) (buf0 | (byte) fEGain | (MC4DHelper.HeadstageState2Disk ? 4 : 0)); // flag for Daughter board
					int temp = (int) MC4DHelper.OffSetValue2Disk;
					buf[1] = (byte) ((temp >> 24) & 0xff);
					buf[2] = (byte) ((temp >> 16) & 0xff);
					buf[3] = (byte) ((temp >> 8) & 0xff);
					buf[4] = (byte) ((temp) & 0xff);
					int itempHz = (int) MC4DHelper.ExcitationFrequencyValue2Disk; // 0 - 4096 
					buf[5] = (byte) ((itempHz >> 24) & 0xff);
					buf[6] = (byte) ((itempHz >> 16) & 0xff);
					buf[7] = (byte) ((itempHz >> 8) & 0xff);
					buf[8] = (byte) ((itempHz) & 0xff);
					buf[9] = (byte) (MC4DHelper.AmplitudePercent2Disk);
					if(SelectableFilter(MyVersion))
					{
						buf[10] = (byte) ((SelectableFilter(MyVersion) ? filterChoice : 2));
					}
					if(!realMode)
					{
						return buf;
					}
					if(!device.Send_I2C_Bytes(DeviceAddressType.DualPicoAddress, buf, SelectableFilter(MyVersion) ? 11 : 10))
					{
						continue;
					}
					// After the send the code waits 200 ms. Dirty flags are cleared only after a
					// successful buffer send, so exhausting every attempt leaves them set.
					Thread.Sleep(200);
					// reset all flags
					foreach(IDataMType keyMatch in mSettingsList)
					{
						keyMatch.ClearDirtyFlag();
					}
					break;
				}
				int freqValue;
				freqValue = (int) MC4DHelper.ExcitationFrequencyValue2Disk; // 0 - 4096
				double value = MC4DHelper.AmplitudePercent2Disk;
				// Marki and MarkII, this is daughterless
				if(MarkIi(MyVersion))
				{
					Ad5932 doDacFreq = new Ad5932(device);
					doDacFreq.SetFStart(freqValue);
					doDacFreq.StartScan();
				}
				else if(MarkI(MyVersion))
				{
					byte[] data = new byte[3];
					// NOTE: the actual hardware for MarkI used KHz so I have made it redundant the conversion to kHz
					// and back - this required specific conversion functions -  but we could change this when have time.
					int dacValue = Ad5932.kHzToFreqDAC_v1(freqValue / 1000);
					data[0] = C4DdacFreq;
					data[1] = (byte) ((dacValue & 0xff0) >> 4);
					data[2] = (byte) ((dacValue & 0xf) << 4);
					if(!device.Send_I2C_Bytes(DeviceAddressType.QuadDacAddr, data, data.Length))
					{
						continue;
					}
				}
				// Each DAC write is a register byte followed by the 12-bit code left-justified in
				// 16 bits: 1638 (0x666) goes out as 0x66, 0x60.
				int dacValueV = Ad5932.VToLevelDAC_v1and2(value);
				byte[] data2 = new byte[3];
				data2[0] = C4DdacLevel;
				data2[1] = (byte) ((dacValueV & 0xff0) >> 4);
				data2[2] = (byte) ((dacValueV & 0xf) << 4);
				if(!device.Send_I2C_Bytes(DeviceAddressType.QuadDacAddr, data2, data2.Length))
				{
					continue;
				}

				// The offset splits into a truncated coarse count and a truncated remainder. On
				// MarkII an offset of 500 gives coarse 19 and fine 12 (500 - 19*25.64 = 12.8).
				int coarseValueRbs = (int) (MC4DHelper.OffSetValue2Disk / FineStepsPerCoarse(MyVersion));
				int fineValue = (int) (MC4DHelper.OffSetValue2Disk - FineStepsPerCoarse(MyVersion) * coarseValueRbs);
				DebugAssertError.Assert(fineValue >= 0);
				DebugAssertError.Assert(fineValue <= KIndividualDacMax);
				DebugAssertError.Assert(coarseValueRbs >= 0);
				DebugAssertError.Assert(coarseValueRbs <= KIndividualDacMax);
				byte[] data3 = new byte[3];
				data3[0] = C4DdacOffsetCoarse;
				data3[1] = (byte) ((coarseValueRbs & 0xff0) >> 4);
				data3[2] = (byte) ((coarseValueRbs & 0xf) << 4);
				if(!device.Send_I2C_Bytes(DeviceAddressType.QuadDacAddr, data3, data3.Length))
				{
					continue;
				}
				data3[0] = C4DdacOffsetFine;
				data3[1] = (byte) ((fineValue & 0xff0) >> 4);
				data3[2] = (byte) ((fineValue & 0xf) << 4);
				if(!device.Send_I2C_Bytes(DeviceAddressType.QuadDacAddr, data3, data3.Length))
				{
					continue;
				}
				break;
			}
			return null; // pointless, but stops compiler complaining
		}

		public static bool OctalC4D(int version)
		{
			return (version == 7);
		}
		public static bool DaughterMarkIi(int version)
		{
			return (version == 6);
		}

		public static bool SelectableFilter(int version)
		{
			return DaughterMarkIi(version) || OctalC4D(version);
		}

		/* See Mode 1's in the table for next three functions */
		public static bool DaughterBoard(int version)
		{
			return ((version == 4) || DaughterMarkIi(version));
		}
		public static bool MarkIi(int version)
		{
			return (version == 2) ||
			       (version == 3) || (version == 5);
		}
		public static bool MarkI(int version)
		{
			return version == 1;
		}

		/// <summary>
		/// Octal is checked first. A number that no predicate accepts, such as 0 or 8, asserts and
		/// then returns an empty string.
		/// </summary>
		public static string VersionString(int version)
		{
			if(OctalC4D(version))
			{
				return "OctalC4D";
			}
			if(DaughterBoard(version))
			{
				return "Daughterboard";
			}
			if(MarkIi(version))
			{
				return "MarkII";
			}
			if(MarkI(version))
			{
				return "MarkI";
			}
			DebugAssertError.Assert0("Unknown version");
			return "";
		}
		private static double FineStepsPerCoarse(int version)
		{
			if(OctalC4D(version))
			{
				return 100;
			}
			if(DaughterMarkIi(version))
			{
				return 100;
			}
			return 25.64102564102564;// 100 / 3.9
		}
		/// <summary>
		/// Octal gives 65535 and version 6 gives 409500. The rest scale 4095 by the fine steps per
		/// coarse step, which gives 105000 for the 100/3.9 factor.
		/// </summary>
		public static ulong NumberOfOffsetSteps(int version)
		{
			if(OctalC4D(version))
			{
				return ushort.MaxValue;
			}
			if(DaughterMarkIi(version))
			{
				return 409500; // not a VDAC,  special case
			}
			return Convert.ToUInt64(FineStepsPerCoarse(version) * 4095.0); // just for the compiler, not a VDAC
		}
		/// <summary>
		/// Rebuilds the gain bits 0-1 and the headstage bit 2 of the Ctrl1 shadow. An unknown gain
		/// reaches the assert with bits 0-1 already cleared.
		/// </summary>
		private void FixFlags(C4DGain fEGain)
		{
			// fix the front end flag
			byte clearBitMask = BitC4DPgaMask;
			// reset these
			MCtrl1Save &= (byte) (~clearBitMask);
			switch(fEGain)
			{
				case C4DGain.BitC4DPgaX1:
					MCtrl1Save |= BitC4DPgaX1;
					break;
				case C4DGain.BitC4DPgaX10:
					MCtrl1Save |= BitC4DPgaX10;
					break;
				case C4DGain.BitC4DPgaX100:
					MCtrl1Save |= BitC4DPgaX100;
					break;
				case C4DGain.BitC4DPgaX1000:
					MCtrl1Save |= BitC4DPgaX1000;
					break;
				default:
					DebugAssertError.Assert0("ValueError");
					break;
			}
			clearBitMask = BitC4DHeadGainMask;
			// reset these
			MCtrl1Save &= (byte) (~clearBitMask);

			if(MC4DHelper.HeadstageState2Disk)
			{
				MCtrl1Save |= BitC4DHeadGainOn;
			}
		}
	}
}
