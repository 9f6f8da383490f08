/*
 * Drives the range drop-down. Each entry is a child separator whose own children can hold a
 * DataGainItem, KIicWriteBits, UnitConversion and GainTitles. A selection from the combo, from
 * SetState or from a parent menu's ActionState runs SetGainState. SetGainState sets the gains,
 * fires the write bits, applies or turns off unit conversion and refills the combo with the
 * matching titles. Missing conversion or titles are looked up in the parent separator named by the
 * owning menu, and conversion finally falls back to the pod-level data list. LoadDefaults must run
 * first, because it stores the parent list and PodDetails that the other methods dereference.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SolmeZa;
using InterfaceFactoryNS;
using cylaRia.Device.Pods.PodControlsNS.UICode;
using System.Linq;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  //Range button code
  public class DataGainMenu : PodRecursiveMethods
  {
    #region Variables
    /// <summary>
    /// Holds the list passed to LoadDefaults. Under a PodMenu this is that menu's separators, so a
    /// parent selection indexes straight into it.
    /// </summary>
    private List<BaseInput> _mParentData;

    private PodDetails _mPodDetails;
    /// <summary>
    /// The flag is static, so one flag guards every DataGainMenu: while any instance is inside
    /// SetGainState, calls on all instances return at once.
    /// </summary>
    private static bool _setGainStateWorking = false;
    /// <summary>
    /// Holds the last parent index received. A later call that passes -1, such as a combo pick,
    /// still searches the same parent separator.
    /// </summary>
    private int _mCurrentParentSelection = -1;
    #endregion
    #region Propertys
    public int CurrentSelection { get; private set; }

    public GainTitles ElementsGainTitles { get; set; }
    #endregion

    public DataGainMenu(IPodControlsI podControlsI, IsoPodRomImporter data, int length, int depth) :
      base(podControlsI, PodConstants.PodChunkType.KPDataGainMenu, length, depth)
    {
      ResetCount = false;

      //Gets the lable that goes by the two buttons
      BaseInput kSeparator = new ControlSeparator(MPodControlsI, data, -1, depth + 1);
      Length += kSeparator.Length;
      podItems.Add(kSeparator);

      RunRecursiveMethod(data);
      // FindDefault runs after RunRecursiveMethod, so the selection reflects podItems as the parse
      // leaves it.
      CurrentSelection = FindDefault();
    }

    #region QuickSet

    public override IsoPodQuickSetCode QuickSet(IsoPodQuickSetCode qCode, bool save)
    {
      if (save)
      {
        qCode = new IsoPodQuickSetCode(MPodChunkType, CurrentSelection, InterfaceFactoryNS.QuickSetSettings.QuickFlags.kQuickNotSetOptionFlag);
      }
      else
      {
        // The restored value is not range-checked here. For an out-of-range value, SetGainState
        // later returns without acting.
        CurrentSelection = qCode.GetInt32();
      }
      return qCode;
    }


    #endregion QuickSet

    #region Load and init

    public override void LoadDefaults(List<BaseInput> parentData, PodDetails settings)
    {
      TestData.ConsoleMessage("LinkObjects: Data_GainMenu");
      // Resets to the default entry and keeps parentData and settings for the later
      // InitializationObject, AddUi and SetGainState calls.
      CurrentSelection = FindDefault();
      _mParentData = parentData;
      _mPodDetails = settings;
    }

    public override void InitializationObject(PodDetails settings, int parentSelection)
    {
      settings.CurrentGainMenu = this;
      TestData.ConsoleMessage("InitializationObject::Data_GainMenu");
      // GainTitles are searched in the parent entry at CurrentSelection, then in the parent list,
      // then in the pod's top-level list. If none is found, the method returns before SetGainState
      // runs, although CurrentGainMenu has already been set.
      BaseInput kGainTitles = null;
      // Here CurrentSelection indexes the parent list, not this menu's entries. The bound check
      // leaves kParentData null when the index is past the end.
      PodRecursiveMethods kParentData = CurrentSelection < _mParentData.Count ? _mParentData[CurrentSelection] as PodRecursiveMethods : null;
      if (kParentData != null)
        kGainTitles = IsoPodDataLoader.LookUpPodDataItem(kParentData.PodItems(), PodConstants.PodChunkType.KGainTitles);

      if (kGainTitles == null)
        kGainTitles = IsoPodDataLoader.LookUpPodDataItem(_mParentData, PodConstants.PodChunkType.KGainTitles);

      //If still not found lookup Gain settings off PodDetails
      if (kGainTitles == null)
      {
        kGainTitles = IsoPodDataLoader.LookUpPodDataItem(settings.Parent.DataList(), PodConstants.PodChunkType.KGainTitles);
        if (kGainTitles == null)
          return;
      }
      ElementsGainTitles = kGainTitles as GainTitles;

      // parentSelection is the owning menu's index, and SetGainState remembers it for later calls
      // that pass -1.
      SetGainState(CurrentSelection, parentSelection);
    }//End InitializationObject

    #endregion Load & init

    #region UI Code

    public override void AddUi(IsoPodDataLoader isoPodDataLoaderParentClass, List<BaseInput> parentData, PodControls uiDialog)
    {
      PodDetails kPodDetails = isoPodDataLoaderParentClass.PodDetailSetting;

      // AddUi searches only parentData and the loader's data list, not a selected entry, so the
      // first titles shown come from there.
      BaseInput kGainTitles = IsoPodDataLoader.LookUpPodDataItem(parentData, PodConstants.PodChunkType.KGainTitles);
      if (kGainTitles == null)
      {
        kGainTitles = IsoPodDataLoader.LookUpPodDataItem(isoPodDataLoaderParentClass.DataList(), PodConstants.PodChunkType.KGainTitles);
        if (kGainTitles == null)
          return;
      }
      ElementsGainTitles = kGainTitles as GainTitles;

      uiDialog.AddControl(PodControls.UiTypes.Lable, 0, PodControls.AddLocation.Top,
        new ControlSettingInfo("Range:", "GainsLabel", EventTriggered, false));

      ControlSettingInfo kSetting = new ControlSettingInfo("GainCombo");
      kSetting.AddMenuItems(ElementsGainTitles.GainTitlesArray);
      kSetting.Event = EventTriggered;
      kSetting.EcorderRestartNeeded = true;

      kPodDetails.CurrentGainMenu = this;
      // The combo opens at the current selection, and its items are the titles found above.
      kSetting.DefaultIndex = CurrentSelection;

      // The combo is stored on the PodDetails kept by LoadDefaults, so SetGainState and
      // FindNewTitles can later detach, refill and reselect it.
      _mPodDetails.GainComboBox = uiDialog.AddControl(PodControls.UiTypes.DropDown, 1, PodControls.AddLocation.Top, kSetting)
        as MyComboBox;
    }

    #endregion Load and init

    #region User Selects a new option

    private int FindDefault()
    {
      // Unlike CheckBoxControl, this loop has no break, so the last default-marked separator wins,
      // and with none entry 0 is used. Example: default marks at indexes 1 and 3 give 3.
      int kReturn = 0;
      for (int i = 0; i < podItems.Count; i++)
      {
        ControlSeparator kDefaultItem = podItems[i] as ControlSeparator;
        if (kDefaultItem != null && kDefaultItem.AmIDefault())
          kReturn = i;
      }
      return kReturn;
    }

    public override void ActionState(int parentSelection)
    {
      TestData.ConsoleMessage("ActionState::Data_GainMenu");
      // Reapplies the current entry and changes only the parent index, so a switch in the parent
      // menu reloads the conversion and titles for the same range.
      SetGainState(CurrentSelection, parentSelection);
    }

    private void EventTriggered(object sender, EventArgs e)
    {
      ComboBox mBox = sender as ComboBox;
      if (mBox == null)
        return;
      int index = mBox.SelectedIndex;
      // No parent index is passed here, so the fallback uses the parent remembered from the last
      // call that had one.
      SetGainState(index);
    }

    public void SetState(int pick)
    {
      // Takes the same range checks and parent fallback as a combo pick.
      SetGainState(pick);
    }

    private void FindNewTitles(int pick, int parentIndex = -1)
    {
      // SetGainState, the only caller, has already range-checked pick.
      PodRecursiveMethods kConvertItem = podItems[pick] as PodRecursiveMethods;
      GainTitles kTitls = IsoPodDataLoader.LookUpPodDataItem(kConvertItem.PodItems(),
        PodConstants.PodChunkType.KGainTitles) as
        GainTitles;

      if (kTitls == null)
      {
        // Same parent fallback as in SetGainState: an explicit index is remembered and searched,
        // and -1 reuses the remembered one.
        if (parentIndex >= 0)
        {
          _mCurrentParentSelection = parentIndex;
          ControlSeparator parent = _mParentData[parentIndex] as ControlSeparator;
          if (parent != null)
          {
            kTitls = IsoPodDataLoader.LookUpPodDataItem(parent.PodItems(),
                        PodConstants.PodChunkType.KGainTitles) as
                        GainTitles;
          }
        }

        if (parentIndex == -1 && _mCurrentParentSelection != -1)
        {
          ControlSeparator parent = _mParentData[_mCurrentParentSelection] as ControlSeparator;
          if (parent != null)
          {
            kTitls = IsoPodDataLoader.LookUpPodDataItem(parent.PodItems(),
                        PodConstants.PodChunkType.KGainTitles) as
                        GainTitles;
          }
        }

      }
      // ElementsGainTitles is overwritten even with null, but the combo is refilled only when
      // titles were found.
      ElementsGainTitles = kTitls;

      _mPodDetails.CurrentGainMenu = this;
      if (_mPodDetails.GainComboBox != null && kTitls != null)
      {
        _mPodDetails.GainComboBox.Items.Clear();
        foreach (string item in ElementsGainTitles.GainTitlesArray)
        {
          _mPodDetails.GainComboBox.Items.Add(item);
        }

        // SelectedIndex is set only when it exists in the new list and differs. This runs while
        // SetGainState has detached the handler. Example: with three titles and CurrentSelection
        // 1, item 1 is selected. With one title, the Clear above leaves nothing selected.
        if (_mPodDetails.GainComboBox.Items.Count > CurrentSelection &&
            _mPodDetails.GainComboBox.SelectedIndex != CurrentSelection)
          _mPodDetails.GainComboBox.SelectedIndex = CurrentSelection;
      }

    }
    private void SetGainState(int pick, int parentIndex = -1)
    {
      // The re-entry guard and the range check both come before the flag is set, so neither early
      // return has to clear it.
      if (_setGainStateWorking)
        return; 
      if (pick < 0 || pick >= podItems.Count)
        return;
      _setGainStateWorking = true;
      if (_mPodDetails.GainComboBox != null)
      {
        // Detaches the combo handler during the update; it is reattached at the end of the method.
        // The early return when no gain item exists also reattaches it.
        _mPodDetails.GainComboBox.ClearEvent();
      }

      PodRecursiveMethods kConvertItem = podItems[pick] as PodRecursiveMethods;
      if (kConvertItem != null)
      {
        // CurrentSelection changes only when the entry is a PodRecursiveMethods. Otherwise the
        // method just reattaches the handler and clears the flag.
        CurrentSelection = pick;
        DataGainItem dataGainItem =
          IsoPodDataLoader.LookUpPodDataItem(kConvertItem.PodItems(), PodConstants.PodChunkType.KPDataGainItem) as
          DataGainItem;

        KIicWriteBits kIicWriteBits =
          IsoPodDataLoader.LookUpPodDataItem(kConvertItem.PodItems(), PodConstants.PodChunkType.KIicWriteBits) as
          KIicWriteBits;

        UnitConversion kUnitConversion =
          IsoPodDataLoader.LookUpPodDataItem(kConvertItem.PodItems(), PodConstants.PodChunkType.KUnitsConversion) as
          UnitConversion;


        //If not found look for parrent
        if (kUnitConversion == null)
        {
          // Conversion is searched in this order: the selected entry, the parent separator at
          // parentIndex (which is also remembered), the remembered parent when parentIndex is -1,
          // and finally the pod-level data list.
          if (parentIndex >= 0)
          {
            _mCurrentParentSelection = parentIndex;
            ControlSeparator parent = _mParentData[parentIndex] as ControlSeparator;
            if (parent != null)
            {
              kUnitConversion = IsoPodDataLoader.LookUpPodDataItem(parent.PodItems(),
                          PodConstants.PodChunkType.KUnitsConversion) as
                          UnitConversion;
            }
          }

          if (parentIndex == -1 && _mCurrentParentSelection != -1)
          {
            ControlSeparator parent = _mParentData[_mCurrentParentSelection] as ControlSeparator;
            if (parent != null)
            {
              kUnitConversion = IsoPodDataLoader.LookUpPodDataItem(parent.PodItems(),
                          PodConstants.PodChunkType.KUnitsConversion) as
                          UnitConversion;
            }
          }

          //If still not found get from parent
          if (kUnitConversion == null)
          {
            kUnitConversion = IsoPodDataLoader.LookUpPodDataItem(_mPodDetails.Parent.DataList(),
                            PodConstants.PodChunkType.KUnitsConversion) as
                            UnitConversion;
          }
        }


        // This runs before the gain-item check, so the titles are refreshed even when the entry
        // has no DataGainItem.
        FindNewTitles(pick, parentIndex);

        // Without a gain item, no gain or conversion is sent. The handler and flag are restored
        // here because this return skips the end of the method.
        if (dataGainItem == null)
        {
          if (_mPodDetails.GainComboBox != null)
          {
            _mPodDetails.GainComboBox.AddEvent(EventTriggered, true);
          }
          _setGainStateWorking = false;
          return;
        }

        TestData.ConsoleMessage("Set SetEcorder Gain Index:" + dataGainItem.GainIndex.ToString());

        // Both gain calls get GainIndex. MenugainIndex is used only for the conversion or, when
        // there is none, as the UI gain.
        MPodControlsI.SetEcorderGain(dataGainItem.GainIndex);
        //UI only needs to have the gain for its data, not for ralviVoV3
        MPodControlsI.SetUIGain(dataGainItem.GainIndex);

        if (kIicWriteBits != null)
        {
          // The write bits run after the gains are set and before the conversion is applied.
          kIicWriteBits.ActionState(-1);
        }

        TestData.ConsoleMessage("Set Unit Convertion");
        if (kUnitConversion != null && kUnitConversion.Units != null)
        {
          // Units has exactly four entries whenever it is non-null, because UnitConversion sets it
          // to null otherwise.
          MPodControlsI.SetUnitConvertion(kUnitConversion.Units[0],
                                          kUnitConversion.Units[1],
                                          kUnitConversion.Units[2],
                                          kUnitConversion.Units[3],
                                          kUnitConversion.UnitType,
                                          kUnitConversion.DecimalPlaces,
                                          new GainValue((GainValueE)dataGainItem.MenugainIndex));
        }
        else
        {
          // SetUIGain is called a second time here, with MenugainIndex, after the GainIndex call
          // above.
          MPodControlsI.SetUIGain(dataGainItem.MenugainIndex);
          MPodControlsI.TurnOffUnitConvertion();
        }
      }

      // Reached after a normal update or when the entry is not a PodRecursiveMethods. It
      // reattaches the handler and releases the guard.
      if (_mPodDetails.GainComboBox != null)
      {
        _mPodDetails.GainComboBox.AddEvent(EventTriggered, true);
      }
      _setGainStateWorking = false;
    }

    #endregion User Selects a new option

  } //End class DataGainMenu

}
