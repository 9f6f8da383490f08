using HardWareSettings;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using SolmeZa;

namespace cylaRia.Device.FrontEnds.C4D
{
	/// <summary>
	/// Settings manager of the C4D channels: each call goes to the C4DFrontEndSetting of the channel.
	/// The first C4D front end registers it as the channel settings of the C4D type.
	/// </summary>
	public class C4DSettings : ChannelSettings
	{
		private static C4DSettings _mInstance;

		private C4DSettings()
			: base(FrontEndType.C4D)
		{
		}

		public static void Register()
		{
			if (_mInstance == null)
			{
				_mInstance = new C4DSettings();
			}
		}

		private C4DFrontEndSetting Setting(HardwareClientChannelIndex channel)
		{
			return GetSettings(channel) as C4DFrontEndSetting;
		}

		public void SetGainValue(HardwareClientChannelIndex channel, GainValue gain)
		{
			Setting(channel).SetGain(gain, GainSelector.UIGain);
		}

		public GainValue GetGainValue(HardwareClientChannelIndex channel)
		{
			return Setting(channel).GetUIGain();
		}

		public void C4D_SetExcitationFrequencyValue(HardwareClientChannelIndex channel, float frequency)
		{
			Setting(channel).SetParameters(QuickSetHardWareKey.C4D_Freqency, frequency);
		}

		/// <summary>
		/// The recorder's low-pass filter of the channel, which GetFilterFreq reads.
		/// </summary>
		public void C4D_SetFilterFreqencyIndex(HardwareClientChannelIndex channel, uint filter)
		{
			Setting(channel).SetParameters(QuickSetHardWareKey.LowPassFilter, filter);
		}

		public void C4D_SetOffSetRawValue(HardwareClientChannelIndex channel, ulong offset)
		{
			Setting(channel).SetParameters(QuickSetHardWareKey.C4D_Offset, (float) offset);
		}

		public void SetSpeed(HardwareClientChannelIndex channel, ECorderSpeed speed)
		{
			Setting(channel).Speed = speed;
		}

		public ECorderSpeed GetSpeed(HardwareClientChannelIndex channel)
		{
			return Setting(channel).Speed;
		}
	}
}
