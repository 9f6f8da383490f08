/*
 * Parses a signed 16-bit entry with a title, limits and units, and shows it as a labelled text
 * field. Values come from the defaults, a QuickSet load or the user, and are sent through
 * SendCommand. SendCommand stores the value's two bytes in importer variables 30 and 31, then runs
 * a pair of child write operations. The importer from the constructor is kept because SendCommand
 * needs it long after parsing.
 */
using System;
using System.Collections.Generic;

using SolmeZa;
using InterfaceFactoryNS;
using cylaRia.Device.Pods.PodControlsNS.UICode;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  internal class RalvivoNumberEntry16 : PodRecursiveMethods
  {
    #region Variables
    private TextFieldControl _mTextFieldControl;
    /// <summary>
    /// Zero after LoadDefaults. Values accepted from the text field stay within
    /// LowerLimit..UpperLimit, while a QuickSet load takes any Int16 without a check.
    /// </summary>
    short _mCurrentValue;
    private readonly IsoPodRomImporter _mIsoPodRomImporter;
    #endregion variavbles

    #region Properties
    public string Title { get; private set; }
    public string Units { get; private set; }
    public Int16 LowerLimit { get; private set; }
    public Int16 UpperLimit { get; private set; }
    #endregion Properties

    public RalvivoNumberEntry16(IPodControlsI podControlsI, IsoPodRomImporter data, int length, int depth) :
      base(podControlsI, PodConstants.PodChunkType.KeDaqNumberEntry16, length, depth)
    {
      _mIsoPodRomImporter = data;
      ResetCount = false;

      Title = Units = "";
      // The fields are read in this order: title length and chars, lower limit, upper limit, units
      // length and chars, then the children.
      Byte kNumberOfCharacters = data.GetByte();
      char[] titleText = data.GetNChar(kNumberOfCharacters);
      if (titleText != null)
        Title = new string(titleText);

      // Each limit is two bytes converted to a signed value by Get2SwappedBytesSigned.
      LowerLimit = BaseInput.Get2SwappedBytesSigned(data.Get2Bytes());
      UpperLimit = BaseInput.Get2SwappedBytesSigned(data.Get2Bytes());

      kNumberOfCharacters = data.GetByte();
      char[] unitsText = data.GetNChar(kNumberOfCharacters);
      if (unitsText != null)
        Units = new string(unitsText);

      RunRecursiveMethod(data);
    }

    #region QuickSet
    public override IsoPodQuickSetCode QuickSet(IsoPodQuickSetCode qCode, bool save)
    {
      if (save)
      {
        qCode = new IsoPodQuickSetCode(MPodChunkType, _mCurrentValue, InterfaceFactoryNS.QuickSetSettings.QuickFlags.kQuickNotSetOptionFlag);
      }
      else
      {
        _mCurrentValue = qCode.GetInt16();
      }
      return qCode;
    }
    #endregion QuickSet

    #region Load and init

    public override void LoadDefaults(List<BaseInput> parentData, PodDetails settings)
    {
      _mCurrentValue = 0;
    }

    public override void InitializationObject(PodDetails settings, int parentSelection)
    {
      // Sends the restored or default value at start-up, without user input.
      SendCommand();
    }

    #endregion load and init

    #region UI

    public override void AddUi(IsoPodDataLoader isoPodDataLoaderParentClass,
      List<BaseInput> parentData, PodControls uiDialog)
    {

      uiDialog.AddControl(PodControls.UiTypes.Lable,
        PodControls.AddLocation.Top, new ControlSettingInfo(Title));

      ControlSettingInfo kSetting = new ControlSettingInfo(Units,
        EventTriggered, true)
      { DefaultValue = _mCurrentValue, UpperLimit = UpperLimit, LowerLimit = LowerLimit };

      _mTextFieldControl = uiDialog.AddControl(PodControls.UiTypes.TextField,
        PodControls.AddLocation.Top, kSetting)
        as TextFieldControl;

    }

    private void EventTriggered(object sender, EventArgs e)
    {
      if (_mTextFieldControl == null)
        return;

      String kValue = _mTextFieldControl.GetString();
      Int16 kValueX;
      // Example with limits -100 and 100: "42" is stored and sent, "150" parses but fails the
      // range check, and "abc" or "40000" fail TryParse. Any failure marks the field with an error
      // and keeps the old value.
      bool kTest = Int16.TryParse(kValue, out kValueX);
      if (kTest)
      {
        if (kValueX < LowerLimit || kValueX > UpperLimit)
          kTest = false;
      }
      if (kTest)
      {
        _mCurrentValue = kValueX;
        SendCommand();
        _mTextFieldControl.NoError();
      }
      else
      {
        _mTextFieldControl.SetError();
      }
    } //End EventTriggered

    #endregion

    private void SendCommand()
    {
      // Variable 30 takes the high byte and variable 31 the low byte: 0x1234 gives 0x12 and 0x34.
      Byte kValue = (byte) ((_mCurrentValue & 0xFF00) >> 8);
      // Example: -1 is 0xFFFF as a short, so both variables get 0xFF. 300 is 0x012C, which gives
      // 0x01 and 0x2C.
      _mIsoPodRomImporter.SetVariable(30, kValue);

      kValue = (byte) (_mCurrentValue & 0x00FF);
      _mIsoPodRomImporter.SetVariable(31, kValue);


      // Both variables are set before this lookup, so they are in place when the two operations
      // run.
      List<BaseInput> kDataItems = IsoPodDataLoader.LookUpPodAllDataItem(podItems,
                                  PodConstants.PodChunkType.KPDataIicOp);
      // With any count other than two, nothing runs. With two, they run in list order, first then
      // second.
      if (kDataItems != null && kDataItems.Count == 2) //These commands must run in as a pair for it to work,
      {
        KIicWriteVar kIicWriteVarE = kDataItems[0] as KIicWriteVar;
        DebugAssertError.Assert((kIicWriteVarE != null), "kIicWriteVarE is null");
        if (kIicWriteVarE != null)
        {
          kIicWriteVarE.ActionState(-1);
        }

        KIicWriteVar kIicWriteVar = kDataItems[1] as KIicWriteVar;
        DebugAssertError.Assert((kIicWriteVar != null), "kIicWriteVarF is null");
        if (kIicWriteVar != null)
        {
          kIicWriteVar.ActionState(-1);
        }
      }
    }
  } //End class KDataEntryItem

}
