/*
 * Shows a named drop-down whose entries are its child separators and forwards the chosen index to
 * the children of the chosen separator. LoadDefaults picks the default entry and passes this
 * menu's entries as parentData to every separator's children. A nested DataGainMenu therefore
 * keeps this list and indexes it by the selection. InitializationObject and user selections hand
 * the index to the chosen children through InitializationObject and ActionState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using InterfaceFactoryNS;
using cylaRia.Device.Pods.PodControlsNS.UICode;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class PodMenu : PodRecursiveMethods
  {
    /// <summary>
    /// Stays -1 until LoadDefaults or a QuickSet load sets it. SendCommand, InitializationObject
    /// and AddUi range-check it before use.
    /// </summary>
    private int _mSelection = -1;
    private readonly string _mName;
    private IsoPodDataLoader _mIsoPodDataLoaderParentClass = null;
    private PodControls _mUiDialog = null;

    public PodMenu(IPodControlsI podControlsI, IsoPodRomImporter data, int length, int depth) :
      base(podControlsI, PodConstants.PodChunkType.KMenu, length, depth)
    {
      ResetCount = true;

      Byte kNumberOfCharacters = data.GetByte();
      char[] text = data.GetNChar(kNumberOfCharacters);
      _mName = text != null ? new string(text) : "";

      RunRecursiveMethod(data);
    }

    #region QuickSet
    public override IsoPodQuickSetCode QuickSet(IsoPodQuickSetCode qCode, bool save)
    {
      if (save)
      {
        qCode = new IsoPodQuickSetCode(MPodChunkType, _mSelection, InterfaceFactoryNS.QuickSetSettings.QuickFlags.kQuickNotSetOptionFlag);
      }
      else
      {
        _mSelection = qCode.GetInt32();
      }
      return qCode;
    }
    #endregion QuickSet

    #region Load and init
    public override void LoadDefaults(List<BaseInput> parentData, PodDetails settings)
    {
      _mSelection = 0;

      // This loop has no break, so the last default-marked separator wins, and with none entry 0
      // is used.
      for (int i = 0; i < podItems.Count; i++)
      {
        ControlSeparator kDefaultItem = podItems[i] as ControlSeparator;
        if (kDefaultItem != null && kDefaultItem.AmIDefault())
          _mSelection = i;
      }

      //Now set up all the kids
      foreach (BaseInput dataItem in podItems)
      {
        ControlSeparator kSeperator = dataItem as ControlSeparator;
        if (kSeperator != null)
        {
          // The children of every separator load their defaults, not only those of the selected
          // one, so each entry's children have their defaults before any switch.
          foreach (BaseInput kInnerItem in kSeperator.PodItems())
          {
            // podItems is this menu's list, which children such as DataGainMenu keep as their
            // parent list.
            kInnerItem.LoadDefaults(podItems, settings);
          }
        }
      }
    }

    public override void InitializationObject(PodDetails settings, int parentSelection)
    {
      // A restored QuickSet value outside the item range, or a non-separator entry, skips the
      // children, as in SendCommand.
      ControlSeparator kSelectedMenu = (_mSelection >= 0 && _mSelection < podItems.Count)
        ? podItems[_mSelection] as ControlSeparator : null;
      if (kSelectedMenu != null)
      foreach (BaseInput item in kSelectedMenu.PodItems())
      {
        // The selected children get InitializationObject here and then, through SendCommand,
        // ActionState, both with the same index.
        item.InitializationObject(settings, _mSelection);
      }
      SendCommand();
    }

    public override string ChuckName()
    {
      return MPodChunkType + " - " + _mName;
    }

    #endregion Load & init

    #region UI Code

    public override void AddUi(IsoPodDataLoader isoPodDataLoaderParentClass, List<BaseInput> parentData, PodControls uiDialog)
    {
      if (podItems == null || podItems.Count <= 0)
        return;
      _mIsoPodDataLoaderParentClass = isoPodDataLoaderParentClass;
      _mUiDialog = uiDialog;
      ControlSettingInfo kSetting = new ControlSettingInfo(_mName);

      // An entry that is not a separator leaves a null label in its slot, which keeps menu indexes
      // aligned with podItems.
      string[] kPItems = new string[podItems.Count];
      for (int i = 0; i < podItems.Count; i++)
      {
        ControlSeparator cs = podItems[i] as ControlSeparator;
        if (cs != null)
        {
          kPItems[i] = cs.Separator;
        }
      }

      uiDialog.AddControl(PodControls.UiTypes.Lable,
        PodControls.AddLocation.Top, new ControlSettingInfo(_mName));

      kSetting.DefaultIndex = _mSelection;
      kSetting.AddMenuItems(kPItems);
      kSetting.Event = EventTriggered;
      kSetting.EcorderRestartNeeded = true;
      uiDialog.AddControl(PodControls.UiTypes.DropDown,
        PodControls.AddLocation.Top, kSetting);

      ControlSeparator kSetDaqOptions = (_mSelection >= 0 && _mSelection < podItems.Count)
        ? podItems[_mSelection] as ControlSeparator : null;
      if (kSetDaqOptions != null)
      {
        // Only the gain UI of the entry selected when the dialog is built is added here.
        kSetDaqOptions.SetUpGains(isoPodDataLoaderParentClass, uiDialog);
      }
    }

    private void EventTriggered(object sender, EventArgs e)
    {
      ComboBox mBox = sender as ComboBox;
      if (mBox == null)
        return;
      // Example: choosing the third entry sets 2 and calls ActionState(2) on podItems[2]'s
      // children. A DataGainMenu among them then searches this menu's podItems[2] for its
      // conversion and titles.
      _mSelection = mBox.SelectedIndex;
      SendCommand();
    }

    /// <summary>
    /// This assues that we are only linking to something that has only one step to it. 
    /// Good for changing thins like cable select and nothing else
    /// </summary>
    private void SendCommand()
    {
      if (_mSelection < 0 || _mSelection >= podItems.Count)
        return;
      ControlSeparator kSeperator = podItems[_mSelection] as ControlSeparator;
      if (kSeperator != null)
      {
        foreach (BaseInput kInnerItem in kSeperator.PodItems())
        {
          kInnerItem.ActionState(_mSelection);
        }
      }
    }
    #endregion Load and init

  } //End class PodMenu

}
