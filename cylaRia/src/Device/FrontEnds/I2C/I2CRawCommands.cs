/*
 * Builds raw IIC direct messages in unmanaged memory and sends them to front-end slots through the
 * engine with the SIicDirect action. The selected slot is recorded in a static field, so every
 * instance and subclass shares it. FeSelect sets it only on a clean reply and FeDeselect resets
 * it, which lets reads and writes skip the select message while the same slot stays selected.
 * Failed replies have their error code turned into text by ErrorMessage, and each transfer is
 * echoed as hex over UDP.
 */
using System;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using SolmeZa;
using cylaRia.Device.FrontEnds.Potentiostat;
using cylaRia.Factory;
using cylaRia.USB;

namespace cylaRia.Device.FrontEnds.I2C
{
  public class I2CRawCommands
  {
    /// <summary>
    /// Bytes written to a front end's base device address to drive its output high or low; the
    /// subclass's channel search toggles between them.
    /// </summary>
    protected const byte KHighOutputData = 0xef;
    protected const byte KLowOutputData = 0x7f;

    /// <summary>
    /// Byte widths used to size message blocks; the header, address and count fields are each 16
    /// bits wide.
    /// </summary>
    private const int SizeOf16Int = 2; 
    private const int SizeOf32Int = 4; 
    private const int DevAddrSize = 1; 
    private const int AtAddrSize  =  1; /* Used with EEPROM */

    /// <summary>
    /// Static, so one selection record is shared by all instances; KNoPod means no slot is
    /// currently selected.
    /// </summary>
    protected static DeviceNumberType MCurrentSelectedDevice = DeviceNumberType.KNoPod;

    protected ECorderEngineServices MECorderEngineServices = null;

    /// <summary>
    /// Slot count, used as the exclusive upper bound for slot numbers; it is 13 until a subclass
    /// constructor replaces it with the engine's value.
    /// </summary>
    protected int LastI2CSlotId = 13;

    /* For retrieving meta data, etc */
    public I2CRawCommands(ECorderEngineServices engine)
    {
      MECorderEngineServices = engine;
    }

    /* utility method to create an MessageType_ralviVo IIC message */
    protected UnmanagedMemory I2C_CreateMessageBlock(IicMessage iicInfo)
    {
      // The length starts with the 2-byte header. A select adds a 2-byte slot, and a read or write
      // adds 4 bytes of address and count plus NBytes of payload; a deselect is the header alone.
      var length = (short) SizeOf16Int /* data header field */;

      switch (iicInfo.IKind)
      {
        case IicOpType.IicSelect:
          length += sizeof (short);
          break;
        case IicOpType.IicIRead:
        case IicOpType.IicIWrite:
          length = (short) (length + SizeOf32Int + iicInfo.NBytes);
          break;
        case IicOpType.IicDeselect:
          break;
        default:
          DebugLogging.DebugWriteLine(IssueLevelE.L3PError,
                                      "Unknown message kind {0} in SendIICTypeToMacLab",
                                      iicInfo.IKind);
          break;
      }
      // Blocks are padded to an even length; for example, a 3-byte write gives 2 + 4 + 3 = 9,
      // which is rounded up to 10.
      if ((length & 1) != 0)
      {
        ++length;
      }

      var rval = new UnmanagedMemory(length);
      // Only the first header byte is written here, with the op kind; the second byte is left as
      // allocated.
      Marshal.WriteByte(rval.PtrToUnmanagedMemory, (byte) iicInfo.IKind);

      switch (iicInfo.IKind)
      {
        case IicOpType.IicSelect:
          // Written big-endian at offset 2, so slot 5 goes out as the bytes 00 05.
          short addr = IPAddress.HostToNetworkOrder((short) iicInfo.Addr);
          Marshal.WriteInt16(rval.PtrToUnmanagedMemory, 2, addr);
          break;

        case IicOpType.IicDeselect:
          break;

        case IicOpType.IicIRead:
        case IicOpType.IicIWrite:
          addr = IPAddress.HostToNetworkOrder((short) iicInfo.Addr);
          Marshal.WriteInt16(rval.PtrToUnmanagedMemory, 2, addr);

          var nBytes = IPAddress.HostToNetworkOrder((short) iicInfo.NBytes);
          Marshal.WriteInt16(rval.PtrToUnmanagedMemory, 4, nBytes);

          // For reads Data is null, so the payload space is only reserved; for writes NBytes bytes
          // are copied starting at offset 6.
          if (iicInfo.Data != null)
            Marshal.Copy(iicInfo.Data, 0, IntPtr.Add(rval.PtrToUnmanagedMemory, 6), (int) iicInfo.NBytes);
          break;

      }

      return rval;
    }

