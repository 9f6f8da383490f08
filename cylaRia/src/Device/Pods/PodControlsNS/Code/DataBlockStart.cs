/*
 * Marks the start of a data block: it reads no payload of its own and only parses its child chunks
 * through the recursive helper.
 */
using InterfaceFactoryNS;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class DataBlockStart : PodRecursiveMethods
  {


    public DataBlockStart(IPodControlsI podControlsI, IsoPodRomImporter data, int length, int depth) :
      base(podControlsI, PodConstants.PodChunkType.KeDaqDataBlockStart, length, depth)
    {
      ResetCount = false;

      RunRecursiveMethod(data);
    }



  } //End class DataBlockStart
}
