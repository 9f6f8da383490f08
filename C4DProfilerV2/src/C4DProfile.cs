/*
 * Holds a list of profiler runs plus two optional indexes into it, the current run (A) and a
 * comparison run (B), each -1 when unset, and saves or loads the whole object as XML inside a raw
 * Deflate stream. Runs are appended through AddNewRun, which moves any pending notes onto the new
 * run and can make it current. DeleteRun shifts both indexes so they keep pointing at the same
 * runs. CreateFromFile and SaveToFile form the load/save pair: both run XmlSerializer over
 * DeflateStream, so the file is bare Deflate data rather than a zip or gzip container.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;
using SolmeZa;

namespace C4DProfilerV2
{
    [Serializable]
    public class C4DProfile
    {
        public VersionInfo VersionC4D=new VersionInfo();

        /// <summary>
        /// Public so XmlSerializer writes it; scanB and currentSelection are positions in this
        /// list.
        /// </summary>
        public List<ProfilerPlan> mRuns = new List<ProfilerPlan>();

        /// <summary>
        /// Index of the comparison run, or -1 for none; it is set from the current selection by
        /// SetA2B and cleared by ClearB.
        /// </summary>
        public int scanB = NotSelected;
        public int currentSelection = NotSelected;

        public string notesForNextRun = "";
        private const int NotSelected = -1;

        /// <summary>
        /// SaveToFile fills this just before serializing, so the parameters travel inside the saved
        /// file.
        /// </summary>
        public C4DParameters c4DSettingForSaving;

        public string C4DSerialNumber = "";

        /// <summary>
        /// Returns the same run as GetCurrentSelection. A non-negative index is not range-checked
        /// here, so an index past the end makes the list indexer throw.
        /// </summary>
        public ProfilerPlan GetA()
        {
            if (currentSelection == NotSelected) return null;
            return mRuns[currentSelection];
        }

        public ProfilerPlan GetCurrentSelection()
        {
            if (currentSelection == NotSelected) return null;
            return mRuns[currentSelection];
        }

        public int GetTotalRuns()
        {
            return mRuns.Count;
        }

        /// <summary>
        /// An out-of-range index raises the debug assert in IndexCheck and then returns null
        /// instead of throwing.
        /// </summary>
        public ProfilerPlan GetIndex(int index)
        {
            if (!IndexCheck(index)) return null;
            return mRuns[index];
        }

        public void SetA2B()
        {
            // With no current run, any existing B choice is kept unchanged.
            if (currentSelection == NotSelected) return;
            scanB = currentSelection;
        }

        private bool IndexCheck(int index)
        {
            int n = mRuns.Count;
            if (index < 0 || index >= n)
            {
                SolmeZa.DebugAssertError.Assert0("Assert0()");
                return false;
            }
            return true;
        }

        public void AddNewRun(ProfilerPlan x, bool SetA, string settingString)
        {
            // Pending notes are attached to this run and then cleared, so each note text reaches
            // exactly one run.
            x.Notes = notesForNextRun;
            notesForNextRun = "";
            mRuns.Add(x);
            // With SetA false the current selection stays where it was.
            if (SetA) currentSelection = mRuns.Count - 1;
        }

        public ProfilerPlan GetB()
        {
            if (scanB == NotSelected) return null;
            return mRuns[scanB];
        }


        /// <summary>
        /// Remaps an index after the run at delRun is removed. For example, when deleting run 2, an
        /// index of 2 becomes -1, an index of 4 becomes 3 and an index of 1 stays 1. An unset index
        /// of -1 is below any valid delRun and so stays -1.
        /// </summary>
        private int reduceByOne(int delRun, int value)
        {
            if (delRun == value)
            {
                return -1;
            }
            if (value > delRun)
            {
                if (value - 1 >= 0)
                {
                    return value - 1;
                }
                return -1;
            }
            return value;
        }

        public void DeleteRun(int run)
        {
            // An invalid index leaves the list and both selections untouched.
            if (!IndexCheck(run)) return;
            scanB = reduceByOne(run, scanB);
            currentSelection = reduceByOne(run, currentSelection);
            mRuns.RemoveAt(run);
        }

        public bool Empty()
        {
            return mRuns.Count == 0;
        }

        public void Clear()
        {
        }
        public void ClearB()
        {
            scanB = NotSelected;
        }

        public void NewRun(string settingString)
        {
            AddNewRun(new ProfilerPlan(), true, settingString);
        }

        public static C4DProfile CreateFromFile(string filename)
        {
            // A missing file gives null, but a corrupt or non-matching file makes Deserialize
            // throw, and that exception is not caught here.
            if(!File.Exists(filename)) return null;

            using (FileStream fs1 = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                using (DeflateStream compressionStream = new DeflateStream(fs1, CompressionMode.Decompress))
                {
                    XmlReaderSettings textReaderSettings = new XmlReaderSettings();
                    textReaderSettings.IgnoreComments = true;
                    textReaderSettings.IgnoreWhitespace = true;

                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(C4DProfile));
                    // The XML is read straight from the decompressing stream, so the file must
                    // hold exactly what SaveToFile writes.
                    return (C4DProfile)xmlSerializer.Deserialize(compressionStream);


                }
            }

        }

        /// <summary>
        /// Only IOException is caught and shown to the user, and then false is returned;
        /// serialization errors propagate.
        /// </summary>
        public bool SaveToFile(String filenameZip, C4DParameters c4DSettings)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(filenameZip);
                DirectoryInfo directory = fileInfo.Directory;
                // Creates the folder first, so File.Create does not fail on a missing path.
                if (!directory.Exists) directory.Create();
                c4DSettingForSaving = c4DSettings;

                // Setup the Output type
                XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
                xmlWriterSettings.Indent = true;
                xmlWriterSettings.NewLineOnAttributes = true;
                // File.Create overwrites any existing file with the same name.
                using (FileStream fs1 = File.Create(filenameZip))
                {
                    using (DeflateStream compressionStream = new DeflateStream(fs1, CompressionMode.Compress))
                    {
                        XmlWriter xmlWriter = XmlWriter.Create(compressionStream, xmlWriterSettings);
                        XmlSerializer xmlSerializer = new XmlSerializer(typeof(C4DProfile));
                        xmlSerializer.Serialize(xmlWriter, this);
                        // Closing the writer flushes its buffered XML into the compression stream
                        // before the using blocks dispose it; otherwise the file could end up
                        // truncated.
                        xmlWriter.Close();
                        xmlWriter = null;

                    }
                }
                return true;
            }
            catch (System.IO.IOException exp)
            {
                MessageBox.Show(exp.Message);
                return false;
            }
        }

    }
}
