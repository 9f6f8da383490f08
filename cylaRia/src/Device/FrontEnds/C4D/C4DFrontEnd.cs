using cylaRia.Device.eCorder;
using cylaRia.Factory;
using cylaRia.HardWare;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;

namespace cylaRia.Device.FrontEnds.C4D
{
	/// <summary>
	/// Channel of a conductivity front end. It owns the C4D driver and the channel's C4D settings;
	/// a front-end update sends the changed settings through the driver, and zeroing searches the
	/// offset that brings the signal to zero.
	/// </summary>
	public class C4DFrontEnd : FrontEndChannelBase
	{
		private readonly bool _mSimulated;
		private readonly C4DFrontEndSetting _mSettings;

		public C4DDriver C4DDriver { get; private set; }

		/// <summary>
		/// False when the driver is not a C4D driver; the channel then gets no front end.
		/// </summary>
		public bool CreatedC4DFrontEnd { get { return C4DDriver != null; } }

		/// <summary>
		/// A simulated front end builds the settings packets but sends nothing to the bus.
		/// </summary>
		public C4DFrontEnd(FrontEndDriverBaseClass driver, ECorderEngineServices engine,
			HardwareClientChannelIndex hardWareChannel, bool simulated, ECoderDetails details)
			: base(engine, driver, FrontEndType.C4D, hardWareChannel, driver.MyVersion)
		{
			_mSimulated = simulated;
			C4DDriver = driver as C4DDriver;
			if (C4DDriver == null)
			{
				return;
			}
			FrontEndCapabilities = new ECorderDriverCapabilities_EA010(hardWareChannel) { Version = MyVersion };
			_mSettings = HardwareChannelManager.SetTypeForChan(hardWareChannel, FrontEndType.C4D, MyVersion) as C4DFrontEndSetting;
			C4DSettings.Register();
			C4DDriver.FrontEndController = this;
			C4DDriver.SetSettings(new C4DFrontEndHelper(_mSettings, C4DDriver));
			DeviceInitialization();
		}

		public override bool PrepareToSample()
		{
			return true;
		}

		public override void DeviceInitialization()
		{
			C4DDriver.InitDevice(this);
		}

		/// <summary>
		/// Sends the settings that changed since the last update; the driver sends only while
		/// sampling.
		/// </summary>
		public override void Frontend_Update(bool sampling)
		{
			int filterChoice = (int) _mSettings.GetParameters(QuickSetHardWareKey.LowPassFilterOptions).GetUInt32();
			C4DDriver.SendSetUpData(sampling, this, _mSettings.SettingsList, filterChoice, C4DGain.BitC4DPgaX1, !_mSimulated);
		}

		/// <summary>
		/// Runs the offset search on this channel and keeps the offset found; true when one was found.
		/// </summary>
		public override bool FrontEnd_Zero_Device(HardwareClientChannelIndex channel, UpdateStatusD callBack)
		{
			C4DFrontEndZeroing zeroing = new C4DFrontEndZeroing(C4DDriver.MC4DHelper, callBack, (FrontEndsDevices) MEngine.ECorderInterface(), channel);
			bool found;
			zeroing.Run(out found);
			return found;
		}

		public override bool Is_C4D_Device_EA010()
		{
			return C4DDriver.EA010;
		}
	}
}
