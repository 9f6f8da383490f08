/*
 * USB-side constants: descriptor keys that each pack four ASCII characters into one int,
 * connection-type flags, the codes that tag a message's parameter layout, and a list of hardware
 * families. Hex and decimal literals are mixed, so uniqueness has to be checked by converting the
 * values.
 */
using System;

namespace cylaRia.USB
{
    public enum DescriptorEnums
    {
        KNoKey = 0,
        /// <summary>
        /// Each key puts its first character in the top byte: with 'n' 0x6E, 'R' 0x52, 'A' 0x41 and
        /// 'M' 0x4D, this value is 0x6E52414D.
        /// </summary>
        KKeyRamSize = (('n' << 24) | ('R' << 16) | ('A' << 8) | 'M'),
        KKeyRomVersion = (('v' << 24) | ('R' << 16) | ('O' << 8) | 'M'),
        KKeyBoardId = (('e' << 24) | ('B' << 16) | ('r' << 8) | 'd'),
        KKeyCpuType = (('e' << 24) | ('C' << 16) | ('P' << 8) | 'U'),
        KKeyUsbType = (('e' << 24) | ('U' << 16) | ('S' << 8) | 'B'),
        KKeyUsbSpeed = (('n' << 24) | ('U' << 16) | ('S' << 8) | 'B'),
        KKeyCodeSerN = (('n' << 24) | ('C' << 16) | ('o' << 8) | 'd'),
        KKeyPLevel = (('v' << 24) | ('P' << 16) | ('a' << 8) | 't'),
        KKeyCanDisableUsb2 = (('b' << 24) | ('N' << 16) | ('U' << 8) | '2'),
        KKeyIsDebug = (('b' << 24) | ('D' << 16) | ('b' << 8) | 'g'),
        KKeyAdcPerChannel = (('b' << 24) | ('A' << 16) | ('D' << 8) | 'p'),
        KKeyIsBdmLoad = (('b' << 24) | ('B' << 16) | ('D' << 8) | 'M'),
        KIsUpdatedKey = (('b' << 24) | ('U' << 16) | ('p' << 8) | 'd'),
    }

    /// <summary>
    /// SingleEndedConn is 0, so HasFlag(SingleEndedConn) is true for every value; test single-ended
    /// by checking that no bits are set.
    /// </summary>
    [Flags]
    public enum ConnectionType
    {
        SingleEndedConn = 0,

        DifferentialConn = 0x01,
        DCsingleEnded = 0x02,
        DCdifferential = (DifferentialConn | DCsingleEnded),

        /// <summary>
        /// The masks are aliases of the single bits: (value &amp; DifferentialBitMask) != 0 detects
        /// 0x01 and DcOnlyBitMask detects 0x02, both set in DCdifferential 0x03.
        /// </summary>
        DifferentialBitMask = DifferentialConn,
        DcOnlyBitMask = DCsingleEnded
    } ;

    public enum DataSignature
    {
        ParamNoParams = 0,
        ParamInt16 = 0x01,
        /// <summary>
        /// Shares 0x01 with ParamInt16, so the two names compare equal.
        /// </summary>
        ParamInstance = 0x01,
        ParamLong32 = 0x02,
        ParamFloat32 = 0x03,
        ParamsTwoInt16 = 0x04,
        ParamsTwoLong32AndInt16 = 0x05,
        ParamsTwoLong32 = 0x06,
        ParamsTwoByte = 0x07,
        ParamsOneMemoryBlockV2 = 0x08,
        ParamsOneUnmanagedMemoryBlock = 0x09,
        ParamsLChannelList = 20,
        /// <summary>
        /// 0x16 is 22, which places it between ParamsLChannelList at 20 and Params_2XlChannelList
        /// at 23.
        /// </summary>
        ParamsChannelLList = 0x16,
        Params_2XlChannelList = 23,
        Params_2XlChannelList2Short = 24,
        ParamsTwoArrayInt16AndArrayLong32 = 25,
        MacLabDataType = 0x64,
        ParamSysInfoMsg = 500,
        ParamFatalErrorLogData = 501,
        ParamSerialNumber9 = 502,
        ParamSerialNumber31 = 503,
        /// <summary>
        /// 0x1f8 is 504, which continues the decimal run 500 to 503, so the codes from
        /// ParamSysInfoMsg through ParamAString15 (0x205, 517) form one unbroken sequence.
        /// </summary>
        ParamOemInfo = 0x1f8,
        ParamOemIndRsrc = 0x1f9,
        ParamI2CBytes = 0x1fa,
        ParamInstancelist = 0x1fb,
        ParamClassList = 0x1fc,
        ParamInSamplerInfo = 0x1fd,
        ParamOutSamplerInfo = 0x1fe,
        ParamGainList = 0x1ff,
        ParamBitSrcDesc = 0x200,
        ParamDgFilterInfo = 0x201,
        /// <summary>
        /// Blocks sent as they are: a raw I2C operation, an EEPROM read spec, a Xilinx segment;
        /// and a box name, a Pascal string of up to 15 characters.
        /// </summary>
        VarData = 0x202,
        ParamEEReadSpec = 0x203,
        ParamMoreData = 0x204,
        ParamAString15 = 0x205
    }

    public enum HardWareSupportE
    {
        All,
        MiniLab,
        BlueHardWare,
        Eureka,
        MiniChrom,
        ECorderS
    }
}
