/*
 * Stores settings for pod input channels and answers the pod-specific quick-set commands. A
 * prototype with id -99 is registered in the factory when the class is first touched, and
 * CreateInstance builds the per-channel instances from a channel index. Gain writes and
 * gain-multiplier reads are routed to the PodHardware found through the channel's driver
 * capabilities. All other commands go to the base class.
 */
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;
using HardWareSettings;
using SolmeZa;
using cylaRia.Factory;

namespace cylaRia.Device.Pods.PodControlsNS
{
  internal class PodInputFrontEndsSettings : HardWareChannelBaseSettings, LoadMyConstructor
  {
    #region static initialization
    static PodInputFrontEndsSettings()
    {
      // static initialization, loads an instance of this class into the Factory.
      InterfaceFactoryNS.Factory.Register(new PodInputFrontEndsSettings(-99));
      DebugAssertError.LogEvent(EventE.StaticInit, IssueLevelE.Debug, "PodInputFrontEnds installed into Factory");
    }

    #endregion

    /// <summary>
    /// Calling this forces the static constructor to run first, and that constructor registers the
    /// prototype.
    /// </summary>
    public static void Load()
    {
    }

    #region constructors

    public PodInputFrontEndsSettings(int id) : base(id)
    {
    }

    #endregion

    public override GainValue GetECorderGainValue()
    {
      return GetEcorderGain();
    }

    public sealed override GUID_ID.MyGuid GUIDForClass()
    {
      return GUIDForClassWithChannel(GUID_ID.Guid_PodInputFrontEndsSettings);
    }


    protected override QuickSetCode<QuickSetHardWareKey> FindParameters(QuickSetCode<QuickSetHardWareKey> quickSetCode,
                                                                        QuickSetModeE mode, bool ignoringFailure = false)
    {
      switch (quickSetCode.Command)
      {
        case QuickSetHardWareKey.RzGain:
          // Gain is write-only here: a read asserts unless failures are ignored, and it returns
          // null.
          if (mode == QuickSetModeE.ReadE) {
            if(!ignoringFailure)
              DebugAssertError.Assert0("Assert0()");
            quickSetCode = null;
          }
          else {
              // mObjectValue is used as the channel index for the capability lookup, and only a
              // PodCapabilities result can accept the gain index.
              DriverCapabilities frontend = ECorderEngineServices.EngineFactory().GetDriverCapabilities(new HardwareClientChannelIndex(mObjectValue));
              
              if (frontend is PodCapabilities)
              {
                  ((PodCapabilities)frontend).PodManager.SetGainIndex(quickSetCode.GetInt32());
              } 
              else
              {
                DebugAssertError.Assert0("Fix!!!");
              }
            
          }
          break;
        case QuickSetHardWareKey.PodGainMultiplier:
          // The multiplier is read-only: a read fills the code's value from the pod hardware, and
          // a write asserts unless failures are ignored.
          if (mode == QuickSetModeE.ReadE) {
            DriverCapabilities frontend =
              Factory.ECorderEngineServices.EngineFactory().GetDriverCapabilities(new HardwareClientChannelIndex(mObjectValue));
            PodCapabilities pc = frontend as PodCapabilities;
            if (pc != null) {
              quickSetCode.Value = pc.PodManager.GainMultiplier();
            }
            else{
              DebugAssertError.Assert0("Fix!!!");                
            }

          }
          else if (!ignoringFailure)
            DebugAssertError.Assert0("Assert0()");
          break;
        default:
          base.FindParameters(quickSetCode, mode, ignoringFailure);
          break;
      }
      return quickSetCode;
    }

    public override IQuickSetBaseInterface CreateInstance(IQuickSetBaseInterface type, params object[] args)
    {
      DebugAssertError.Assert(args.Length >= 1, "Assert()");
      // args[0] must be a HardwareClientChannelIndex, and its Value becomes the new instance's id.
      return new PodInputFrontEndsSettings(((HardwareClientChannelIndex) args[0]).Value);
    }
  }
}
