/*
 * Describes one device that was found: a single string holds either a serial port name or a USB
 * device path, depending on the hardware kind, and the port and address accessors assert that kind
 * before returning it.
 */
using System.IO.Ports;
using SolmeZa;

namespace InterfaceFactoryNS.HardWare
	{
	public class HardWareDevicePortInfo
		{
		public enum HardWareE
			{
			ComPortE,
			USBDeviceE,
			AnalysisModeE,
			QuitE
			};
		public string mDevicePathNameOrComPort;
		public string mRalviVoName;
		public string mManufacturer;
		public string mSerialNumber;
		/// <summary>
		/// Neither constructor sets this, so it starts false until the caller assigns it.
		/// </summary>
		public bool mAvailable;
		public HardWareE mHardWare;

		public static string eCorder410 = "e-corder 410";
		//
		public HardWareDevicePortInfo()
			{
			}
		//
		public HardWareDevicePortInfo(string dev, string name, string Manufacturer, string SerialNumber, HardWareE hardWare)
			{
			mDevicePathNameOrComPort = dev;
			mRalviVoName = name;
			mManufacturer = Manufacturer;
			mSerialNumber = SerialNumber;
			mHardWare = hardWare;
			}
		//
		public string Info()
			{
			string Space = " ";
			// Joins the fields with single spaces; a null field adds nothing, so the spaces
			// remain.
			return mRalviVoName + Space + mManufacturer + Space + mSerialNumber + Space + mDevicePathNameOrComPort;
			}
		//
		public string Name()
			{
			return mRalviVoName;
			}
		public string ComPort()
			{
			DebugAssertError.Assert(mHardWare == HardWareE.ComPortE);
			return mDevicePathNameOrComPort;
			}
		//
		public bool AreWeSerial()
			{
			return mHardWare == HardWareE.ComPortE;
			}
		//
		public bool AreWeConnectedToHardWare()
			{
			// Only the serial and USB kinds count as connected; analysis mode and quit do not.
			return (mHardWare == HardWareE.USBDeviceE) || (mHardWare == HardWareE.ComPortE);
			}
		//
		public string DeviceName()
			{
			return mDevicePathNameOrComPort;
			}
		//
		public string USBDeivceAddress()
			{
			DebugAssertError.Assert(mHardWare == HardWareE.USBDeviceE);
			return mDevicePathNameOrComPort;
			}
		//
		public string SerialNumber()
			{
			return mSerialNumber;
			}
		};
	};