    // req mem 
    protected UnmanagedMemory I2C_CreateReadMessage(int chipAddr, short dataAddr, short howMuch)
    {
      // Four bytes: chip address, data address, then the big-endian count. The byte casts keep
      // only the low 8 bits of each address.
      var mem = new UnmanagedMemory(4);

      Marshal.WriteByte(mem.PtrToUnmanagedMemory, (byte) chipAddr);
      Marshal.WriteByte(mem.PtrToUnmanagedMemory, 1, (byte) dataAddr);

      var howMuchBigEndian = IPAddress.HostToNetworkOrder(howMuch);

      Marshal.WriteInt16(mem.PtrToUnmanagedMemory, 2, howMuchBigEndian);

      return mem;
    }

    /* request pointer to an array of bytes */
    private UnmanagedMemory Create_WriteMessage(int chipAddr, short dataAddr, short howMuch, byte[] dataPtr)
    {
      // The block is two address bytes followed by howMuch data bytes, so dataPtr must hold at
      // least howMuch bytes.
      var mem = new UnmanagedMemory(2 + howMuch);

      Marshal.WriteByte(mem.PtrToUnmanagedMemory, (byte) chipAddr);
      Marshal.WriteByte(mem.PtrToUnmanagedMemory, 1, (byte) dataAddr);

      for (var idx = 0; idx < howMuch; ++idx)
      {
        Marshal.WriteByte(mem.PtrToUnmanagedMemory, 2 + idx, dataPtr[idx]);
      }

      return mem;
    }

    /// <summary>
    /// Returns true and sets text when the code is in a known IIC range, and returns false with
    /// empty text otherwise. Codes -500 to -504 map to fixed direct-mode messages.
    /// </summary>
    protected bool ErrorMessage(PowerLabErrorCode errCode, out string errorMessage)
    {
      errorMessage = "";
      var iErrCode = (int) errCode;

      if (iErrCode <= -500 && iErrCode >= -504)
      {
        switch (errCode)
        {
          case PowerLabErrorCode.EIicNoAckA:
            errorMessage = "IIC direct; first byte not acked";
            break;
          case PowerLabErrorCode.EIicNoAckB:
            errorMessage = "IIC direct; second byte not acked ";
            break;
          case PowerLabErrorCode.EIicNoAckC:
            errorMessage = "IIC direct; third byte not acked";
            break;
          case PowerLabErrorCode.EIicNoAckD:
            errorMessage = "IIC direct; data byte not acknowledged";
            break;
          case PowerLabErrorCode.EIicRdBack:
            errorMessage = "IIC direct; write wouldn't read back";
            break;
        }
        return true;
      }

      // Codes from -607 to -512 are decoded by testing bits of their two's-complement value.
      if (!(iErrCode >= -607 && iErrCode <= -512))
      {
        return false;
      }
      if ((iErrCode & 0x40) != 0)
      {
        // The number shown is the offset from -512; for example, -548 has bit 0x40 set and reads
        // "IIC Timeout error: -36".
        errorMessage = "IIC Timeout error: " + (iErrCode + 512);
        return true;
      }
      // For example, -600 has low byte 0xA8: bit 0x40 is clear, bit 0x20 is set and the low five
      // bits are 0x08, which gives "Master error: timeout".
      var logErrorsBits = iErrCode & 0x1f;
      if ((iErrCode & 0x20) != 0)
      {
        // Bits are tested from the highest down, so only the highest set cause is reported.
        if ((logErrorsBits & 0x8) != 0)
          errorMessage = "Master error: timeout";
        else if ((logErrorsBits & 0x4) != 0)
          errorMessage = "Master error: In addressing";
        else if ((logErrorsBits & 0x2) != 0)
          errorMessage = "Master error: IIC didn't ACK";
        else if ((logErrorsBits & 0x1) != 0)
          errorMessage = "Master error: Lost arbitration";
      }
      else
      {
        if ((logErrorsBits & 0x10) != 0)
          errorMessage = "Slave error: SDA changed while SCL high";
        else if ((logErrorsBits & 0x8) != 0)
          errorMessage = "Slave error: timeout";
        else if ((logErrorsBits & 0x4) != 0)
          errorMessage = "Slave error: Other F/E addressing";
        else if ((logErrorsBits & 0x2) != 0)
          errorMessage = "Slave error: SCL stuck low";
        else if ((logErrorsBits & 0x1) != 0)
          errorMessage = "Slave error: bad start sequence";
      }

      // Still true when no cause bit is set; for example, -512 leaves the text empty.
      return true;
    }

