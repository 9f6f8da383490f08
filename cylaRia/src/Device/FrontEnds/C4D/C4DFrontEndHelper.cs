using InterfaceFactoryNS.QuickSetSettings;

namespace cylaRia.Device.FrontEnds.C4D
{
	/// <summary>
	/// The C4D settings of one channel in the form the driver sends them: offset in DAC steps,
	/// excitation frequency in Hz, amplitude in percent and the head gain, read from the channel
	/// settings on every use, and the board version.
	/// </summary>
	public class C4DFrontEndHelper
	{
		private readonly C4DFrontEndSetting _mSettings;
		private readonly C4DDriver _mDriver;

		public C4DFrontEndHelper(C4DFrontEndSetting settings, C4DDriver driver)
		{
			_mSettings = settings;
			_mDriver = driver;
		}

		public int Version()
		{
			return _mDriver.MyVersion;
		}

		public double OffSetValue2Disk
		{
			get { return _mSettings.GetParameters(QuickSetHardWareKey.C4D_Offset).GetFloat32(); }
		}

		public double ExcitationFrequencyValue2Disk
		{
			get { return _mSettings.GetParameters(QuickSetHardWareKey.C4D_Freqency).GetFloat32(); }
		}

		public double AmplitudePercent2Disk
		{
			get { return _mSettings.GetParameters(QuickSetHardWareKey.C4D_Amplitude).GetFloat32(); }
		}

		public bool HeadstageState2Disk
		{
			get { return _mSettings.GetParameters(QuickSetHardWareKey.C4D_HG).GetBool(); }
		}
	}
}
