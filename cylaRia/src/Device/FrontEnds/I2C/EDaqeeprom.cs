/*
 * Parses and edits an EEPROM image laid out as a 16-bit format version, a 16-bit used length and a
 * 16-bit checksum, all big-endian. Blocks follow from byte 6, each a type byte, a length byte and
 * then the data. Set copies and validates the image, and the getters find blocks by walking that
 * chain. The private edit methods rewrite the length and checksum after each change so the header
 * stays consistent with the data.
 */
using System;
using SolmeZa;

namespace cylaRia.Device.FrontEnds.I2C
{
	internal class EDaqeeprom
	{
		private byte[] _mEeprom;
		private int _mActualLength;
		private int _mFormatVersion;
		private enum BlockType
		{
			KManuName = 1,
			KDeviceName = 2,
			KDeviceVersion = 3,
			KDeviceSerial = 4
		}
		/// <summary>
		/// Hops from block to block by each length byte until fewer than two used bytes remain,
		/// returning the first block of that type or -1.
		/// </summary>
		private int FindBlock(BlockType type)
		{
			int i = 6;
			while(i + 1 < _mActualLength)
			{
				if(_mEeprom[i] == (byte) type)
				{
					return i;
				}
				i += _mEeprom[i + 1] + 2;
			}
			return -1;
		}
		private void UpdateLengthBytes()
		{
			int length = GetLength(false);
			_mEeprom[2] = (byte) ((length & 0xff00) >> 8);
			_mEeprom[3] = (byte) (length & 0xff);
		}

		public EDaqeeprom(byte[] data = null, int lengthMax = 0)
		{
			_mEeprom = null;
			_mActualLength = 0;
			_mFormatVersion = -1;
			Set(data, lengthMax);
		}

		/// <summary>
		/// Any format other than 1, or a stored length under 4, keeps only the two version bytes.
		/// The length is then capped by lengthMax and data.Length. The buffer is sized to the even
		/// length but at least 6, so the header bytes can always be read.
		/// </summary>
		public void Set(byte[] data, int lengthMax)
		{
			_mEeprom = null;
			_mActualLength = 0;
			if(data == null || lengthMax == 0)
			{
				return;
			}

			_mFormatVersion = data[0] * 256 + data[1];
			int tempActualLength = data[2] * 256 + data[3];
			if(_mFormatVersion == 255 || _mFormatVersion > 1 || _mFormatVersion < 1 || tempActualLength < 4)
			{
				_mActualLength = 2;
			}
			else
			{
				_mActualLength = tempActualLength;
			}

			if(_mActualLength > lengthMax)
			{
				_mActualLength = lengthMax;
			}
			if(data.Length < _mActualLength)
			{
				_mActualLength = data.Length;
			}
			int length = GetLength(true);
			_mEeprom = new byte[Math.Max(length, 6)];
			// Bytes past the used length, including any pad byte, stay zero.
			Array.Copy(data, _mEeprom, _mActualLength);
			CheckTheChecksum();
		}
		public ushort DesiredChecksum()
		{
			return (ushort) (_mEeprom[4] * 256 + _mEeprom[5]);
		}
		public ushort ActualChecksum()
		{
			// An odd length such as 7 is checksummed over 8 bytes, the eighth being the zero pad.
			return CalcChecksumFor(_mEeprom, Evenize(_mActualLength));
		}
		/// <summary>
		/// Starts from a fixed seed and XORs in each big-endian word except the one at offset 4,
		/// which is the stored checksum. After each word the sum shifts left and bit 17 feeds back
		/// into bit 0; only the low 16 bits are returned. length must be even.
		/// </summary>
		public static ushort CalcChecksumFor(byte[] data, int length)
		{
			DebugAssertError.Assert(length % 2 == 0);
			uint csum = 0x5ae5; // kCheckSumInit
			for(int i = 0; i < length; i += 2)
			{
				if(i != 4) // kChecksumOffset
				{
					csum ^= (uint) (data[i] * 256 + data[i + 1]);
				}
				csum <<= 1;
				if((csum & 0x20000) > 0)
				{
					csum |= 1;
				}
			}
			return (ushort) csum;
		}
		public bool GetDeviceName(ref string res)
		{
			int position = FindBlock(BlockType.KDeviceName);
			if(position == -1)
			{
				return false;
			}
			res = ReadString(position + 2, _mEeprom[position + 1]);
			return true;
		}

