/*
 * Plain holder pairing a uint Name with 16-bit Version and Instances fields.
 */
using System;
using InterfaceFactoryNS.CommonTypes;
using SolmeZa;

namespace cylaRia.Services
{
    public class EcorderClassinfo
    {
        public uint Name;
        public UInt16 Version;
        public UInt16 Instances;
    }
}
