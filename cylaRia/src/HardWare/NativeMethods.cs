namespace cylaRia.HardWare
{
  /// <summary>
  /// Layouts of records the unit's firmware keeps.
  /// </summary>
  internal static class NativeMethods
  {
    /// <summary>
    /// Header of the unit's fatal-error log, a ring of 32-byte entries: signature, the slot the
    /// next entry goes to, and the number of slots.
    /// </summary>
    internal struct BlackBox
    {
      public uint Signature;
      public ushort Head;
      public ushort N;
    }
  }
}
