/*
 * Builds front-end discovery on top of the raw IIC layer. It reads the slot count and a slot's PIC
 * version, finds which analog input a front end drives, and reads its EEPROM. Block EEPROM reads
 * use the engine's SReadEe action and only run when the PIC version is at least 13.
 * EDaqeepromCheck falls back to writing an address and reading back over raw IIC. LoadFrontEnd
 * creates a driver from the low nibble of the version byte: type 3 uses the PIC version byte from
 * GetFeVersion and type 8 uses the EEPROM's name. Every call relies on the shared selected-slot
 * record from the base class.
 */
using System;
using System.Threading;
using cylaRia.Device.FrontEnds.C4D;
using cylaRia.Device.FrontEnds.Potentiostat;
using cylaRia.Factory;
using cylaRia.USB;
using SolmeZa;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;

namespace cylaRia.Device.FrontEnds.I2C
{
  public class I2CCommands : I2CRawCommands
  {
    /// <summary>
    /// Chip and data addresses sent with SReadEe; the first pair is read for type-3 front ends and
    /// the second for type-8.
    /// </summary>
    private const uint Fe24Lc024ChipAddr = 0x94;
    private const uint Fe24Lc024DataAddr = 0;
    private const uint Fe24Lc32ChipAddr = 0xA0;
    private const uint Fe24Lc32DataAddr = 0;
    // An EEPROM block reply starts with three 16-bit words: address high, address low and length.
    private const int EeDataHeaderSize = 6;

    public I2CCommands(ECorderEngineServices engine) : base(engine)
    {
      // For example, if the engine answers 12, the count becomes 13 and slots 0 to 12 are scanned.
      // With no engine or an error reply, 13 is kept.
      var msg = MECorderEngineServices == null ? null : MECorderEngineServices.CreateAndSendMessageV2Local(
        ObjectClassId.ClContainer,
        ActionType.SGetLastIicSlot,
        (DataPairs) null);

      // The slot count is one more than the last slot id the engine answers, otherwise 13 is used.
      LastI2CSlotId = (msg != null && msg.NoErrors) ? msg.GetDataPairs().GetElementOneInt32() + 1 : 13;
    }

    /// <summary>
    /// Exclusive upper bound for slot numbers in scans and range checks.
    /// </summary>
    public int TotalNumberOfPossibleDevices()
    {
      return LastI2CSlotId;
    }

    /// <summary>
    /// Returns 0 when the slot cannot be selected or the SGetIicVers reply is null or has errors. A
    /// 0 makes DoesFeBlock report non-blocking.
    /// </summary>
    private int GetPicVersion(DeviceNumberType device)
    {
      if (MCurrentSelectedDevice != device && !FeSelect(device))
        return 0;

      MessageDataBlock msg =
        MECorderEngineServices.CreateAndSendMessageV2Local(ObjectClassId.ClContainer, ActionType.SGetIicVers, (DataPairs) null);
      if (msg == null || msg.Errors()) return 0;
      return msg.GetDataPairs().GetElementOneInt32();
    }

    /* set's the device to either high or low (high is 0xef and low is 0x7f) */
    private void SetDeviceState(DeviceNumberType device, bool high)
    {
      // Each change is followed by a 10 ms pause before anything else runs.
      Send_I2C_Byte(device, DeviceAddressType.KMinDeviceAddress, high ? KHighOutputData : KLowOutputData);
      Thread.Sleep(10);
    }

