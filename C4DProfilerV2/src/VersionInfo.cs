/*
 * Version header saved with each profile; these defaults apply to a new profile and are
 * overwritten by the stored values when a file is read back.
 */
using System;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Windows.Forms;
using SolmeZa;

namespace C4DProfilerV2
{
    [Serializable]
    public class VersionInfo
    {
        public double FileVersion = 0.3;
        public int UnAllocated = 0;
        public string FileNotes = "";

        public VersionInfo()
        {

        }

    }
}