    /* exposed functions */

    public void FeDeselect()
    {
      // A deselect carries no slot, only the header.
      var iicInfo = new IicMessage(IicOpType.IicDeselect);

      UnmanagedMemory dataBlock = I2C_CreateMessageBlock(iicInfo);
      MessageDataBlock receiveMessage = MECorderEngineServices.CreateAndSendMessageV2Local(ObjectClassId.ClContainer,
                                                                          ActionType.SIicDirect,
                                                                          new DataPairs(dataBlock,null,null,null,null,null));
      DebugAssertError.Assert(receiveMessage.NoErrors,@"Assert()");
      // No slot is selected now, so the next transfer selects its slot again.
      MCurrentSelectedDevice = DeviceNumberType.KNoPod;
    }
    /// <summary>
    /// Returns true only when an engine is present and the reply has no errors; only then is the
    /// slot recorded as selected.
    /// </summary>
    public bool FeSelect(DeviceNumberType device)
    {
      var iicInfo = new IicMessage(IicOpType.IicSelect, device);

      UnmanagedMemory dataBlock = I2C_CreateMessageBlock(iicInfo);
      // Slot numbers must be below the slot count; out of range stops in the debugger but is still
      // sent.
      if ((int) device < 0 || (int) device >= LastI2CSlotId)
      {
        System.Diagnostics.Debugger.Break();
      }
      var receiveMessage = MECorderEngineServices == null
                             ? null
                             : MECorderEngineServices.CreateAndSendMessageV2Local(ObjectClassId.ClContainer,
                                                                        ActionType.SIicDirect,
                                                                        new DataPairs(dataBlock, null, null, null, null, null));

      if (receiveMessage != null && receiveMessage.NoErrors)
      {
        MCurrentSelectedDevice = device;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Wraps one byte in an array and sends it with an explicit size of 1, which enables the length
    /// assert.
    /// </summary>
    public bool Send_I2C_Byte(DeviceNumberType device, DeviceAddressType address, byte data)
    {
      var rgData = new[] { data };

      return (Send_I2C_Bytes(device, address, rgData, 1));
    }

    /// <summary>
    /// Each byte becomes two lowercase hex digits, so 0xFF, 0x01 prints as "ff01".
    /// </summary>
    private void SendDebug(bool sending, DeviceNumberType device, DeviceAddressType address, byte[] data, int size)
    {
      var sb = new StringBuilder();
      foreach (var b in data)
        sb.Append(String.Format("{0:x2}", b));

      var dat = "IC2:" + (sending ? "Sending" : "Getting") + ": Device: " + device + " Address: " + address + " Data:" + sb + "\n";
      UdpSender.SendMessage(dat);
    }

    /// <summary>
    /// Logs first, refuses the internal EEPROM address, selects the slot if needed, then sends a
    /// write block. The result is true only for a non-null reply with no errors.
    /// </summary>
    public bool Send_I2C_Bytes(DeviceNumberType device, DeviceAddressType address, byte[] data, int size = -1)
    {
      SendDebug(true, device, address, data, size);

      if (address == DeviceAddressType.KInternalEeprom)
      {
        DebugAssertError.Assert0(@"Assert0()");
        return false;
      }

      // The caller should not be passing in a 'data' param of improper length.  Since 
      // the 'size' param is optional, a default value is used.  The implication for the
      // caller is that using the optional size param (which probably isn't needed) enables
      // the assert below.
      if (size > 0)
      {
        DebugAssertError.Assert(data.Length == size, @"Assert()");
      }

      // After FeDeselect the record is KNoPod, so the next transfer always sends a select first.
      if (MCurrentSelectedDevice != device && !FeSelect(device))
      {
        return false;
      }



      var iicInfo = new IicMessage(IicOpType.IicIWrite, address, data);

      UnmanagedMemory dataBlock = I2C_CreateMessageBlock(iicInfo);

      MessageDataBlock receiveMessage = MECorderEngineServices.CreateAndSendMessageV2Local(ObjectClassId.ClContainer,
                                                                          ActionType.SIicDirect,
                                                                          new DataPairs(dataBlock,null,null,null,null,null));

      if (receiveMessage != null && !receiveMessage.NoErrors)
      {
        var errorMessage = "";
        var errorCode = receiveMessage.GetDataPairs().GetPowerLabErrorCode();
        ErrorMessage(errorCode, out errorMessage);
      }
      return (receiveMessage != null && receiveMessage.NoErrors);
    }

    /// <summary>
    /// On success, data is the reply's byte array; on any failure it stays null. howMany is sent as
    /// the requested count.
    /// </summary>
    protected bool Get_IC2_Bytes(DeviceNumberType device, DeviceAddressType address, out byte[] data, int howMany)
    {
      data = null;

// ReSharper disable ConditionIsAlwaysTrueOrFalse
      if (MCurrentSelectedDevice != device && !FeSelect(device))
// ReSharper restore ConditionIsAlwaysTrueOrFalse
      {
        return false;
      }

      var iicInfo = new IicMessage(IicOpType.IicIRead, address, howMany);

      UnmanagedMemory dataBlock = I2C_CreateMessageBlock(iicInfo);
      MessageDataBlock receiveMessage = MECorderEngineServices.CreateAndSendMessageV2Local(
        ObjectClassId.ClContainer,
        ActionType.SIicDirect,
        new DataPairs(dataBlock, null, null, null, null, null));

      string errorMessage = "";
      if (receiveMessage != null && !receiveMessage.NoErrors)
      {
        var errorCode = receiveMessage.GetDataPairs().GetPowerLabErrorCode();
        ErrorMessage(errorCode, out errorMessage);
      }

      if (receiveMessage != null && receiveMessage.NoErrors)
      {
        data = receiveMessage.GetDataPairs().GetByteArray();
      }

      if (data != null)
      {
        // Only data that was actually received is logged.
        SendDebug(false, device, address, data, howMany);
      }

      return (receiveMessage != null && receiveMessage.NoErrors);
    }

    /// <summary>
    /// Returns the first received byte; dataOut stays 0 when the read fails.
    /// </summary>
    public bool Get_IC2_Byte(DeviceNumberType device, DeviceAddressType address, out byte dataOut)
    {
      var rgData = new byte[1];
      dataOut = 0;

      if (!Get_IC2_Bytes(device, address, out rgData, 1))
        return false;

      dataOut = rgData[0];
      return true;
    }
  }
}
