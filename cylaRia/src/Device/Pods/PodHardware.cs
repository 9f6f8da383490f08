/*
 * Reads a pod's EEPROM over I2C through GetFeeeprom, detects pod changes and loads the full pod
 * description into an IsoPodManager. PodChanged and LoadNewPod both replace _mPodEeprom. The gain,
 * filter, name and multiplier calls delegate to that object, so one of these two methods must have
 * succeeded first. ReadData walks the EEPROM in 16-byte blocks, moving to the next segment after
 * each 256 bytes.
 */
using System;
using System.Collections.Generic;
using cylaRia.Device.FrontEnds.I2C;
using cylaRia.Device.Pods.PodControlsNS;
using cylaRia.Device.Pods.PodControlsNS.Code;
using cylaRia.Factory;
using InterfaceFactoryNS.HardWare;

namespace cylaRia.Device.Pods
{
// ReSharper disable once UnusedMember.Global
  public class PodHardware : I2CCommands, PodHardwareI
  {
    /// <summary>
    /// The header's SizeInPages is multiplied by this value to get the byte count for the full
    /// read. For example, 3 pages gives 384 bytes.
    /// </summary>
    private const int PageSize = 128;
    private readonly DeviceNumberType _mDeviceNumber;
    private PodConstants.PodErrorCodes _lastError;
    private int _lastChangeTick;

    private IsoPodManager _mPodEeprom;

    //-------------------------

    public PodHardware (ECorderEngineServices engine, DeviceNumberType deviceNumber)
      : base(engine)
    {
      _mDeviceNumber = deviceNumber;
      // The tick is started 1000 ms in the past so that the first PodChanged call is never
      // throttled.
      _lastChangeTick = Environment.TickCount - 1000;
    }

    public void SetError(PodConstants.PodErrorCodes error)
    {
      _lastError = error;
    }

    /// <summary>
    /// Reports false whether or not a header has been read.
    /// </summary>
    public bool HaveEeprom()
    {
      return false;
    }

    public void InitializationObject()
    {
      _mPodEeprom?.InitializationObject();
    }

    public IsoPodManager PodEeprom_Local()
    {
      return _mPodEeprom;
    }

    public object PodEeprom()
    {
      return _mPodEeprom;
    }


    /// <summary>
    /// Allows at most one check per 100 ms and returns NotChecked in between. It reads the 18-byte
    /// header and returns NoPod if any block fails. It then replaces _mPodEeprom with a header-only
    /// manager before comparing it with currentPod's manager.
    /// </summary>
    public PodState PodChanged(PodHardware currentPod = null)
    {
      int now = Environment.TickCount;
      // The unchecked subtraction survives TickCount wrapping. For example, with last =
      // int.MaxValue - 49 and now = int.MinValue + 50, the difference wraps to 100, so the check
      // proceeds.
      if (unchecked(now - _lastChangeTick) < 100)
      {
        return PodState.NotChecked;
      }
      _lastChangeTick = Environment.TickCount;
      
      var dataRead = new byte[18];
      bool retVal = ReadData(18, ref dataRead);

      if (retVal == false)
      {
        return PodState.NoPod; //failure
      }
      _mPodEeprom = new IsoPodManager(null, dataRead, PodDataType.Header);
      // IsoPodManager's == compares the header's product, hardware, configuration and vendor, so
      // the same kind of pod gives no change.
      if (currentPod != null && (currentPod.PodEeprom_Local() == _mPodEeprom))
      {
        return PodState.NoChange; // no change
      }
      
      
      return PodState.NewPodFound; // pod Changed.
    }

    public List<string> GetGainStringList(out int currentIndex)
    {
      return _mPodEeprom.GetGainStringList(out currentIndex);
    }

    public void SetGainIndex(int index)
    {
      _mPodEeprom.SetGainIndex(index);
    }

    public uint[] AvailableFilterArray(out int currentIndex)
    {
      return _mPodEeprom.GetFilterArray(out currentIndex);
    }

    public void SetFilterIndex(int index)
    {
      _mPodEeprom.SetFilterIndex(index);
    }

    public string Name()
    {
      return _mPodEeprom.Title;
    }

    public int GainMultiplier()
    {
      return _mPodEeprom.GainMultiplier();
    }

    /// <summary>
    /// Reads ceil(totalNumber / 16) blocks starting at segment 0xA0, address 0. For 300 bytes this
    /// is 19 blocks. After the sixteenth block the address reaches 256, so it resets to 0 and the
    /// segment becomes 0xA1. The last block copies only 12 bytes.
    /// </summary>
    private bool ReadData(int totalNumber, ref byte[] dataRead)
    {
      var dataInBlock = new byte[16];
      // Reads 16-byte blocks; a partial last block is read whole and only the needed bytes are
      // copied.
      int size = (totalNumber + 15)/16;
      ushort segment = 0xA0;
      ushort pageAddress = 0;

      bool retVal = true;

      for (int i = 0; i < size; i++)
      {
        retVal = GetFeeeprom(_mDeviceNumber, segment, pageAddress, ref dataInBlock, (ushort)16);
        if (retVal == false)
        {
          // Any failed block aborts the read. Earlier blocks may already have been copied into
          // dataRead.
          return false;
        }

        Array.Copy(dataInBlock,0,dataRead,i*16,Math.Min(16, totalNumber - i*16));
        pageAddress += 16;
        if (pageAddress >= 256)
        {
          pageAddress = 0;
          segment++;
        }
      }
      return retVal;
    }

    /// <summary>
    /// Loads the pod in two phases. It first reads the 18-byte header to learn the pod size, then
    /// reads that many bytes and builds a full-body manager bound to podControlsI. If the body read
    /// fails, _mPodEeprom stays the header-only manager.
    /// </summary>
    public bool LoadNewPod(IPodControlsI podControlsI)
    {
      var dataInBlock = new byte[18];


      
      bool retVal = ReadData(dataInBlock.Length, ref dataInBlock);
      if (retVal == false)
      {
        return false;
      }
   
      _mPodEeprom = new IsoPodManager(null, dataInBlock, PodDataType.Header);

      var header  = _mPodEeprom.GetHeader();
      // A header that cannot be parsed fails the load, but _mPodEeprom still holds the header-only
      // manager built just above.
      if (header == null)
      {
        return false;
      }
      
      int size  = header.SizeInPages*PageSize;
      var dataRead = new byte[size];
      retVal = ReadData(size, ref dataRead);
      if (retVal)
      {
        _mPodEeprom = new IsoPodManager(podControlsI, dataRead, PodDataType.FullBody);
      }
      return retVal;
    }
  }




}
