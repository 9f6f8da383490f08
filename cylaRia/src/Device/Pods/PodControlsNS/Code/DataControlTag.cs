/*
 * Reads a single byte from the importer into ControlTag. It has no children and adds no UI.
 */
using System;
using InterfaceFactoryNS;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class DataControlTag : BaseInput
  {
    public DataControlTag(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KPDataControlTag, length)
    {
      ControlTag = data.GetByte();
    }

    public Byte ControlTag { get; private set; }
  } //End class DataControlTag

}
