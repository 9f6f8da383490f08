/*
 * Parses a checkbox chunk whose first entry is a separator built without reading data, followed by
 * the parsed children. The state comes from the defaults, a QuickSet load or the user. Each time
 * the state is sent, the KIicWriteBits of the matching entry runs. For the "Zeroing On" box, the
 * "Zero" button is enabled only while the box is checked. LinkControls must run after the button's
 * AddUi, because only AddUi sets ButtonControl.MyButtonControl.
 */
using System;

using cylaRia.Device.Pods.PodControlsNS.UICode;
using InterfaceFactoryNS;
using System.Collections.Generic;
using System.Windows.Forms;
using SolmeZa;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class CheckBoxControl : PodRecursiveMethods
  {
    #region Variables

    private bool _mCheckBoxState;
    /// <summary>
    /// Set only by LinkControls for the "Zeroing On" box. It stays null otherwise, which skips the
    /// enabling in LinkControls and SendMessage.
    /// </summary>
    private Button _mButtonControl;

    #endregion
    #region Properties

    public string CheckBoxLabel { get; private set; }

    #endregion

    public CheckBoxControl(IPodControlsI podControlsI, IsoPodRomImporter data, int length, int depth) :
      base(podControlsI, PodConstants.PodChunkType.KCheckBox, length, depth)
    {
      ResetCount = false;
      byte kStrLen = data.GetByte();
      char[] kStr = data.GetNChar(kStrLen);
      CheckBoxLabel = kStr != null ? new string(kStr) : "";

      // A length of -1 makes ControlSeparator read no label bytes, so this entry takes nothing
      // from the stream. It is added before the recursive parse, which puts it at index 0.
      BaseInput kDefaultSeparator = new ControlSeparator(MPodControlsI, data, -1, depth + 1);
      Length += kDefaultSeparator.Length;
      podItems.Add(kDefaultSeparator);

      RunRecursiveMethod(data);
    }

    #region QuickSet
    public override IsoPodQuickSetCode QuickSet(IsoPodQuickSetCode qCode, bool save)
    {
      if (save)
      {
        // Saving stores only the checked state. Loading reads it back with GetBool and does not
        // call SendMessage.
        qCode = new IsoPodQuickSetCode(MPodChunkType, _mCheckBoxState, InterfaceFactoryNS.QuickSetSettings.QuickFlags.kQuickNotSetOptionFlag);
      }
      else
      {
        _mCheckBoxState = qCode.GetBool();
      }
      return qCode;
    }
    #endregion QuickSet

    #region UI Code

    public override void LoadDefaults(List<BaseInput> parentData, PodDetails settings)
    {
      _mCheckBoxState = false;

      for(int i = 0; i < podItems.Count; i++)
      {
        PodRecursiveMethods kDefaultItem = podItems[i] as PodRecursiveMethods;
        if (kDefaultItem != null && kDefaultItem.AmIDefault())
        {
          // The first default-marked entry wins: index 0 means unchecked, and any later index
          // means checked. Example: if only podItems[1] is marked default, the box starts checked.
          _mCheckBoxState = (i == 0) ? false : true;
          break;
        }
      }

    }

    public override void InitializationObject(PodDetails settings, int parentSelection)
    {
      // Runs the current branch's write bits at start-up without waiting for a click.
      SendMessage();
    }

    public override void AddUi(IsoPodDataLoader isoPodDataLoaderParentClass,
      List<BaseInput> parentData, PodControls uiDialog)
    {
      ControlSettingInfo kSetting = new ControlSettingInfo(CheckBoxLabel,
                                                           EventTriggered, true)
      { DefaultValue = _mCheckBoxState ? 1 : 0 };

      uiDialog.AddControl(PodControls.UiTypes.CheckBox,
        PodControls.AddLocation.Top, kSetting);

    }

    #endregion Load and init
    
    #region linking
    public override void LinkControls(List<BaseInput> parentData)
    {
      //Code for Force disconnect and calibration mode selection buttons whick are state buttons (Disabled --> enabled)
      if (CheckBoxLabel == "Zeroing On")
      {
        List<BaseInput> kControlButtons = IsoPodDataLoader.LookUpPodAllDataItem(parentData,
                              PodConstants.PodChunkType.KButton);
        foreach (BaseInput dataItem in kControlButtons)
        {
          ButtonControl kButtonControl = dataItem as ButtonControl;
          if (kButtonControl != null && kButtonControl.ButtonLabel == "Zero")
          {
            _mButtonControl = kButtonControl.MyButtonControl;
            break;
          }
        }
      }

      if (_mButtonControl != null)
      {
        // The button mirrors the box: it is enabled while the box is checked and disabled while it
        // is unchecked.
        _mButtonControl.Enabled = _mCheckBoxState;
      }
    } //End LinkControls

    #endregion linking

    #region User Action

    private void EventTriggered(object sender, EventArgs e)
    {
      CheckBox mCheckBox = sender as CheckBox;

      if (mCheckBox == null)
        return;

      _mCheckBoxState = mCheckBox.Checked;
      SendMessage();
    }

    private void SendMessage()
    {
      int kTempCheckBoxState = _mCheckBoxState ? 1 : 0;
      // Nothing is sent unless podItems holds exactly two entries.
      if (podItems.Count == 2)
      {
        // The bool doubles as an index: false picks podItems[0] and true picks podItems[1].
        PodRecursiveMethods kDefaultItem = podItems[kTempCheckBoxState] as PodRecursiveMethods;
        if (kDefaultItem != null)
        {
          KIicWriteBits kIicWriteBits =
            IsoPodDataLoader.LookUpPodDataItem(kDefaultItem.PodItems(), PodConstants.PodChunkType.KIicWriteBits) as
            KIicWriteBits;
          if (kIicWriteBits != null)
          {
            kIicWriteBits.ActionState(-1);
          }
        }
      }

      TestData.ConsoleMessage(CheckBoxLabel + " - "+ _mCheckBoxState.ToString());
      if(_mButtonControl != null)
      {
        _mButtonControl.Enabled = _mCheckBoxState;
      }
    }
    #endregion User Action

  } //End class CheckBoxControl

}
