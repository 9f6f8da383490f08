/*
 * Serialises one output-stream request into an unmanaged buffer wrapped in a DataBlock. Every
 * block starts with a 4-byte header of channel, source and filler byte. A procedure source adds a
 * 2-byte service id, and an AWG sample source adds a 4-byte byte count followed by each generator
 * sample. Multi-byte fields are written in network byte order.
 */
using System.Net;
using System.Runtime.InteropServices;
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;
using cylaRia.USB;
using SolmeZa;

namespace cylaRia.Services.OutPutServices
{
  public class SampleStream
  {
    private readonly IStimulusGenerator mStimulusGenerator;
    public SampleStream(StimulatorSourceType sourceType, ObjectInstanceId serviceId,
                        HardwareClientChannelIndex hChan, IStimulusGenerator stimulusGenerator = null)
    {
      // Channel and Proc are narrowed to ushort here and are written as signed shorts later.
      Channel = (ushort)hChan.Value;
      Source = sourceType;
      Proc = (ushort)serviceId;
      mStimulusGenerator = stimulusGenerator;
    }

    public DataBlock GetDataBlock()
    {
      // Six bytes hold the 4-byte header plus the 2-byte procedure id.
      int headerLen = 6;
      int mlen = headerLen;

      if (Source == StimulatorSourceType.AWGSample)
      {
        if (mStimulusGenerator == null)
        {
          DebugAssertError.Assert0EventMessage(EventE.OutpputStimulator, IssueLevelE.Warning,"SampleStream:: mStimulusGenerator === null");
        }

        int headerLenAWGSample = 8;
        if (mStimulusGenerator != null)
          mlen = mStimulusGenerator.TotalSamples * 2 + headerLenAWGSample;
      }

      UnmanagedMemory buffer = new UnmanagedMemory(mlen);
      int ptr = 0;

      //Chan - 2 bytes
      Marshal.WriteInt16(buffer.PtrToUnmanagedMemory, ptr, IPAddress.HostToNetworkOrder((short)Channel));
      ptr += 2;

      //Src - one byte
      Marshal.WriteByte(buffer.PtrToUnmanagedMemory, ptr, (byte)Source);
      ptr += 1;

      //Pos - 1 byte
      Marshal.WriteByte(buffer.PtrToUnmanagedMemory, ptr, FillerByte);
      ptr += 1;

      if (Source == StimulatorSourceType.ProcumBent)
      {
        //Proc - 2 bytes
        Marshal.WriteInt16(buffer.PtrToUnmanagedMemory, 4, IPAddress.HostToNetworkOrder((short)Proc));
      }
      else if (Source == StimulatorSourceType.AWGSample)
      {
        if (mStimulusGenerator != null)
        {
          int totalSamples = mStimulusGenerator.TotalSamples;

          // bytes to send
          Marshal.WriteInt32(buffer.PtrToUnmanagedMemory, ptr,IPAddress.HostToNetworkOrder(totalSamples * 2));
          ptr += 4;

          for (int i = 0; i < totalSamples; i++)
          {
            // ptr stays at 8 through the loop, so sample i lands at byte 8 + 2i.
            Marshal.WriteInt16(buffer.PtrToUnmanagedMemory,ptr + i * 2,IPAddress.HostToNetworkOrder(mStimulusGenerator.Sample(i)));
          }
        }
      }

      return new DataBlock((short)mlen, buffer.PtrToUnmanagedMemory);
    }


    public ushort Channel { get; set; }
    public StimulatorSourceType Source { get; set; }
    public byte FillerByte { get; set; }
    public ushort Proc { get; set; }
  }
}
