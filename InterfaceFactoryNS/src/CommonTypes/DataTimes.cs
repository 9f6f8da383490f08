/*
 * Pairs a DateTime value with a TimeFormat tag and a UTC flag, and offers static shortcuts to the
 * current UTC time and to DateTime.MinValue.
 */
using System;

namespace InterfaceFactoryNS.CommonTypes
{
    public class DataTimes
    {
        public enum TimeFormat
        {
            FromStartOfBlockE,
            TimeOfDayE
        }

        public DataTimes(TimeFormat format, DateTime time, bool utc)
        {
            MyDataTime = time;
            MyTimeFormat = format;
            UTC_On = utc;
        }
        public static DateTime GetUTcTimeNow
        {
            get { return DateTime.UtcNow; }

        }

        /// <summary>
        /// Reads the clock on every access; it does not return the stored MyDataTime.
        /// </summary>
        public DateTime currentValue {  get { return GetUTcTimeNow; } }

        public static DateTime GetMin { get { return DateTime.MinValue; } }

        public DateTime MyDataTime { get; set; }
        public TimeFormat MyTimeFormat { get; set; }

        private bool UTC_On;

    }

}
