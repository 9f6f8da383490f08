/*
 * Declares the QuadStat front-end driver, which holds the per-revision register addresses,
 * control-bit masks, gain-range limits and DAC constants that its hardware revisions need. The
 * constructor only passes the device number, version byte, fixed name and QuadStat front-end type
 * to the base class, with the channel marked as not connected.
 */
using System;

using cylaRia.Device.FrontEnds.I2C;
using HardWareSettings;


namespace cylaRia.Device.FrontEnds
{
    // The Quadstat front end
    public class QuadStat : FrontEndDriverBaseClass
    {
        /// <summary>
        /// Version numbers start at 1, and each value selects one hardware revision with its own
        /// set of addresses, bits and gain range below.
        /// </summary>
        public enum QuadStatVersion
        {
            KEa164RevA = 1,
            KEa164RevC10mA = 2,
            KEa164RevC1mA = 3,
            KEa164Mk2A = 4
        }

        // churn on some of the digital outputs
        public const Byte RevAQuadG10Bit = 0x02;
        /// <summary>
        /// Each RevA control bit is a single bit, so bits can be combined with OR and tested with
        /// AND. The same bit position has different meanings on RevC and Mk2A.
        /// </summary>
        public const Byte RevAQuadG100Bit = 0x01;
        public const Byte RevAQuadCurrentOffsetEnableBit = 0x04;
        public const Byte RevAQuadMul1KDisableBit = 0x08;
        public const Byte RevAQuadStandbyBit = 0x10;
        public const Byte RevAcQuadOlClearBit = 0x20;
        public const Byte RevAc2AQuad10HzFilterSelectBit = 0x40;
        public const Byte RevAQuadVoltageOffsetEnableBit = 0x80;

        /// <summary>
        /// RevC bits share positions with RevA bits but mean different things; for example, 0x01 is
        /// G100 on RevA and current offset enable here.
        /// </summary>
        public const Byte RevCQuadCurrentOffsetEnableBit = 0x01;
        public const Byte RevCQuadStandbyBit = 0x10;
        public const Byte RevCQuadVoltageOffsetEnableBit = 0x80;
        public const Byte RevCQuadWeDisconnectBit = 0x02;
        public const Byte RevCQuadEinDisconnectBit = 0x04;

        /// <summary>
        /// Gain-related RevA bits: 0x02 + 0x01 + 0x08 = 0x0B. The bits are distinct, so the sum
        /// equals their OR.
        /// </summary>
        public const Byte RevAQuadMul1KGmask = (RevAQuadG10Bit + RevAQuadG100Bit + RevAQuadMul1KDisableBit + 0); // 11

        public const Byte RevCg100Bit = 0x01;
        public const Byte RevCg10Bit = 0x02;
        public const Byte RevC1KBit = 0x04;
        public const Byte RevCNot10MBit = 0x08;
        /// <summary>
        /// Covers all four RevC gain bits of control 1: 0x01 + 0x02 + 0x04 + 0x08 = 15.
        /// </summary>
        public const Byte RevCGainMaskCtrl1 = (RevCg100Bit + RevCg10Bit + RevC1KBit + RevCNot10MBit); // 15
        /// <summary>
        /// Has the same value, 0x08, as RevCNot10MBit but belongs to control register 2, hence the
        /// separate mask.
        /// </summary>
        public const Byte RevCNot100KBit = 0x08;
        public const Byte RevCGainMaskCtrl2 = (RevCNot100KBit); // 8

        /// <summary>
        /// RevA places its control registers at 0 and 3, while RevC and Mk2A use 0, 1 and 2.
        /// </summary>
        public const Byte RevAQuadCtrl0Address = 0x00;
        public const Byte RevAQuadCtrl1Address = 0x03;
        public const Byte RevCQuadCtrl0Address = 0x00;
        public const Byte RevCQuadCtrl1Address = 0x01;
        public const Byte RevCQuadCtrl2Address = 0x02;
        public const Byte Mk2ACtrl0Address = 0x00;
        public const Byte Mk2ACtrl1Address = 0x01;
        public const Byte Mk2ACtrl2Address = 0x02;