		public bool GetDeviceVersion(out byte ver)
		{
			ver = 0;
			int position = FindBlock(BlockType.KDeviceVersion);
			if(position == -1)
			{
				return false;
			}
			DebugAssertError.Assert(_mEeprom[position + 1] == 1);
			ver = _mEeprom[position + 2];
			return true;
		}
		private string ReadString(int start, int len)
		{
			char[] arr = new char[len];
			for(int i = 0; i < len; i++)
			{
				arr[i] = (char) _mEeprom[start + i];
			}
			return new string(arr);
		}
		public bool GetManufacturer(ref string res)
		{
			int position = FindBlock(BlockType.KManuName);
			if(position == -1)
			{
				return false;
			}
			res = ReadString(position + 2, _mEeprom[position + 1]);
			return true;
		}
		public bool HasSerial()
		{
			return !(FindBlock(BlockType.KDeviceSerial) == -1);
		}
		public bool GetSerialNum(out string ser)
		{
			int position = FindBlock(BlockType.KDeviceSerial);
			ser = "";
			if(position == -1)
			{
				return false;
			}
			ser = ReadString(position + 2, _mEeprom[position + 1]);
			return true;
		}

		/// <summary>
		/// True when every used byte is 255, and also when the used length is 0.
		/// </summary>
		public bool IsBlank()
		{
			for(int i = 0; i < _mActualLength; i++)
			{
				if(_mEeprom[i] != 255)
				{
					return false;
				}
			}
			return true;
		}
		private void FixChecksum()
		{
			ushort csum = CalcChecksumFor(_mEeprom, GetLength(true));
			_mEeprom[4] = (byte) ((csum & 0xff00) >> 8);
			_mEeprom[5] = (byte) (csum & 0xff);
		}
		public bool CheckTheChecksum()
		{
			ushort act = ActualChecksum();
			ushort des = DesiredChecksum();
			if(act != des)
			{
				DebugLogging.DebugWriteLine(IssueLevelE.Error, "Checksum mismatch: Expected " + des + ", got " + act);
				DebugAssertError.Assert(act == des);
			}
			return act == des;
		}
		// ReSharper disable UnusedMember.Local
		private byte[] GetData()
		{
			return _mEeprom;
		}
		// ReSharper restore UnusedMember.Local
		private static int Evenize(int n)
		{
			if(n % 2 == 1)
			{
				return n + 1;
			}
			return n;
		}
		private int GetLength(bool even)
		{
			if(!even)
			{
				return _mActualLength;
			}
			return Evenize(_mActualLength);
		}
		private void RemoveBlock(int type)
		{
			// Each pass removes the first remaining block of the type, so every copy goes; the
			// checksum is recomputed once at the end.
			int position = 0;
			while((position = FindBlock((BlockType) type)) != -1)
			{
				int blen = _mEeprom[position + 1];
				Array.Copy(_mEeprom, position + blen + 2, _mEeprom, position, _mActualLength - (position + blen + 2));
				_mActualLength -= blen + 2;
				UpdateLengthBytes();
			}
			FixChecksum();
		}
		/// <summary>
		/// Appends after the used bytes in a new even-sized array. dataLen is a byte, so a block
		/// holds at most 255 data bytes; the length and checksum are refreshed last.
		/// </summary>
		private void AddBlock(int type, byte[] data, byte dataLen)
		{
			int newlength = _mActualLength + dataLen + 2;
			int evenLen = Evenize(newlength);
			byte[] newdata = new byte[evenLen];
			Array.Copy(_mEeprom, newdata, _mActualLength);
			newdata[_mActualLength] = (byte) type;
			newdata[_mActualLength + 1] = dataLen;
			Array.Copy(data, 0, newdata, _mActualLength + 2, dataLen);
			_mActualLength += dataLen + 2;
			_mEeprom = newdata;
			UpdateLengthBytes();
			FixChecksum();
		}
	}
}
