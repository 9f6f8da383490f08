using System;
using System.Collections.Generic;
using System.Linq;
using cylaRia.Device.Pods.PodControlsNS.UICode;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  /// <summary>
  /// Turns a pod ROM image into its chunks and takes them through initialization, UI and saved
  /// state. The image is a stream of chunks, each framed as [length][type][body]: the length byte
  /// counts the type byte and the body, so the next chunk starts length + 1 bytes on. A compound
  /// chunk (menu, button, check box, separator, gain menu, number entry, data block) holds only its
  /// own fields in the body; its children follow as chunks up to a KCompoundEnd chunk. Reading stops
  /// at KEndOfList or at the first code that is not a chunk type.
  /// </summary>
  public class IsoPodDataLoader
  {
    private readonly byte[] _mRom;
    private readonly List<BaseInput> _mDataList = new List<BaseInput>();

    public PodDetails PodDetailSetting { get; private set; }

    /// <summary>
    /// The images of the built-in test pods are not part of this library, so a test pod loads as
    /// an empty ROM.
    /// </summary>
    public IsoPodDataLoader(TestData.PodType pod)
      : this(new byte[0], PodDataType.FullBody)
    {
    }

    public IsoPodDataLoader(byte[] data, PodDataType podType)
    {
      _mRom = data;
      PodDetailSetting = new PodDetails(this);
    }

    /// <summary>
    /// A data block chunk only marks where the pod's body starts, so its children are taken into
    /// the top-level list.
    /// </summary>
    public void LoadDataFromPod(IPodControlsI podControlsI)
    {
      _mDataList.Clear();
      IsoPodRomImporter importer = new IsoPodRomImporter(_mRom);
      while (importer.MoreData())
      {
        var type = (PodConstants.PodChunkType)importer.GetBytePeak2AHead();
        if (type == PodConstants.PodChunkType.KEndOfList || !Enum.IsDefined(typeof(PodConstants.PodChunkType), type))
          break;
        BaseInput item = ReadNextItemFromRom(podControlsI, importer, 0);
        if (item is DataBlockStart)
          _mDataList.AddRange(((DataBlockStart)item).PodItems());
        else if (item != null)
          _mDataList.Add(item);
      }
    }

    public void LoadOnlyHeader(IPodControlsI podControlsI)
    {
      _mDataList.Clear();
      BaseInput header = ReadNextItemFromRom(podControlsI, new IsoPodRomImporter(_mRom), 0);
      if (header != null)
        _mDataList.Add(header);
    }

    public List<BaseInput> DataList()
    {
      return _mDataList;
    }

    public string GetTitle()
    {
      PodTitle title = LookUpPodDataItem(_mDataList, PodConstants.PodChunkType.KPodTitle) as PodTitle;
      return title == null ? "" : title.Title;
    }

    public object GetPodChunkType(PodConstants.PodChunkType type)
    {
      return LookUpPodDataItem(_mDataList, type);
    }

    public void PrintData()
    {
      foreach (BaseInput item in _mDataList)
        item.PrintType(0);
    }

    /// <summary>
    /// Sets every chunk to its default state, then sends that state to the pod.
    /// </summary>
    public void DeviceInitialization()
    {
      foreach (BaseInput item in _mDataList)
        item.LoadDefaults(_mDataList, PodDetailSetting);
      InitializationObject();
    }

    public void InitializationObject()
    {
      foreach (BaseInput item in _mDataList)
        item.InitializationObject(PodDetailSetting, -1);
    }

    public void AddUi(PodControls controls)
    {
      foreach (BaseInput item in _mDataList)
        item.AddUi(this, _mDataList, controls);
      foreach (BaseInput item in _mDataList)
        item.LinkControls(_mDataList);
    }

    public Queue<IsoPodQuickSetCode> SaveState()
    {
      Queue<IsoPodQuickSetCode> qCodeList = new Queue<IsoPodQuickSetCode>();
      foreach (BaseInput item in _mDataList)
        item.SaveQuickSetState(qCodeList);
      return qCodeList;
    }

    public void LoadState(Queue<IsoPodQuickSetCode> qCodeList)
    {
      foreach (BaseInput item in _mDataList)
        item.PlayBackQuickSetSate(qCodeList);
    }

    public static BaseInput LookUpPodDataItem(List<BaseInput> list, PodConstants.PodChunkType type)
    {
      return list == null ? null : list.FirstOrDefault(item => item.MPodChunkType == type);
    }

    public static List<BaseInput> LookUpPodAllDataItem(List<BaseInput> list, PodConstants.PodChunkType type)
    {
      return list == null ? new List<BaseInput>() : list.Where(item => item.MPodChunkType == type).ToList();
    }

    /// <summary>
    /// Reads the chunk at the importer's position. A plain chunk is left at its end whatever its
    /// reader took; a type without a reader is passed over and gives null. A chunk whose length
    /// is 0 or runs past the end of the ROM ends the reading.
    /// </summary>
    public static BaseInput ReadNextItemFromRom(IPodControlsI podControlsI, IsoPodRomImporter data, int depth)
    {
      int length = data.GetByte();
      int start = data.Position;
      if (length == 0 || start + length > data.Length)
      {
        data.Position = data.Length;
        return null;
      }
      BaseInput item;
      switch ((PodConstants.PodChunkType)data.GetByte())
      {
        case PodConstants.PodChunkType.KPodTitle: item = new PodTitle(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KMenu: item = new PodMenu(podControlsI, data, length, depth); break;
        case PodConstants.PodChunkType.KButton: item = new ButtonControl(podControlsI, data, length, depth); break;
        case PodConstants.PodChunkType.KCheckBox: item = new CheckBoxControl(podControlsI, data, length, depth); break;
        case PodConstants.PodChunkType.KControlSeparator: item = new ControlSeparator(podControlsI, data, length, depth); break;
        case PodConstants.PodChunkType.KDefaultItem: item = new DefaultItem(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KInputSetupData: item = new Controls(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KGainMultiplier: item = new GainMultiplier(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KUnitsConversion: item = new UnitConversion(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KIicWriteBits: item = new KIicWriteBits(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KGainTitles: item = new GainTitles(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KLowPassFilter: item = new LowPassFilter(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KWait: item = new WaitCommand(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KPDataGlossaryTxt: item = new DataGlossaryTxt(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KPDataVarOp: item = new VarOp(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KPDataIicOp: item = new KIicWriteVar(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KPDataPositions: item = new DataPositions(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KPDataControlTag: item = new DataControlTag(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KPDataManageTag: item = new DataManageTag(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KPDataGainMenu: item = new DataGainMenu(podControlsI, data, length, depth); break;
        case PodConstants.PodChunkType.KPDataGainItem: item = new DataGainItem(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KeDaqNumberEntry16: item = new RalvivoNumberEntry16(podControlsI, data, length, depth); break;
        case PodConstants.PodChunkType.KeDaqHeader: item = new Header(podControlsI, data, length); break;
        case PodConstants.PodChunkType.KeDaqDataBlockStart: item = new DataBlockStart(podControlsI, data, length, depth); break;
        default: item = null; break;
      }
      if (!(item is PodRecursiveMethods))
        data.Position = start + length;
      return item;
    }

    /// <summary>
    /// The pod's title: a count byte and that many characters.
    /// </summary>
    private class PodTitle : BaseInput
    {
      public string Title { get; private set; }

      public PodTitle(IPodControlsI podControlsI, IsoPodRomImporter data, int length)
        : base(podControlsI, PodConstants.PodChunkType.KPodTitle, length)
      {
        char[] text = data.GetNChar(data.GetByte());
        Title = text == null ? "" : new string(text);
      }
    }
  }
}
