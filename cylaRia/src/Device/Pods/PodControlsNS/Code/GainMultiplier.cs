/*
 * Reads one signed byte at parse time and copies it into PodDetails.GainsMultiplier when the pod
 * is initialized. It adds no UI.
 */
using InterfaceFactoryNS;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  /// <summary>
  /// Gain multiplier.  ITEM
  /// </summary>
  internal class GainMultiplier : BaseInput
  {
    private readonly sbyte _mMultiplier;

    public GainMultiplier(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KGainMultiplier, length)
    {
      // The value is read as an sbyte, so it ranges from -128 to 127.
      _mMultiplier = data.GetSByte();
    }

    public override void InitializationObject(PodDetails settings, int parentSelection)
    {
      settings.GainsMultiplier = _mMultiplier;
    }
  } //End class Data_GainMultiplierClass

}
