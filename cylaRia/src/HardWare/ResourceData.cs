/*
 * Defines the binary resource records that are read from and written to a MessageBuffer. Each
 * record starts with an 8-byte header: a four-character type tag, an id and a size. The body is
 * either OEMI (USB product id, a fixed 32-byte type string and a UTF-16 string) or OEMH (OEM id,
 * version and a C-string name). ResourceData chooses the record class either from the tag at the
 * start of a message or from a given type plus three values. GetBlockData serializes the record
 * into unmanaged memory as a DataBlock. ExportTest writes a record, parses it back and asserts
 * field equality through the Check methods.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using cylaRia.USB;
using SolmeZa;

namespace cylaRia.HardWare
{
  /// <summary>
  /// ReadData implementations advance offset past every byte they consume, so a subclass can call
  /// the base class and then continue reading its own fields.
  /// </summary>
  public abstract class BaseClass
  {
    /// <summary>
    /// These are byte widths of the 16-bit and 32-bit fields, and they are used to advance offsets.
    /// </summary>
    public const int ShortSize = 2;
    public const int LongSize = 4;

    public abstract void ReadData(MessageBuffer message, ref int offset);

    public abstract void WritedData(out DataBlock data, int offset);
  }

  //==============================================================
  public abstract class RsrcHeader : BaseClass
  {
    public UInt32 RsrcType { get; set; }
    public Int16 RsrcId { get; set; }
    public UInt16 RsrcSize { get; set; }

    /// <summary>
    /// Header layout: the type at +0 (4 bytes), the id at +4 and the size at +6. Offset ends 8
    /// bytes further on.
    /// </summary>
    public override void ReadData(MessageBuffer message, ref int offset)
    {
      RsrcType = message.GetUInt32(offset);
      offset += LongSize;
      RsrcId = message.GetInt16(offset);
      offset += ShortSize;
      RsrcSize = message.GetUInt16(offset);
      offset += ShortSize;
    }

    /// <summary>
    /// 2 * 2 + 4 = 8 bytes, matching the fields consumed by ReadData.
    /// </summary>
    protected UInt16 HeaderSize()
    {
      return 2 * ShortSize + LongSize;
    }

    /// <summary>
    /// Writes the fields in the same order ReadData reads them, so a written record parses back
    /// correctly.
    /// </summary>
    public void WritedHeader(
      ref UnmanagedMemory unData,
      ref int indexer)
    {
      unData.AddInt32((Int32)RsrcType, ref indexer);
      unData.AddInt16(RsrcId, ref indexer);
      unData.AddInt16((Int16)RsrcSize, ref indexer);
    }

    /// <summary>
    /// Called by the subclass Check methods after a round trip; asserts that each header field
    /// matches.
    /// </summary>
    protected void Check(RsrcHeader test)
    {
      DebugAssertError.Assert(test.RsrcType == RsrcType, "Assert()");
      DebugAssertError.Assert(test.RsrcId == RsrcId, "Assert()");
      DebugAssertError.Assert(test.RsrcSize == RsrcSize, "Assert()");
    }
  }
  //==============================================================
  public class OemInfo : BaseClass
  {
    public OemInfo()
    {
    }

    /// <summary>
    /// Values are converted with Convert, so a value that is out of range or not convertible throws
    /// here.
    /// </summary>
    public OemInfo(object a, object b, object c)
    {
      OemId = Convert.ToInt16(a);
      OemVers = Convert.ToUInt16(b);
      OemName = Convert.ToString(c);
    }

    public void Check(OemInfo test)
    {
      DebugAssertError.Assert(test.OemId == OemId, "Assert()");
      DebugAssertError.Assert(test.OemVers == OemVers, "Assert()");
      DebugAssertError.Assert(test.OemName.Equals(OemName), "Assert()");
    }

    public Int16 OemId { get; set; }
    public UInt16 OemVers { get; set; }
    public string OemName { get; set; }
    //-----------

    public override void ReadData(MessageBuffer message, ref int offset)
    {
      OemId = message.GetInt16(offset);
      offset += ShortSize;
      OemVers = message.GetUInt16(offset);
      offset += ShortSize;
      OemName = message.GetAStringFromaCStr(ref offset);
    }

    /// <summary>
    /// Adds one byte for the C-string terminator. For example, "ABC" gives 4.
    /// </summary>
    private int OemLength()
    {
      return OemName.Length + 1;
    }

    /// <summary>
    /// Body size without any pad byte. For example, "ABC" gives 2 + 2 + 4 = 8.
    /// </summary>
    public UInt16 MySize()
    {
      return (UInt16)(ShortSize + ShortSize + OemLength());
    }

    /// <summary>
    /// This overload yields no block and raises an assertion. OemhType writes the info through the
    /// ref overload below instead.
    /// </summary>
    public override void WritedData(out DataBlock data, int offset)
    {
      DebugAssertError.Assert0("Assert0()");
      data = null;
    }

    public void WritedData(
      ref UnmanagedMemory unData,
      ref int indexer)
    {
      unData.AddInt16(OemId, ref indexer);
      unData.AddInt16((Int16)OemVers, ref indexer);

      byte[] nameBytes = MessageBuffer.GetAcStr(OemName);
      int length = OemLength();
      unData.AddByteArray(nameBytes, length, ref indexer);
      // Pads to an even length. Starting at 8, the name "AB" takes 3 bytes after the two shorts,
      // ending at 15, so one zero byte brings it to 16.
      if ((indexer % 2) == 1)
      {
        unData.AddByte(0, ref indexer);
      }
    }
  }
  // ===============================================
  public class OemiType : RsrcHeader // ProductId = 1
  {
    //--------
    public OemiType()
    {
    }

    //--------

    public OemiType(
      object a,
      object b,
      object c)
    {
      UsbProductId = Convert.ToInt16(a);
      TypeString = Convert.ToString(b);
      UniString = Convert.ToString(c);
      // The type tag ResourceData dispatches on.
      RsrcType = ResourceData.OemiValue;
      RsrcId = 1;
      // 34 counts the 2-byte product id plus the 32-byte type field. The UTF-16 string adds 2
      // bytes per character plus the terminator, so "Hi" gives 34 + 6 = 40.
      RsrcSize = (UInt16)(34 + (UniString.Length + 1) * 2);
    }

    public void Check(OemiType test)
    {
      base.Check(test);
      DebugAssertError.Assert(test.UsbProductId == UsbProductId, "Assert()");
      DebugAssertError.Assert(test.TypeString.Equals(TypeString), "Assert()");
      DebugAssertError.Assert(test.UniString.Equals(UniString), "Assert()");
    }

    public Int16 UsbProductId { get; set; }
    public string TypeString { get; set; }
    public string UniString { get; set; }
    //-----------

    public override void ReadData(MessageBuffer message, ref int offset)
    {
      base.ReadData(message, ref offset);
      UsbProductId = message.GetInt16(offset);
      offset += ShortSize;
      // The type string sits in a fixed 32-byte field. Offset is reset to start + 32 whatever the
      // string's length, so UniString always begins at a fixed position.
      int startingOffset = offset;
      TypeString = message.GetAStringFromaCStr(ref offset);
      offset = startingOffset + 32;
      UniString = message.GetAStringFromaC16Str(ref offset);
    }

    /// <summary>
    /// Allocates offset + 34 + UTF-16 bytes + 8 header bytes. Writing begins at offset, so the
    /// bytes before it are reserved in the same buffer.
    /// </summary>
    public override void WritedData(out DataBlock data, int offset)
    {
      data = null;
      int indexer = offset;
      int size = (2 + 32) + indexer;
      byte[] unicodeBytes = Encoding.Unicode.GetBytes(UniString + "\0");
      size += unicodeBytes.Length;
      size += HeaderSize();
      UnmanagedMemory unData = new UnmanagedMemory(size);
      WritedHeader(ref unData, ref indexer);
      unData.AddInt16(UsbProductId, ref indexer);
      byte[] typeBytes = MessageBuffer.GetAcStr(TypeString);
      int length = 32;
      unData.AddByteArray(typeBytes, length, ref indexer);
      unData.AddByteArrayFromUnicode(unicodeBytes, unicodeBytes.Length, ref indexer);

      if ((indexer % 2) == 1)
      {
        unData.AddByte(0, ref indexer);
      }

      // The block size is the final indexer, so it includes the leading offset. For example,
      // offset 0 and "Hi" give 8 + 2 + 32 + 6 = 48.
      data = new DataBlock((Int16)indexer, unData.PtrToUnmanagedMemory);
    }
  }

  //==============================================================

  public class OemhType : RsrcHeader  // ProductId = 1
  {
    //--------
    public OemhType()
    {
    }

    public OemhType(
      object a,
      object b,
      object c)
    {
      // The body comes entirely from OemInfo, so the header size mirrors Info.MySize().
      Info = new OemInfo(a, b, c);

      RsrcType = ResourceData.OemhValue;
      RsrcId = 1;
      RsrcSize = Info.MySize();
    }

    public void Check(OemhType test)
    {
      base.Check(test);
      Info.Check(test.Info);
    }

    public OemInfo Info { get; set; }
    //-----------

    //-----------

    public override void ReadData(MessageBuffer message, ref int offset)
    {
      base.ReadData(message, ref offset);
      Info = new OemInfo();
      Info.ReadData(message, ref offset);
    }

    public override void WritedData(out DataBlock data, int offset)
    {
      data = null;
      int indexer = offset;
      int size = HeaderSize() + indexer;
      // The extra byte leaves room for the pad byte that OemInfo.WritedData may append.
      size += Info.MySize() + 1;
      UnmanagedMemory unData = new UnmanagedMemory(size);
      WritedHeader(ref unData, ref indexer);
      Info.WritedData(ref unData, ref indexer);
      data = new DataBlock((Int16)indexer, unData.PtrToUnmanagedMemory);
    }
  }
  //==============================================================
  public class ResourceData
  {
    public const string OemHresource = "OEMH";
    /// <summary>
    /// Packs the four characters with the first one in the highest byte: 'O','E','M','H' =
    /// 0x4F,0x45,0x4D,0x48 gives 0x4F454D48. This matches the tag that GetUInt32(0) reads when
    /// ResourceData parses a message.
    /// </summary>
    public const uint OemhValue = 'O' * 256 * 256 * 256 + 'E' * 256 * 256 + 'M' * 256 + 'H';
    public const string OemIresource = "OEMI";
    public const uint OemiValue = 'O' * 256 * 256 * 256 + 'E' * 256 * 256 + 'M' * 256 + 'I';
    public const string HsDIresource = "HsDI";
    public const uint HsDiValue = 'H' * 256 * 256 * 256 + 's' * 256 * 256 + 'D' * 256 + 'I';

    private enum ResourceType : Int32
    {
      NotSet,
      Oemh,
      Oemi,
      HsDi,
    }

    private readonly BaseClass _mResourceData;
    private readonly ResourceType _mResourceType;
    /// <summary>
    /// Keeps the raw tag even when no record class matched, and GetResource reports it.
    /// </summary>
    private readonly long _mType;

    //===========================================

    public ResourceData(MessageBuffer message)
    {
      // The first four bytes of a record are its type tag, which selects the record class. A tag
      // other than OEMI or OEMH leaves _mResourceData null and nothing is read.
      _mType = message.GetUInt32(0);
      int indexer = 0;
      switch (_mType)
      {
        case OemiValue:
          {
            _mResourceData = new OemiType();
            _mResourceType = ResourceType.Oemi;
          }
          break;
        case OemhValue:
          {
            _mResourceData = new OemhType();
            _mResourceType = ResourceType.Oemh;
          }
          break;
      }
      if (_mResourceData != null)
      {
        _mResourceData.ReadData(message, ref indexer);
      }
    }
    /// <summary>
    /// Builds a record from a type tag and three values. Any tag other than OEMI or OEMH leaves the
    /// resource null and the type NotSet, so GetName returns "Unknown" and GetBlockData returns
    /// null.
    /// </summary>
    public ResourceData(long type, object a, object b, object c)
    {
      _mType = type;

      switch (_mType)
      {
        case OemiValue:
          {
            _mResourceData = new OemiType(a, b, c);
            _mResourceType = ResourceType.Oemi;
          }
          break;
        case OemhValue:
          {
            _mResourceData = new OemhType(a, b, c);
            _mResourceType = ResourceType.Oemh;
          }
          break;
      }
    }

    public string GetName()
    {
      switch (_mResourceType)
      {
        case ResourceType.Oemi:
          return OemIresource;
        case ResourceType.Oemh:
          return OemHresource;
      }
      return "Unknown";
    }

    public BaseClass GetResource(out long type)
    {
      type = _mType;
      return _mResourceData;
    }

    /// <summary>
    /// Round-trip test: writes the record with an 8-byte leading offset and copies the unmanaged
    /// bytes into a managed array. It wraps them in a MessageBuffer with DataSize minus 8 as the
    /// length argument, then parses and compares them in Check.
    /// </summary>
    private void ExportTest()
    {
      DataBlock data;

      const int offset = 2 * 4;
      _mResourceData.WritedData(out data, offset);
      if (data == null)
      {
        DebugAssertError.Assert0("Assert0()");
        return;
      }

      byte[] messageData = new byte[(int)data.DataSize];
      Marshal.Copy(data.DataPtr, messageData, 0, (int)data.DataSize);
      MessageBuffer message = new MessageBuffer(messageData, (int)data.DataSize - offset);
      Check(message);
    }

    /// <summary>
    /// Parses the message into a new ResourceData and compares it field by field against this
    /// record, using the Check that matches the type.
    /// </summary>
    private void Check(MessageBuffer messge)
    {
      ResourceData resource = new ResourceData(messge);
      long test;
      switch (_mType)
      {
        case OemiValue:
          {
            (_mResourceData as OemiType).Check(resource.GetResource(out test) as OemiType);
          }
          break;
        case OemhValue:
          {
            (_mResourceData as OemhType).Check(resource.GetResource(out test) as OemhType);
          }
          break;
      }
    }

    /// <summary>
    /// Serializes with no leading offset; a null result means no record was built.
    /// </summary>
    public DataBlock GetBlockData()
    {
      if (_mResourceData == null)
      {
        return null;
      }
      DataBlock blockData;
      const int offset = 0;
      _mResourceData.WritedData(out blockData, offset);
      return blockData;
    }
  }
}
