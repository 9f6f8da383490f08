/*
 * A chunk with no payload: the constructor reads nothing and the class adds no behavior.
 */
using InterfaceFactoryNS;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class DefaultItem : BaseInput
  {
    public DefaultItem(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KDefaultItem, length)
    {

    }
  }
}
