using System;

namespace InterfaceFactoryNS
{
    public class StringFormats
    {
        /// <summary>
        /// The default DateTime string conversion
        /// </summary>
        public static string DateTimeSecond = "dd/MM/yy H:mm:ss.FFF";

        /// <summary>
        /// The default number presisition format
        /// </summary>
        public static short NumberOfDecimalPlaces = 6;

        /// <summary>
        /// The default number of significant digits according to magnitude for mouse cursors
        /// </summary>
        public static short DefaultMouseCursorSignificantDigits = 4;
    }
}
