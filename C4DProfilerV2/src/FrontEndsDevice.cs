/*
 * Describes one front-end channel: its channel number, version, type, transport and capability
 * flags. Info builds a short label from these fields and leaves out the channel and version while
 * they still hold the -1 unset marker.
 */
using SolmeZa;
using System.Text;

namespace C4DProfilerV2
{
    public class FrontEndsDevice
    {
        const int NotSet = -1;
        public int chan { get; set; }
        public int ver { get; set; }

        public FrontEnds type { get; set; }
        public bool ZeroedRun { get; set; }
        public bool USBDDeivce { get; set; }

        public bool SysGainHeadExist { get; set; }

        public double MinFrequencySupported { get; set; }

        public FrontEndsDevice()
        {
            chan = NotSet;
            ver = NotSet;
            ZeroedRun = false;
        }

        /// <summary>
        /// The channel is printed one-based; for example C4D type, chan 0 and ver 3 give "C4D,
        /// Chan:1, Version:3, " with a trailing separator.
        /// </summary>
        public string Info()
        {
            StringBuilder s = new StringBuilder();

            s.Append(type.ToString() + ", ");
            if (chan != NotSet)
            {
                s.Append("Chan:" + (chan + 1) + ", ");
            }
            if (ver != NotSet)
            {
                s.Append("Version:" + ver + ", ");
            }
            return s.ToString();
        }
    }
}
