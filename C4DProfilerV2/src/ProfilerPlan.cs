/*
 * Describes one profiler run: its start time, notes, run parameters and ordered list of samples,
 * all public so XmlSerializer stores them inside the profile file.
 */
using System;
using System.IO.Compression;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections.Generic;
using SolmeZa;

namespace C4DProfilerV2
{
    [Serializable]
    public class ProfilerPlan
    {
        public string StartTime { get; set; }
        public string Notes { get; set; }
        public C4DParameters c4dSettingsForRun { get; set; }


        public const string DateTimeOffsetFormatString = "yyyy-MM-ddTHH:mm:sszzz";

        public ProfilerPlan()
        {

        }

        public int Count()
        {
            return ProfilerData.Count;
        }

        public void SetStartTimeCurrentTime()
        {
            // DateTime.Now is local time, and the zzz part appends the local UTC offset, such as
            // +01:00.
            StartTime = DateTime.Now.ToString(DateTimeOffsetFormatString);
        }

        public List<ProfilerSample> ProfilerData = new List<ProfilerSample>();

    }
}
