namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  /// <summary>
  /// First chunk of a pod ROM: who made the pod and how large its ROM is. Unlike the other
  /// chunks its words are in the PC's (little-endian) order.
  /// </summary>
  public class Header : BaseInput
  {
    public ushort ProductId { get; private set; }
    public ushort HardwareVersion { get; private set; }
    public ushort ConfigVersion { get; private set; }
    public ushort VendorId { get; private set; }

    /// <summary>
    /// Size of the whole ROM in 128-byte pages.
    /// </summary>
    public int SizeInPages { get; private set; }

    public Header(IPodControlsI podControlsI, IsoPodRomImporter data, int length)
      : base(podControlsI, PodConstants.PodChunkType.KeDaqHeader, length)
    {
      ProductId = data.Get2Bytes();
      HardwareVersion = data.Get2Bytes();
      ConfigVersion = data.Get2Bytes();
      VendorId = data.Get2Bytes();
      SizeInPages = data.Get2Bytes();
    }
  }
}
