using System;
using System.Linq;
using InterfaceFactoryNS.CommonTypes;
using System.Windows.Forms;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.HardWare;
using static InterfaceFactoryNS.QuickSetSettings.GUID_ID;
using SolmeZa;
using InterfaceFactoryNS.QuickSetSettings.NeedWork;


namespace InterfaceFactoryNS.Settings
{
    /*
     * This class maintains the type of hardware unit (FrontEnd) allocated to each of our HardwareChannelClientIndex
     * 
     * so if we allocated index 3 to the C4d we would get the type of FrontEnd
     * 
     * HardwareChannelManager.TypeForChan()
     * 
     * This allow us to extract what is the correct setting Guid to use, for example two type of FrontEnds can be allocated
     * to the indexes any combination C4d or potentiostat or ECorder 
     * 
     * * so now get the correct GUID for the setting type 
     * 
     * HardwareChannelManager.GuidForChan()
     * 
    */

    public class HardwareChannelManager
    {
        /// <summary>
        /// Process-wide state for eight input channels and one output channel, with no locking.
        /// </summary>
        static HardWare.FrontEndType[] currentHardware;
        static HardWare.FrontEndType[] currentHardwareOutPut;

        private enum SettingDirection { Input, OutPut }

        static HardwareChannelManager()
        {
            // number of front end is fixed at 8 no reson to make this a settings from setting manager
            // also no threat issues as the app is a singelton pattern


            currentHardware = new HardWare.FrontEndType[ApplicationDefaults.GlobalDefaultMaxNumberOfHardWareChannels];
            for (int z = 0; z < ApplicationDefaults.GlobalDefaultMaxNumberOfHardWareChannels; z++)
            {
                currentHardware[z] = HardWare.FrontEndType.NotConected;
            }

            //
            currentHardwareOutPut = new HardWare.FrontEndType[ApplicationDefaults.GlobalDefaultMaxNumberOfOutPutHardWareChannels];
            for (int z = 0; z < ApplicationDefaults.GlobalDefaultMaxNumberOfOutPutHardWareChannels; z++)
            {
                currentHardwareOutPut[z] = HardWare.FrontEndType.NotConected;
            }

        }
        /// <summary>
        /// Input channels must be 0 to 7 and the output channel must be 0. The default type makes
        /// the input range apply.
        /// </summary>
        private static bool checkRange(HardwareClientChannelIndex hChan, HardWare.FrontEndType deviceType = HardWare.FrontEndType.eCorderInput)
        {
            if (GetDirection(deviceType) == SettingDirection.Input)
            {
                if (hChan.Value < 0 || hChan.Value >= ApplicationDefaults.GlobalDefaultMaxNumberOfHardWareChannels)
                {
                    DebugAssertError.Assert0("Bad range - HardwareManager !!!");
                    return false;
                }
            }
            else if (hChan.Value < 0 || hChan.Value >= ApplicationDefaults.GlobalDefaultMaxNumberOfOutPutHardWareChannels) // output
            {
                DebugAssertError.Assert0("Bad range - HardwareManager !!!");
                return false;
            }
            return true;
        }
        // for each Hardware clinet channel index WE know the matching front end devicefor scope caps
        public static HardWare.FrontEndType TypeForChan(HardwareClientChannelIndex hChan)
        {
            if (checkRange(hChan))
            {
                // Always reads the input table, because checkRange is called with its input
                // default.
                return currentHardware[hChan.Value];
            }
            else
            {
                return FrontEndType.NotConected; // cause errors
            }
        }

        // mapping for input FrontEnd and matching GUID ID setting keys
        public static MyGuid GuidForType(HardWare.FrontEndType deviceType)
        {
            switch (deviceType) // front end !!
            {
                // scope input types

                case FrontEndType.eCorderInput:
                    return Guid_ECorderInputChannelSettings;
                case FrontEndType.C4DDevice:
                    return Guid_C4DFrontEndKeySettings;
                case FrontEndType.Potentiostat_In:
                    return Guid_PotentiostatEndKeySettings;
                case FrontEndType.IsoPod:
                    return Guid_PodInputFrontEndsSettings;

                case FrontEndType.eCorderOutPut:
                    return Guid_StimulatorOutPutSettings;
            }

            // Front-end types without a case, such as NotConected, map to NULL_Settings.
            return NULL_Settings;
        }

        // accurate only for our current front end types NOT for generic (synthetic) data types
        private static SettingDirection GetDirection(HardWare.FrontEndType deviceType)
        {
            switch (deviceType) // front end !!
            {
                // scope input types
                case FrontEndType.eCorderInput:
                case FrontEndType.IsoPod:
                case FrontEndType.C4DDevice:
                case FrontEndType.Potentiostat_In:
                    return SettingDirection.Input;

                case FrontEndType.eCorderOutPut:
                    return SettingDirection.OutPut;
            }
            // Unknown types are treated as input after the assert.
            DebugAssertError.Assert0("Bad call GetDirection - HardwareManager !!!");
            return SettingDirection.Input;
        }

        // for setting file will return the setting file ID for the hardware channel managed in our scope pad. 
        public static MyGuid GuidForChan(HardwareClientChannelIndex hChan, HardWare.FrontEndType deviceType = HardWare.FrontEndType.eCorderInput)
        {
            if (checkRange(hChan, deviceType))
            {
                if (GetDirection(deviceType) == SettingDirection.Input)
                {
                    return GuidForType(currentHardware[hChan.Value]);
                }
                else
                {
                    return GuidForType(currentHardwareOutPut[hChan.Value]);
                }
            }
            return NULL_Settings;
        }

        public static IQuickSetBaseInterface SetTypeForChan(HardwareClientChannelIndex hChan, HardWare.FrontEndType deviceType, UInt16 version)
        {
            if (checkRange(hChan, deviceType))
            {
                if (GetDirection(deviceType) == SettingDirection.Input)
                {
                    // The table is updated before the settings object is built, so GuidForChan
                    // sees the new type.
                    currentHardware[hChan.Value] = deviceType;
                    return ObjectFactoryBank.CreateInstance(GuidForChan(hChan, deviceType), hChan.Value, new object[] { hChan, version });
                }
                else
                {
                    currentHardwareOutPut[hChan.Value] = deviceType;
                    return ObjectFactoryBank.CreateInstance(GuidForChan(hChan, deviceType), hChan.Value, new object[] { hChan, version });
                }
            }
            return null;
        }

        public static IQuickSetBaseInterface GetInputSettings(HardwareClientChannelIndex hChan)
        {
            MyGuid guidOfInputSetting = GuidForChan(hChan, FrontEndType.eCorderInput);
            // Passing eCorderInput only selects the input table; the guid comes from whatever type
            // is stored for the channel.
            return ObjectFactoryBank.GetInstance(guidOfInputSetting, hChan.Value);
        }
    }
}
