using System.Collections.Generic;
using SolmeZa;
using cylaRia.Device.Pods.PodControlsNS.UICode;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  /// <summary>
  /// One chunk of a pod ROM. The chunk readers fill their fields from the ROM in their
  /// constructors; the virtual members are the steps a loaded pod goes through and do nothing
  /// unless a chunk has a part in that step.
  /// </summary>
  public abstract class BaseInput
  {
    /// <summary>
    /// Separator of the lists in text chunks, e.g. gain titles and unit conversions.
    /// </summary>
    protected readonly char[] MDelimiterChars = { ',' };

    public IPodControlsI MPodControlsI { get; private set; }
    public PodConstants.PodChunkType MPodChunkType { get; private set; }
    public int Length { get; set; }

    protected BaseInput(IPodControlsI podControlsI, PodConstants.PodChunkType type, int length)
    {
      MPodControlsI = podControlsI;
      MPodChunkType = type;
      Length = length;
    }

    /// <summary>
    /// ROM words are big-endian; this turns one read in the PC's order around.
    /// </summary>
    public static ushort Get2SwappedBytes(ushort value)
    {
      return (ushort)((value >> 8) | (value << 8));
    }

    public static short Get2SwappedBytesSigned(ushort value)
    {
      return (short)Get2SwappedBytes(value);
    }

    /// <summary>
    /// Saving returns the chunk's state as a code, restoring takes it from the code; a chunk
    /// without state hands back the code it was given.
    /// </summary>
    public virtual IsoPodQuickSetCode QuickSet(IsoPodQuickSetCode qCode, bool save)
    {
      return qCode;
    }

    public virtual void LoadDefaults(List<BaseInput> parentData, PodDetails settings)
    {
    }

    public virtual void InitializationObject(PodDetails settings, int parentSelection)
    {
    }

    public virtual void AddUi(IsoPodDataLoader isoPodDataLoaderParentClass, List<BaseInput> parentData, PodControls uiDialog)
    {
    }

    public virtual void ActionState(int parentSelection)
    {
    }

    public virtual string ChuckName()
    {
      return MPodChunkType.ToString();
    }

    public virtual void PrintType(int level)
    {
      DebugAssertError.LogEvent(EventE.HardWare, new string(' ', 2 * level) + ChuckName());
    }

    public virtual void LinkControls(List<BaseInput> parentData)
    {
    }

    /// <summary>
    /// Every chunk queues one code, so playback takes the codes back in the same order.
    /// </summary>
    public virtual void SaveQuickSetState(Queue<IsoPodQuickSetCode> qCodeList)
    {
      qCodeList.Enqueue(QuickSet(new IsoPodQuickSetCode(), true));
    }

    public virtual void PlayBackQuickSetSate(Queue<IsoPodQuickSetCode> qCode)
    {
      if (qCode.Count > 0)
      {
        QuickSet(qCode.Dequeue(), false);
      }
    }
  }
}