        /// <summary>
        /// QuadDacAddress and ProbeQuadDacAddress below hold the same value, 0x94.
        /// </summary>
        public const Byte QuadDacAddress = 0x94;     // 148  // set the DAC
        public const Byte QuadDaciOutCoarseTr = 0x00;
        public const Byte QuadDaciOutFineTrLoad = 0x22; // 34
        public const Byte QuadDacvOutCoarseTr = 0x04;
        public const Byte QuadDacvOutFineTrLoad = 0x26;

        public const Byte KRevAQuadMinGainRange = 0x11;  // 17
        public const Byte KRevAQuadMaxGainRange = 0x22;  // 34 

        /// <summary>
        /// Per-revision gain range limits, in hex with decimals alongside; for example, RevC 10mA
        /// spans 14 to 34 and Mk2A spans 14 to 40.
        /// </summary>
        public const Byte KRevCQuadMinGainRange10mA = 0x0E;  // 14;
        public const Byte KRevCQuadMaxGainRange10mA = 0x22;  // 34 

        public const Byte KRevCQuadMinGainRange1mA = 0x11;  // 17;
        public const Byte KRevCQuadMaxGainRange1mA = 0x25;  // 37 

        public const Byte KMk2AQuadMinGainRange = 0x0E;  // 14;
        public const Byte KMk2AQuadMaxGainRange = 0x28;  // 40 


        private const int RevAQuadDefaultGain = KRevAQuadMinGainRange;
        /// <summary>
        /// The RevC 10mA default of 17 sits above its minimum of 14, whereas the other revisions
        /// default to their minimum.
        /// </summary>
        private const int RevCQuadDefaultGain10mA = 0x11;  // 17
        private const int RevCQuadDefaultGain1mA = KRevCQuadMinGainRange1mA;
        private const int Mk2AQuadDefaultGain = KMk2AQuadMinGainRange;

        public const Byte Mk2AG10 = 0x02;
        public const Byte Mk2AG100 = 0x01;
        public const Byte Mk2ANot1K = 0x04;
        public const Byte Mk2ANotAnyOf1M10K1K = 0x08;
        public const Byte Mk2AStandbyOn = 0x10;
        public const Byte Mk2AOlClear = 0x20;
        public const Byte Mk2AEOffsetEnable = 0x80;

        /// <summary>
        /// Mk2A control 2 bits. Mk2ANot10K reuses 0x08, and Mk2AGainMaskCtrl2 isolates it for this
        /// register.
        /// </summary>
        public const Byte Mk2AIOffsetEnable = 0x01;
        public const Byte Mk2ACeDisconnect = 0x02;
        public const Byte Mk2AEInDisconnect = 0x04;
        public const Byte Mk2ANot10K = 0x08;
        public const Byte Mk2AHighStabOff = 0x10;
        public const Byte Mk2AGainMaskCtrl1 = (Mk2AG100 + Mk2AG10 + Mk2ANot1K + Mk2ANotAnyOf1M10K1K); // 15
        public const Byte Mk2AGainMaskCtrl2 = (Mk2ANot10K); // 8

        private const float QuadDefaultFilterHz = 0.0f;

        private const Int64 KMax1Dac = 0xFFF;           // 4095L;
        /// <summary>
        /// (0xFFF + 1) / 2 = 2048, the midpoint of a 0 to 4095 DAC range.
        /// </summary>
        private const Int64 KHalfMax1Dac = (KMax1Dac + 1) / 2;   // 2048L;

        /// <summary>
        /// Fine DAC step counts differ per revision: 109 for RevA, 110 for RevC and 100 for Mk2A.
        /// </summary>
        private const int KRevANumFineDacSteps = 109;
        private const int KRevCNumFineDacSteps = 110;
        private const int KMk2ANumFineDacSteps = 100;

        private const int KFilterFreq = 10;
        private const int KFilterSettleTime = 200;

        public const int ProbeQuadDacAddress = 0x94;  // 148;  // set the DAC
        public const int ProbeQuadDaciOutCoarse = 0x00;

        public const string Name = "QuadStat";

        public QuadStat(DeviceNumberType device, byte version)
            : base(
                device,
                version,
                Name,
                InterfaceFactoryNS.HardWare.FrontEndType.QuadStat,
                InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex.HWChannelNotConnected)
        {
        }
    }
}
