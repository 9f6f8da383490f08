/*
 * Holds shared constants for data files: a scope identifier, a file format version, a limit on
 * sampling records and a header string.
 */
using System;

namespace InterfaceFactoryNS.HardWare
{
    public class DataFileAccess
    {   
        public static Guid ScopeRalvivo = new Guid("AF95C71C-D7BC-4ABD-8E3A-420E801C09DE");

        public const int FILEVERSION = 0x000c;
        public const int MAXRECORDS = 512;              // The maximum number of sampling records
        public const string ScopeFileHeader = "ralviVo, Sweeps 1, File format 01.00";
    }
}