    /// <summary>
    /// Drives the output high and samples analog inputs 1..n in turn. An input reading strictly
    /// between 2.0 and 10.0 is tested again with the output low. If it then reads strictly between
    /// -1.0 and 1.0, the front end drives that input and its zero-based index is returned, so
    /// server channel 3 gives 2. Otherwise the output is raised and the search goes on. If no input
    /// matches, HWChannelNotConnected's value is returned.
    /// </summary>
    protected int FindConnectedChannel(DeviceNumberType device)
    {
      var setHigh = true;
      var numAnalogIn = MECorderEngineServices.InputAnalogCount();

      SetDeviceState(device, setHigh);

      int foundAt = HardwareClientChannelIndex.HWChannelNotConnected.Value;
      for (var idx = 0; idx < numAnalogIn; idx++)
      {
        Thread.Sleep(25); //make sure enough time for reaction
        var data = MECorderEngineServices.GetASample(new HardwareServerChannelIndex(idx + 1));
        if ((data > 2.0) && (data < 10.0))
        {
          setHigh = false;
          SetDeviceState(device, setHigh); // now lower it  
          Thread.Sleep(25); //make sure enough time for reaction
          data = MECorderEngineServices.GetASample(new HardwareServerChannelIndex(idx + 1));
          if ((data > -1.0) && (data < 1.0))
          {
            foundAt = idx;
            break;

          }
          setHigh = true;
          SetDeviceState(device, setHigh); // now raise it back 
        }
      }
      // Whatever the outcome, the output is left low.
      setHigh = false;
      SetDeviceState(device, setHigh);
      return foundAt;
    }

    public bool GetFeeeprom(DeviceNumberType device, uint chipAddress, uint dataAddress, ref byte[] data, ushort bytes)
    {
      // GetPicVersion, called here, also selects the slot; PIC versions below 13 stop the read
      // before any EEPROM message is sent.
      if (!DoesFeBlock(device)) return false;

      if (MCurrentSelectedDevice != device && !FeSelect(device)) return false;

      var iicInfo = new IiceeMessage(chipAddress, dataAddress, bytes);

      var receiveMessage = MECorderEngineServices.CreateAndSendMessageV2Local(ObjectClassId.ClContainer,
                                                           ActionType.SReadEe,
        new DataPairs(iicInfo.GetDataBlock(), null, null, null, null, null));
      // Skips the reply's address and length words, then copies at most the smaller of the data
      // and the buffer; returns true even on a short reply.
      if (receiveMessage.Errors()) return false;

      Array.Copy(receiveMessage.GetDataPairs().GetByteArray(), EeDataHeaderSize, data, 0, Math.Min(receiveMessage.GetDataPairs().GetByteArray().Length - EeDataHeaderSize, data.Length));
      return true;
    }

    public bool GetFeeeprom(DeviceNumberType device, uint chipAddress, uint dataAddress, int offset, ref byte[] data, ushort bytes)
    {
      // Same check, select and SReadEe request as the other overload, but the bytes land from
      // offset onward.
      if (!DoesFeBlock(device)) return false;

      if (MCurrentSelectedDevice != device && !FeSelect(device)) return false;

      var iicInfo = new IiceeMessage(chipAddress, dataAddress, bytes);

      var receiveMessage = MECorderEngineServices.CreateAndSendMessageV2Local(ObjectClassId.ClContainer,
                                                           ActionType.SReadEe,
        new DataPairs(iicInfo.GetDataBlock(), null, null, null, null, null));
      if (receiveMessage.Errors())
        return false;

      // For example, a 10-byte reply with an 8-byte buffer and offset 4 copies min(4, 4) = 4 bytes
      // into data[4..7].
      var bytesRead = receiveMessage.GetDataPairs().GetByteArray();
      // The copy skips the reply's address and length words, starts at offset and is limited to
      // the space left after it.
      Array.Copy(bytesRead, EeDataHeaderSize, data, offset, Math.Min(bytesRead.Length - EeDataHeaderSize, data.Length - offset));
      return true;
    }

