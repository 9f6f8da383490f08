namespace InterfaceFactoryNS.HardWare
{
    public class SamplingInfo
    {
        /// <summary>
        /// 4 * 1023 gives 4092 bytes, not a power of two.
        /// </summary>
        public const int BLOCKSIZE = 4*1023;            // block of 4092 bytes
    }
}
