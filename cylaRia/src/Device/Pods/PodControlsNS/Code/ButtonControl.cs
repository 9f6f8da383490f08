/*
 * Parses a button chunk, a length-prefixed label followed by child chunks, and turns it into a
 * dialog button. A click calls ActionState(-1) on each child in list order. The created Button
 * stays public so CheckBoxControl.LinkControls can enable or disable it.
 */
using System;
using System.Collections.Generic;

using InterfaceFactoryNS;
using cylaRia.Device.Pods.PodControlsNS.UICode;
using System.Windows.Forms;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class ButtonControl : PodRecursiveMethods
  {
    //BUTTON 
    #region Variables

    public string ButtonLabel { get; private set; }
    public Button MyButtonControl;

    #endregion variavbles

    public ButtonControl(IPodControlsI podControlsI, IsoPodRomImporter data, int length, int depth) :
      base(podControlsI, PodConstants.PodChunkType.KButton, length, depth)
    {
      ResetCount = false;

      // The label's length byte and chars are read before RunRecursiveMethod, so the importer is
      // already past the label when the children are parsed.
      Byte kStrLen = data.GetByte();
      char[] kStr = data.GetNChar(kStrLen);
      ButtonLabel = kStr != null ? new string(kStr) : "";

      RunRecursiveMethod(data);
    }

    #region UI Code

    public override void AddUi(IsoPodDataLoader isoPodDataLoaderParentClass, List<BaseInput> parentData, PodControls uiDialog)
    {

      ControlSettingInfo kSetting = new ControlSettingInfo(ButtonLabel,
        EventTriggered, true)
      { DefaultIndex = 0 };

      // MyButtonControl is assigned only here, so it stays null until AddUi has run.
      MyButtonControl = uiDialog.AddControl(PodControls.UiTypes.Button,
        PodControls.AddLocation.Top, kSetting)
       as Button;
    }
    #endregion Load and init

    #region linking

    private void EventTriggered(object sender, EventArgs e)
    {
      TestData.ConsoleMessage("Button clicked");
      foreach (BaseInput item in podItems)
      {
        item.ActionState(-1);
      }
    } //End EventTriggered
    #endregion linking

  } //End class ButtonControl

}
