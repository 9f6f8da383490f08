using System;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
  /// <summary>
  /// Reads a pod ROM image byte by byte for the chunk readers and holds the ROM program's
  /// variables. Reads past the end give 0.
  /// </summary>
  public class IsoPodRomImporter
  {
    private readonly byte[] _mRom;
    private readonly byte[] _mVariables = new byte[256];
    private string _mGlossary = "";

    public IsoPodRomImporter(byte[] rom)
    {
      _mRom = rom ?? new byte[0];
    }

    public int Position { get; set; }

    public int Length
    {
      get { return _mRom.Length; }
    }

    public bool MoreData()
    {
      return Position < _mRom.Length;
    }

    public byte GetByte()
    {
      return MoreData() ? _mRom[Position++] : (byte)0;
    }

    public sbyte GetSByte()
    {
      return (sbyte)GetByte();
    }

    /// <summary>
    /// Two bytes in the PC's order; callers swap the big-endian ROM words with Get2SwappedBytes.
    /// </summary>
    public ushort Get2Bytes()
    {
      byte low = GetByte();
      return (ushort)(low | (GetByte() << 8));
    }

    /// <summary>
    /// Null for an empty text or one that runs past the end of the ROM.
    /// </summary>
    public char[] GetNChar(byte count)
    {
      if (count == 0 || Position + count > _mRom.Length)
      {
        Position = Math.Min(Position + count, _mRom.Length);
        return null;
      }
      char[] text = new char[count];
      for (int i = 0; i < count; i++)
      {
        text[i] = (char)GetByte();
      }
      return text;
    }

    /// <summary>
    /// Type byte of the next chunk, which follows its length byte; nothing is consumed.
    /// </summary>
    public byte GetBytePeak2AHead()
    {
      return Position + 1 < _mRom.Length ? _mRom[Position + 1] : (byte)0;
    }

    public void AppendGlossary(string text)
    {
      _mGlossary += text;
    }

    public byte GetVariable(int index)
    {
      return _mVariables[index];
    }

    public void SetVariable(int index, byte value)
    {
      _mVariables[index] = value;
    }
  }
}
