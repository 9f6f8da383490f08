using System;
using System.Globalization;
using SolmeZa;
using InterfaceFactoryNS;


//////   //////   //////   //////   //////   //////   //////   //////   //////   //////  //////
/// C4DTools is the base class for all of the specific C4D Serial port commands
/// This is a shared set of constant, mathing and debug assertion methods that are inherited into all of the specific implementations
//////   //////   //////   //////   //////   //////   //////   //////   //////   //////  //////


namespace C4DSerialLib
{
    public abstract class C4DTools
    {
        #region Constants

        // The country culture causes us lots of problems

        // ReSharper disable once InconsistentNaming
        // ReSharper disable once FieldCanBeMadeReadOnly.Local
        public static NumberFormatInfo cultureInfo = CultureInfo.InvariantCulture.NumberFormat;

        //  The Expected result for a echo in the pass through the device


        public const int EchoReply = 0;
        // A debug assertion is returned if we recieve back this result

        // ReSharper disable once InconsistentNaming
        public const int InValid = -9999;
        // This causes the c4d_Connect to think that it was unable to detect the device
        // in the list of available serial COM ports so that it can move on

        // ReSharper disable once InconsistentNaming
        public const string SP = " ";

        // I man String PlaceHolder, these are strings that are used through out the software

        // ReSharper disable once InconsistentNaming
        public const string ER825 = "ER825";
        protected const string ON = "on";
        protected const string OFF = "off";
        protected const string GET_Command = "get";
        protected const string SET_Command = "set";

        // This prevents Arg - is not defined in some cases

        public const int DonotCheck = -9998;
        
        // Add some custom heads

        public const string Head_Normal = "Normal";
        public const string Head_ET128 = "ET128";
        public const string Head_EA010 = "EA010";
        public const string Head_EA025 = "EA025";

        //  The Version number causes the C4DConnect to determine what version of firmware the 
        //  device is running.  This number about 19

        public const int Version_SysGainAdded = 19;

        #endregion Constants

        #region Local Methods

        /// <summary>
        /// Every parse failure in the command classes reports through here.
        /// </summary>
        protected void AssertError(string msg)
        {
            DebugAssertError.Assert0(msg);
        }



        #endregion Local Methods
    }
}
