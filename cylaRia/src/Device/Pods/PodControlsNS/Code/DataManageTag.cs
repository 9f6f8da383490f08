/*
 * Reads three bytes in order, NewStates, FlagsToChange and NumberOfTags, then reads NumberOfTags
 * further bytes into Tag. It has no children and adds no UI.
 */
using System;
using InterfaceFactoryNS;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class DataManageTag : BaseInput
  {
    public Byte NewStates { get; set; }
    public Byte FlagsToChange { get; set; }
    public Byte NumberOfTags { get; set; }
    public Byte[] Tag { get; set; }

    public DataManageTag(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KPDataManageTag, length)
    {

      NewStates = data.GetByte();
      FlagsToChange = data.GetByte();
      NumberOfTags = data.GetByte();
      // With a count of zero, no tag bytes are read and Tag stays null rather than becoming an
      // empty array.
      if (NumberOfTags > 0)
      {
        Tag = new Byte[NumberOfTags];
        for (int i = 0; i < NumberOfTags; i++)
        {
          Tag[i] = data.GetByte();
        }

      }
    }
  } //End class DataManageTag

}
