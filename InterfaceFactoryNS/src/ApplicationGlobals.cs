using System;
using System.Collections.Generic;
using System.Drawing;
using InterfaceFactoryNS;
using InterfaceFactoryNS.CommonTypes;

namespace InterfaceFactoryNS
{
    public class GString
    {
        public const string Scan = "Scan";
        public const string Channel = "Channel";
        public const string Voltage = "Volt";
        public const string VoltageShort = "V";
        public const string Time = "Time";
        public const string TimeShort = "t";
        public const string GainNoneAvaiable = "No Avaiable Gains";
        public const string Delta = "Δ";    //this is the alt+0916 greek uppercase delta
    }
    /// <summary>
    /// Contains miscellaneous constants for this application
    /// </summary>
    public class ApplicationGlobals
    {
        #region Used for settings

        public enum MyChartDashStyle
        {
            NotSet,
            Dot,
            Solid,
        }

        /// <summary>
        /// Values outside the enum fall back to "Not Set".
        /// </summary>
        public static string GetStylesString(MyChartDashStyle style)
        {
            switch (style)
            {
                case MyChartDashStyle.NotSet:
                    return "Not Set";
                case MyChartDashStyle.Dot:
                    return "Dot";
                case MyChartDashStyle.Solid:
                    return "Solid";
            }

            return "Not Set";
        }

        public static List<string> StyleString()
        {
            var styles = new List<string>();
            // The list follows enum order, so index i names the style with value i.
            foreach (MyChartDashStyle style in (Enum.GetValues(typeof(MyChartDashStyle))))
            {
                styles.Add(GetStylesString(style));
            }

            return styles;
        }


        /// <summary>
        /// Tthe color enums
        /// </summary>
        public enum ColorListE
        {
            /// <summary>
            /// The values are contiguous from 0, so a value doubles as an index into
            /// ChartColourList and ChartColourString. Keep them in step.
            /// </summary>
            Blue = 0,
            LightBlue = 1,
            Green = 2,
            Red = 3,
            DarkCyan = 4,
            Cyan = 5,
            DarkGray = 6,
            LightGray = 7,
            Brown = 8,
            Purple = 9,
            LightGreen = 10,
            DarkOrange = 11,
            Orange = 12,
            Yellow = 13,
            Tan = 14,
            Pink = 15,
            Black = 16
        }

        /// <summary>
        /// If we have a color we can return the color
        /// </summary>
        /// <param name="color">the enumerator</param>
        /// <returns>the real color</returns>
        public static Color GetColor(ColorListE color)
        {
            switch (color)
            {
                case ColorListE.Blue:
                    return Color.Blue;
                case ColorListE.LightBlue:
                    return Color.LightBlue;
                case ColorListE.Green:
                    return Color.Green;
                case ColorListE.Red:
                    return Color.Red;
                case ColorListE.DarkCyan:
                    return Color.DarkCyan;
                case ColorListE.Cyan:
                    return Color.Cyan;
                case ColorListE.DarkGray:
                    return Color.DarkGray;
                case ColorListE.LightGray:
                    return Color.LightGray;
                case ColorListE.Brown:
                    return Color.Brown;
                case ColorListE.Purple:
                    return Color.Purple;
                case ColorListE.LightGreen:
                    return Color.LightGreen;
                case ColorListE.DarkOrange:
                    return Color.DarkOrange;
                case ColorListE.Orange:
                    return Color.Orange;
                case ColorListE.Yellow:
                    return Color.Yellow;
                case ColorListE.Tan:
                    return Color.Tan;
                case ColorListE.Pink:
                    return Color.Pink;
                case ColorListE.Black:
                    return Color.Black;
            }

            // Unknown values give pink, the same as the Pink entry.
            return Color.Pink;   //Defult color is pink as you can see it
        }

        /// <summary>
        /// Gets a string version of the color name
        /// </summary>
        /// <param name="color">an enum that can be turned into a color</param>
        public static string GetColorString(ColorListE color)
        {
            switch (color)
            {
                case ColorListE.Blue:
                    return "Blue";
                case ColorListE.LightBlue:
                    return "Light Blue";
                case ColorListE.Green:
                    return "Green";
                case ColorListE.Red:
                    return "Red";
                case ColorListE.DarkCyan:
                    return "Dark Cyan";
                case ColorListE.Cyan:
                    return "Cyan";
                case ColorListE.DarkGray:
                    return "Dark Gray";
                case ColorListE.LightGray:
                    return "Light Gray";
                case ColorListE.Brown:
                    return "Brown";
                case ColorListE.Purple:
                    return "Purple";
                case ColorListE.LightGreen:
                    return "Light Green";
                case ColorListE.DarkOrange:
                    return "Dark Orange";
                case ColorListE.Orange:
                    return "Orange";
                case ColorListE.Yellow:
                    return "Yellow";
                case ColorListE.Tan:
                    return "Tan";
                case ColorListE.Pink:
                    return "Pink";
                case ColorListE.Black:
                    return "Black";
            }

            // Unknown values give "Pink", to match GetColor.
            return "Pink";   //Defult color is pink as you can see it
        }

        /// <summary>
        /// gets a color list that can be used for the chart's series colours
        /// </summary>
        public static List<Color> ChartColourList()
        {
            var colours = new List<Color>();
            // Enum.GetValues returns values sorted by value, so list position equals the enum
            // value.
            foreach (ColorListE color in (Enum.GetValues(typeof(ColorListE))))
            {
                colours.Add(GetColor(color));
            }

            return colours;
        }

        /// <summary>
        /// Gets a list of the color names
        /// in the required order
        /// </summary>
        public static List<string> ChartColourString()
        {
            var names = new List<string>();
            foreach (ColorListE color in (Enum.GetValues(typeof(ColorListE))))
            {
                names.Add(GetColorString(color));
            }

            return names;
        }


        #endregion
        #region G4dgit Graph related settings

        /// <summary>
        /// The application name for this suite
        /// </summary>
        public const string Applicationname = "Sweeps";

        /// <summary>
        /// These are mutable statics, not constants, so changing them at run time changes every
        /// later reader.
        /// </summary>
        public static Color CommentsBorderColour = Color.Black;
        public static Color CommentsTextColour = Color.Black;
        public static Color CommentsBackGroundColour = Color.LightGray;

        /// <summary>
        /// The color to use on the strip line of the voltage lines
        /// </summary>
        public static Color VoltageStripLineGroundColour = Color.FromArgb(40, Color.IndianRed);

        /// <summary>
        /// The chart settings that is used to put some semblance of 
        /// controll over what the default state will come up in 
        /// </summary>
        public static Color ChartAreasTextColour = Color.Black;
        public static Color ChartAreasBorderColour = Color.Black;
        public static Color ChartAreasBackGroundColour = Color.LightGray;
        public static Color ChartAreasSelectionColor = Color.LightBlue;

        /// <summary>
        /// This is the chart border color in all but Page view
        /// </summary>
        public static Color ChartBoradAreaColour = System.Drawing.SystemColors.Control;

        /// <summary>
        /// This is a const, so it is compiled into callers. Rebuild every dependent project after
        /// changing it.
        /// </summary>
        public const int ChartAreasLineColorWidth = 2;
        public const int ChartCursorWidth = 1;
        #endregion
    }
}