    /// <summary>
    /// Writes the 16-bit data address big-endian, so 0x0123 is sent as 01 23, then reads bytes back
    /// from the same chip address. A request of zero bytes returns false with no traffic.
    /// </summary>
    private bool GetFeeeprom2(DeviceNumberType device, DeviceAddressType chipAddress, ushort dataAddress, ref byte[] data, ushort bytes)
    {
      var rval = false;
      if (bytes > 0)
      {
        var addressBytes = new byte[2];

        addressBytes[0] = (byte) ((dataAddress & 0xFF00) >> 8);
        addressBytes[1] = (byte) (dataAddress & 0x00FF);

        if (!Send_I2C_Bytes(device, chipAddress, addressBytes, 2))
          return false;

        // Pause between setting the address and reading it back.
        Thread.Sleep(10);
        byte[] newData;
        rval = Get_IC2_Bytes(device, chipAddress, out newData, bytes);

        // Copies the smaller of the reply and the buffer; an empty or missing reply returns false
        // even if the read call succeeded.
        var length = newData == null ? 0 : Math.Min(newData.Length, data.Length);
        if (length == 0)
          return false;

        Array.Copy(newData, data, length);
      }
      return rval;
    }

    private bool DoesFeBlock(DeviceNumberType device)
    {
      var vers = GetPicVersion(device);

      // Versions below 13, including the 0 from a failed query, raise an assert and give false.
      if (vers < 13) DebugAssertError.Assert0(@"Assert0()");

      return (vers >= 13); //all pic fe's after version 13 are blocking 
    }

    /// <summary>
    /// Works on the currently selected slot and returns 0 if the base address does not answer. It
    /// probes addresses 1 to 6 and shifts right before each probe, setting bit 6 on each answer, so
    /// address i ends in bit i and bit 0 is always 1. For example, if only addresses 1 and 3
    /// answer, the result is 0x0B.
    /// </summary>
    protected byte GetFeVersion()
    {
      byte data;
      if (!Get_IC2_Byte(MCurrentSelectedDevice, DeviceAddressType.KMinDeviceAddress, out data))
        return 0;

      var buff = (byte) 0x40;

      for (var i = (byte) 1; i < 7; ++i)
      {
        buff >>= 1;

        if (Get_IC2_Byte(MCurrentSelectedDevice, (DeviceAddressType) i, out data))
          buff |= 0x40;
      }

      return buff;
    }

    /// <summary>
    /// Uses the low nibble of the version byte to pick the type. Only types 3 and 8 can yield a
    /// driver; the other listed types assert and return null, and nibbles 9 to 15 fall through to
    /// null. Any exception also gives null, and FindAttachedDevices then writes 0xff to that slot.
    /// </summary>
    protected FrontEndDriverBaseClass LoadFrontEnd(DeviceNumberType device, byte[] dataIn,
                                             HardwareClientChannelIndex hwChan)
    {
      FrontEndDriverBaseClass frontEnd = null;

      /* since we last looked for them, some devices don't have eeproms so we 
       * use the version byte to determine the front end type */
      var picVersion = dataIn[0];

      DebugLogging.DebugWriteLine(IssueLevelE.Info, @"Front end found at " + (int) device + @" with ID " + (picVersion & 0x0F));

      // inspect the version byte to look for a particular FE type
      try
      {
        switch (picVersion & 0x0F)
        {
          case 0: //ir_detector
            DebugAssertError.Assert0(@"Assert0()");
            return null;

          case 1: //flow
            DebugAssertError.Assert0(@"Assert0()");
            return null;

          case 2: //syringe pump
            DebugAssertError.Assert0(@"Assert0()");
            return null;

          case 3: //potentiostat
            {
              var data = new Byte[64];
              // Whether this 2-byte block read succeeds picks the branch. If it fails, the older
              // potentiostat kinds are built from GetFeVersion; if it succeeds, only kPicostatV2
              // yields a QuadStat.
              var canRead = GetFeeeprom(device, Fe24Lc024ChipAddr, Fe24Lc024DataAddr, ref data, (ushort) 2); // get the chip address and the data address

              if (canRead == false)
              {
                var picVers = GetFeVersion();

                switch ((PotentiostatVersion)picVers)
                {
                  case PotentiostatVersion.kPotentiostat:
                  case PotentiostatVersion.kPicostat:
                  case PotentiostatVersion.kPicostatV2:
                  case PotentiostatVersion.kPotentiostat2:
                  case PotentiostatVersion.kHighSpeedPot2:
                  case PotentiostatVersion.kPicostatRevC:
                    // The driver and its controller point at each other, and DeviceInitialization
                    // runs only after that link is set.
                    frontEnd = new PotentiostatFrontEndDriver(device, (PotentiostatVersion)picVers, @"Potentiostat", hwChan);

                    var tempCapabilities =
                      new PotentiostatCapabilities(FrontEndType.KPotentiostat, picVers, hwChan);

                    var feTemp =
                      new PotentiostatFrontEnd(frontEnd, MECorderEngineServices, hwChan, tempCapabilities);

                    frontEnd.FrontEndController = feTemp;
                    feTemp.DeviceInitialization();
                    break;

                  default:
                    DebugAssertError.Assert0(@"Assert0()");
                    break;
                }
              }
              else
              {
                var picVers = GetFeVersion();

                switch ((PotentiostatVersion)picVers)
                {
                  case PotentiostatVersion.kPicostatV2:
                    frontEnd = new QuadStat(device, picVers);
                    break;

                  default:
                    DebugAssertError.Assert0(@"Assert0()");
                    break;
                }
              }
            }
            break;

          case 4: //EA162
            DebugAssertError.Assert0(@"Assert0()");
            return null;

          case 5: //EA161
            DebugAssertError.Assert0(@"Assert0()");
            return null;

          case 6: //EA164
            DebugAssertError.Assert0(@"Assert0()");
            return null;

          case 7: //unsupported
            DebugAssertError.Assert0(@"Assert0()");
            return null;

          case 8: // Triplex
            // The name is overwritten through the out parameter. The driver comes back through the
            // ref argument, and the bool result is not checked here.
            var deviceName = @"ralviVo";
            EDaqeepromCheck(device, ref frontEnd, false, out deviceName, hwChan);
            break;
        }
      }
      catch
      {
        // Any exception while probing or building a driver leaves no front end for this slot.
        frontEnd = null;
      }

      return frontEnd;
    }

