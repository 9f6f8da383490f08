/*
 * Parses a separator chunk, an optional length-prefixed label followed by child chunks. Menus use
 * separators as their selectable entries and as groups of children. SetUpGains lets a separator
 * build the UI of a gain menu it contains.
 */
using System;
using InterfaceFactoryNS;

using cylaRia.Device.Pods.PodControlsNS.UICode;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class ControlSeparator : PodRecursiveMethods
  {
    public ControlSeparator(IPodControlsI podControlsI, IsoPodRomImporter data, int length, int depth) :
      base(podControlsI, PodConstants.PodChunkType.KControlSeparator, length, depth)
    {
      ResetCount = false;
      Separator = "";
      // A length of -1, as passed by CheckBoxControl and DataGainMenu, skips the label read. No
      // bytes are consumed and Separator stays empty.
      if (length > 0)
      {
        byte labelLength = data.GetByte();
        if (labelLength > 0)
        {
          char[] text = data.GetNChar(labelLength);
          if (text != null)
            Separator = new string(text);
        }
      }

      RunRecursiveMethod(data);
    }

    public String Separator { get; private set; }
    #region UI Code

    public void SetUpGains(IsoPodDataLoader isoPodDataLoaderParentClass, PodControls uiDialog)
    {
      if (podItems == null || isoPodDataLoaderParentClass == null || uiDialog == null)
        return;
      BaseInput kGainsItems = IsoPodDataLoader.LookUpPodDataItem(podItems,
                              PodConstants.PodChunkType.KPDataGainMenu);
      if (kGainsItems != null)
      {
        // The separator's own children are passed as parentData, so the gain menu searches its
        // siblings for GainTitles first.
        kGainsItems.AddUi(isoPodDataLoaderParentClass, podItems, uiDialog);
      }

    }
    #endregion Load and init

    public override String ChuckName()
    {
      return MPodChunkType + " - " + Separator;
    }

  } //End class KControlSeparator

}
