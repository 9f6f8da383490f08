using HardWareSettings;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.QuickSetSettings;
using SolmeZa;

namespace cylaRia.Device.FrontEnds.C4D
{
	/// <summary>
	/// Channel settings of the C4D front end: excitation amplitude (percent), offset (DAC steps),
	/// frequency (Hz), head gain, filter option and bandwidth, besides the channel's gain and speed.
	/// The static constructor registers a prototype with the factory, which makes one per channel.
	/// </summary>
	public class C4DFrontEndSetting : HardWareChannelBaseSettings, LoadMyConstructor
	{
		protected C4DFrontEndSetting(int id)
			: base(id)
		{
			// The driver's own start values: 40 percent at 500 kHz.
			SettingsList.Add(new DataMType<float>(40f, QuickSetHardWareKey.C4D_Amplitude));
			SettingsList.Add(new DataMType<float>(0f, QuickSetHardWareKey.C4D_Offset));
			SettingsList.Add(new DataMType<float>(500000f, QuickSetHardWareKey.C4D_Freqency));
			SettingsList.Add(new DataMType<bool>(false, QuickSetHardWareKey.C4D_HG));
			SettingsList.Add(new DataMType<uint>(0, QuickSetHardWareKey.LowPassFilterOptions));
			SettingsList.Add(new DataMType<int>(0, QuickSetHardWareKey.C4DBandwidth));
		}

		public sealed override GUID_ID.MyGuid GUIDForClass()
		{
			return GUIDForClassWithChannel(GUID_ID.Guid_C4DFrontEndKeySettings);
		}

		public static void Load()
		{
		}

		static C4DFrontEndSetting()
		{
			InterfaceFactoryNS.Factory.Register(new C4DFrontEndSetting(GUID_ID.ObjectValueNotUsed));
			DebugAssertError.LogEvent(EventE.FactoryCatalogLoadSettings, IssueLevelE.Info, "C4DFrontEndSetting installed into Factory");
		}

		/// <summary>
		/// args[0] is the channel, which becomes the id of the new settings.
		/// </summary>
		public override IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args)
		{
			return new C4DFrontEndSetting(((HardwareClientChannelIndex) args[0]).Value);
		}
	}
}