    /*******************************************************************
     * EDaqeepromCheck reads the front end's eeprom, checks the checksum
     * and creates the front end object that the eeprom describes.
     */
    private bool EDaqeepromCheck(DeviceNumberType device, 
      ref FrontEndDriverBaseClass frontEnd, 
      bool failureIsAnOption, 
      out string feNameOut, 
      HardwareClientChannelIndex hwChan)
    {
      feNameOut = "";

      var data = new Byte[255];

      // Deselecting clears the shared record, so the select that follows is always sent, even for
      // the slot already selected.
      FeDeselect();
      FeSelect(device);

      // The block read is tried first; the address-then-read sequence runs only if it fails,
      // including on PIC versions below 13.
      var succeeded = GetFeeeprom(device, Fe24Lc32ChipAddr, Fe24Lc32DataAddr, ref data, (ushort) data.Length) ||
                      GetFeeeprom2(device, DeviceAddressType.Fe24Lc32ChipAddr, 0, ref data, (ushort) data.Length);
      if (!succeeded)
      {
        return false;
      }

      // Cleared only after a successful read, so a failed read keeps the caller's value.
      frontEnd = null;

      var eeprom = new EDaqeeprom(data, 255);

      var checksumOk = eeprom.CheckTheChecksum();
      // A bad checksum on a non-blank EEPROM raises an event but does not stop the method; no
      // driver is created unless the checksum is good.
      if (!checksumOk && !eeprom.IsBlank())
      {
        DebugAssertError.Assert0EventMessage(EventE.KA2DNagt,IssueLevelE.L3PError,@"EDaqeepromCheck:Unsupported device attached");

        // always allow to continue so the fe corder can operate internal test acquisitions to test with the internal eeprom loopback enabled.
      }

      if (checksumOk)
      {
        var manufacturerName = @"Manu-Unknown";
        eeprom.GetManufacturer(ref manufacturerName);
        // A driver is created only when the manufacturer string matches exactly, and then the
        // device name picks the class.
        if (manufacturerName == @"ralviVo")
        {
          var frontendName = "Name-Unknown";
          if (eeprom.GetDeviceName(ref frontendName))
          {
            feNameOut = frontendName;
          }

          if (frontendName == @"Quad pH")
          {
            byte devicePicVersion;
            eeprom.GetDeviceVersion(out devicePicVersion);
            frontEnd = new PH(device, devicePicVersion);
          }
          else if (frontendName == @"Quad T")
          {
            frontEnd = new QuadT(device, 0);
          }
          else if (frontendName == @"Dual Picostat I")
          {
            byte devicePicVersion;
            eeprom.GetDeviceVersion(out devicePicVersion);
            frontEnd = new DualPicostatI(device, devicePicVersion);
          }
          else if (frontendName == @"Dual Picostat E")
          {
            byte devicePicVersion;
            eeprom.GetDeviceVersion(out devicePicVersion);
            frontEnd = new DualPicostatE(device, devicePicVersion);
          }
          else if (frontendName == @"QuadStat")
          {
            byte devicePicVersion;
            var picVersion = QuadStat.QuadStatVersion.KEa164RevC10mA;
            eeprom.GetDeviceVersion(out devicePicVersion);
            // Version 3 selects the 1 mA kind. Versions 1 and 2 and any other value keep the 10 mA
            // default, and version 1 also asserts.
            if (devicePicVersion == 2) picVersion = QuadStat.QuadStatVersion.KEa164RevC10mA;
            else if (devicePicVersion == 3) picVersion = QuadStat.QuadStatVersion.KEa164RevC1mA;
            else if (devicePicVersion == 1)
            {
              DebugAssertError.Assert0(@"Assert0()");
              picVersion = QuadStat.QuadStatVersion.KEa164RevC10mA;
            }
            frontEnd = new QuadStat(device, (byte) picVersion);
          }
          else if (frontendName == @"C4D")
          {
            byte devicePicVersion;
            eeprom.GetDeviceVersion(out devicePicVersion);
            frontEnd = new C4DDriver(device, devicePicVersion);
          }
          else if (frontendName == @"Dynamic Load")
          {
            frontEnd = new DynamicLoad(device);
          }
          else if (frontendName == @"ER467" || frontendName == @"ER466" || frontendName == @"EA163" ||
                   frontendName == @"EA165")
          {
            byte devicePicVersion;
            eeprom.GetDeviceVersion(out devicePicVersion);

            var picVersion = PotentiostatVersion.kHighSpeedPot2;

            // EA163 version 2 maps to kEA163v2, and any other version stays kHighSpeedPot2. ER466
            // version 2 maps to revB, and anything else to revA. ER467 and EA165 have fixed kinds.
            if (frontendName == @"EA163")
            {
              picVersion = PotentiostatVersion.kHighSpeedPot2;

              if (devicePicVersion == 2) picVersion = PotentiostatVersion.kEA163v2;
            }
            else if (frontendName == @"ER466")
            {
              switch (devicePicVersion)
              {
                default:
                case 1: picVersion = PotentiostatVersion.kER466revA; break;
                case 2: picVersion = PotentiostatVersion.kER466revB; break;
              }

            }
            else if (frontendName == @"ER467")
            {
              picVersion = PotentiostatVersion.kER467;
            }
            else if (frontendName == @"EA165")
            {
              picVersion = PotentiostatVersion.kEA165;
            }


            // Built and linked to its controller the same way as the type-3 path.
            frontEnd = new PotentiostatFrontEndDriver(device, picVersion, frontendName, hwChan);

            var capabilities = new PotentiostatCapabilities(FrontEndType.KPotentiostat, (byte)picVersion, hwChan);

            var feTemp = new PotentiostatFrontEnd(frontEnd, MECorderEngineServices, hwChan, capabilities);
            frontEnd.FrontEndController = feTemp;
            feTemp.DeviceInitialization();
            }
        }
      }
      // True only when one of the recognised names produced a driver.
      return frontEnd != null;
    }
  }
}
