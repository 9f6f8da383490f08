/*
 * Holds error codes as unsigned 16-bit values, each the two's-complement reading of the negative
 * code in its trailing comment, so a raw 16-bit value can be compared directly.
 */
namespace cylaRia.USB
{
    public enum PowerLabErrorCodeOld
    {
        ENoErr = 0,

        /// <summary>
        /// 65536 - 128 = 65408, the same bits as (ushort)(short)-128; every other entry follows the
        /// same rule except ENoSuchOption, which is written as a negative number.
        /// </summary>
        ENotApplicable = 65408, // -128
        ERangeErr = 65336, // -200
        ENoSuchClass = 65285, // -251
        ENoSuchInstance = 65279, // -257

        EIicNoAckA = 65036, // -500
        ENoComprende = 63535, // -2001
        EBadChannel = 63533, // -2003
        ENoAuthority = 63532, // -2004
        EInUse = 63531, // -2005

        ETooFast = 63529, // -2007
        EBadNChans = 63527, // -2009
        EParamRange = 63513, // -2023
        EIsSampling = 63502, // -2034
        ENotOutputGen = 63499, // -2037

        EBadInterval = 63483, // -2053
        EBadQuanta = 63482, // -2054
        ENoSuchOption = -2058,
        ENoSuchKey = 62534, // -3002

        ENoSuchRsrc = 62524, // -3012
        EBadDataSize = 62484 // -3052
    }

}
