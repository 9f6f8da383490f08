using cylaRia.USB;
using InterfaceFactoryNS.HardWare;

namespace cylaRia.HardWare
{
  /// <summary>
  /// What a USB unit reports about itself: its system info record (SSysInfo), the descriptor
  /// values, the I2C slot count and its system id. The engine fills it in as the replies come.
  /// </summary>
  public class ECoderDetails : HardWareDetailsI
  {
    public string InfoString()
    {
      return string.Format("{0} ({1}), ROM {2}.{3}, {4} at {5} Hz, {6} bytes RAM, mains {7} Hz",
                           BoxName, BoxType, ROMVers, ROMSubvers, CpuKind, CpuClock, TotalRAM, Mains);
    }

    /// <summary>
    /// Performance speed of this hardware
    /// </summary>
    public int kKeyADCPerChannelID { get; set; }

    /// <summary>
    /// USB 1.1 or USB 2
    /// </summary>
    public int kKeyUSBSpeedID { get; set; }

    public int ROMVers { get; set; }

    public int ROMSubvers { get; set; }

    /// <summary>
    /// 50/60, or 0 when the unit could not measure it
    /// </summary>
    public int Mains { get; set; }

    public int CpuClock { get; set; }

    public int TotalRAM { get; set; }

    /// <summary>
    /// Nanoseconds per tick of the unit's clock
    /// </summary>
    public int TimeUnit { get; set; }

    public string CpuKind { get; set; }

    public string BoxType { get; set; }

    public string BoxName { get; set; }

    /// <summary>
    /// The last I2C slot the unit has.
    /// </summary>
    public int LastFESelectID { get; set; }

    public bool CanDisableUSB2ID { get; set; }

    public SystemId SystemId { get; set; }

    /// <summary>
    /// Whether the unit is of the given model (its box type).
    /// </summary>
    public bool AmIThisECorder(string eCoder)
    {
      return eCoder == BoxType;
    }
  }
}
