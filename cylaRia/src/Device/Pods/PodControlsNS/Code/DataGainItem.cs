/*
 * Holds two bytes, read in this order: MenugainIndex, then GainIndex. DataGainMenu.SetGainState
 * passes GainIndex to SetEcorderGain and SetUIGain. It casts MenugainIndex to GainValueE for the
 * unit conversion.
 */
using InterfaceFactoryNS;
using System;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  /// <summary>
  /// This class is managed by Data Gain Menu
  /// </summary>
  internal class DataGainItem : BaseInput
  {
    public Byte MenugainIndex { get; private set; }
    public Byte GainIndex { get; private set; }

    public DataGainItem(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KPDataGainItem, length)
    {
      MenugainIndex = data.GetByte();
      GainIndex = data.GetByte();
    }

    public override string ChuckName()
    {
      return MPodChunkType + " - " + MenugainIndex + " - " + GainIndex;
    }
  }//End class DataGainItem



}
