/*
 * Reads one byte when parsed and adds no control of its own. Its AddUi instead asks the dialog to
 * skip a control.
 */
using System.Collections.Generic;

using InterfaceFactoryNS;
using cylaRia.Device.Pods.PodControlsNS.UICode;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  /// <summary>
  /// Pod data positions
  /// </summary>
  internal class DataPositions : BaseInput
  {
    public DataPositions(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KPDataPositions, length)
    {
      // Reading this byte moves the importer past it, and its value is not kept.
      byte getDebugFlags = data.GetByte();
    }

    #region UI Code

    public override void AddUi(IsoPodDataLoader isoPodDataLoaderParentClass, List<BaseInput> parentData, PodControls uiDialog)
    {
      uiDialog.SkipAControl();
    }

    #endregion 
  }
}
