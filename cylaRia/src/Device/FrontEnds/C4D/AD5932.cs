/*
 * Drives a serial frequency-sweep chip by bit-banging four lines that share one control byte,
 * written over I2C through the owning front end. Each line change rewrites the whole byte from the
 * MCtrl1Save shadow kept in C4DDriver, so that shadow must already hold the port's intended state.
 * The register setters pack a 4-bit command and a 12-bit value into a 16-bit word and clock it out
 * MSB first, framed by FSync. StartScan pulses the Ctrl line once the registers are loaded. Two
 * static helpers turn kHz and volts into clamped 12-bit DAC codes for callers that write a
 * separate DAC.
 */
using System;
using SolmeZa;

namespace cylaRia.Device.FrontEnds.C4D
{
	public class Ad5932
	{
		private const int KLevelSteps = 4095;
		private const int KIndividualDacMax = 4095;
		private const double KVMax = 100.0;

		/// <summary>
		/// Takes the root (-b + sqrt(b*b - 4ac)) / 2a of a*s^2 + b*s + (104.43... - kHz) = 0,
		/// truncates it and clamps it to 0..4095. When kHz equals the constant term, c is 0 and
		/// steps is 0.
		/// </summary>
		public static int kHzToFreqDAC_v1(double kHz)
		{
			double a = -1.0871E-5;
			double b = 0.2597192198;
			double c = 104.4310481819 - kHz;
			int steps = (int) ((-b + Math.Sqrt(b * b - 4 * a * c)) / (2 * a));
			if(steps > KLevelSteps)
			{
				steps = KLevelSteps;
			}
			if(steps < 0)
			{
				steps = 0;
			}
			return steps;
		}
		/// <summary>
		/// Scales 0..100 V linearly onto 0..4095, truncating and clamping: 40 V gives 40*4095/100 =
		/// 1638.
		/// </summary>
		public static int VToLevelDAC_v1and2(double v)
		{
			int level = (int) (v * KLevelSteps / KVMax);
			if(level > KLevelSteps)
			{
				level = KLevelSteps;
			}
			if(level < 0)
			{
				level = 0;
			}
			return level;
		}
		/// <summary>
		/// This is a read-modify-write on the shadow byte, so the other lines on the port keep
		/// their level; the shadow must match what the hardware holds. An unknown port returns
		/// without any write.
		/// </summary>
		private void output_bit(OutPutBit port, bool value)
		{
			byte data = _mC4DFrontEnd.C4DDriver.MCtrl1Save;
			byte dataMask = 0;
			switch(port)
			{
				case OutPutBit.Ad5932Ctrl:
					dataMask = 0x80;
					break;
				case OutPutBit.Ad5932Sclk:
					dataMask = 0x20;
					break;
				case OutPutBit.Ad5932Sdata:
					dataMask = 0x40;
					break;
				case OutPutBit.Ad5932Fsync:
					dataMask = 0x10;
					break;
				default:
					return;
			}
			// mask away the current value
			byte clearBitMask = (byte) (~dataMask);
			data &= clearBitMask;

			if(value)
			{
				data |= dataMask;
			}
			_mC4DFrontEnd.C4DDriver.MCtrl1Save = data;
			// write the value to the HW
			_mC4DFrontEnd.Send_I2C_Byte(_mC4DFrontEnd.C4DDriver.MCtrl1Address, data);
		}
		public Ad5932(C4DFrontEnd driver)
		{
			_mC4DFrontEnd = driver;
		}
		private void Ctrl(bool d)
		{
			output_bit(OutPutBit.Ad5932Ctrl, d);
		}
		private void FSync(bool d)
		{
			output_bit(OutPutBit.Ad5932Fsync, d);
		}
		private void SData(bool d)
		{
			output_bit(OutPutBit.Ad5932Sdata, d);
		}
		private void SClk(bool d)
		{
			output_bit(OutPutBit.Ad5932Sclk, d);
		}
		private readonly C4DFrontEnd _mC4DFrontEnd;
		/// <summary>
		/// Each bit is set while the clock is low and the clock is then raised. Every bit costs
		/// three I2C writes, so one word, with its two FSync writes, costs 50.
		/// </summary>
		private void ClkOut16(uint b)
		{
			int i = 16;
			FSync(false);
			while(i-- != 0)
			{
				bool d = (b & 0x8000) > 0;
				SData(d);
				SClk(false);
				b <<= 1;
				SClk(true);
			}
			FSync(true);
		}
		/// <summary>
		/// cmd fills bits 12-15 and data is not masked, so data above 0xfff would spill into the
		/// command bits.
		/// </summary>
		public void Send(int cmd, int data)
		{
			int x = (cmd << 12) | data;
			ClkOut16((uint) x);
		}
		/// <summary>
		/// Scales Hz to a 24-bit count for a 20 MHz clock, truncating: 100000 Hz gives
		/// 16777215*100000/20000000 = 83886.
		/// </summary>
		public int ConvertHzToCount(int hz)
		{
			const int KAD5932ClockSpeed = 20000000;
			const int KAd5932PowerTwoTo24 = 16777215; // 2^24 - 1
			return (int) ((double) KAd5932PowerTwoTo24 * hz / KAD5932ClockSpeed);
		}
		public void SetFStart(int hz)
		{
			hz = ConvertHzToCount(hz);
			// Bits 0-11 go to the low register and bits 12-23 to the high one.
			int reg_val = hz & 0xfff;
			// With 83886, the low part is 1966 (sent with command 12) and the high part is 20
			// (sent with command 13).
			int reg_val_2 = (hz >> 12) & 0xfff;
			Send(12, reg_val);
			Send(13, reg_val_2);
		}
		public void SetDeltaF(int deltaHz)
		{
			bool sign = false;
			// The sign is taken after conversion and only the magnitude is split; bit 10 of the
			// high word carries the sign.
			deltaHz = ConvertHzToCount(deltaHz);
			if(deltaHz < 0)
			{
				sign = true;
				deltaHz = -deltaHz;
			}
			int reg_Val = deltaHz & 0x7ff;
			int reg_Val2 = (deltaHz >> 12) & 0x3ff;
			if(sign)
			{
				reg_Val2 |= 1 << 10;
			}
			Send(2, reg_Val);
			Send(3, reg_Val2);
		}
		private void SetNincr(int incs)
		{
			// Only 11 bits are kept, then anything below 2 becomes 2, so 0, 1 and 2048 all send 2.
			incs &= 0x7ff;
			if(incs < 2)
			{
				incs = 2;
			}
			Send(1, incs);
		}
		private void SetTint(int count, int tbMult, bool waveformCycles)
		{
			int reg_val;
			count &= 0x3ff;
			if(waveformCycles)
			{
				reg_val = 4;
			}
			else
			{
				reg_val = 6;
			}
			// Bit 1 of tbMult goes into bit 0 of the command and bit 0 into data bit 10.
			// InitAd5932 passes 64 and 3, giving Send(5, 1088).
			if((tbMult & 0x2) > 0)
			{
				reg_val |= 1;
			}
			if((tbMult & 0x1) > 0)
			{
				count |= 1 << 10;
			}
			Send(reg_val, count);
		}
		private void SetCtrlReg(bool dacEnable, bool sineTri, bool msbOutEn, bool intExtIncr, bool syncSel, bool syncOutEn)
		{
			int ret = 0;
			if(syncOutEn)
			{
				ret |= 0x4;
			}
			if(syncSel)
			{
				ret |= 0x8;
			}
			if(intExtIncr)
			{
				ret |= 0x20;
			}
			if(msbOutEn)
			{
				ret |= 0x100;
			}
			if(sineTri)
			{
				ret |= 0x200;
			}
			if(dacEnable)
			{
				ret |= 0x400;
			}
			Send(0, ret);
		}

		public void StartScan()
		{
			//	Byte SQR and CTRL to 1 and after 0 starts scan(ok ) we think it can shorten time when prepare to scan 
			//       delay before begin scan  (discarded time?)
			Ctrl(true);
			Ctrl(false);
		}
		public void InitAd5932()
		{
			const int KAd5932TimebaseShift = 3;
			const int KAd5932TimebaseRepeats = 1 << KAd5932TimebaseShift;

			// The clock and frame lines idle high first. The output is held disabled while the
			// frequency, increment and interval registers load, and only then is it enabled and
			// started.
			SClk(true);
			FSync(true);
			SetCtrlReg(false, false, false, false, false, false);
			SetFStart(100000);
			SetDeltaF(0);
			SetNincr(2);
			SetTint(64, KAd5932TimebaseShift, true);
			SetCtrlReg(true, true, false, false, false, false);
			StartScan();
		}
	}
}
