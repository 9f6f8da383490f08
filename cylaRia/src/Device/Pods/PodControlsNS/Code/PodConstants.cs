namespace cylaRia.Device.Pods.PodControlsNS.Code
{
    public class PodConstants
    {
        // feature enumeration codes

        public enum FeatureCodes
        {
            /// <summary>
            /// These codes have explicit values, so renumbering one changes which feature any
            /// stored or reported code refers to.
            /// </summary>
            KSupportsPods = 0,  // set if this AD supports pods
            KDoesSoftMainsFilter = 1,  // set if downloading mains harmonic frequency support
            KDoesLpFilters = 2,  // set if the Ad supports chunkType 9, lpFilter cmd
            KOffersUserUnits = 3,  // set if the AD device offers a user units chunk
            KIs68K = 4,  // set if the AD is running a 68k CPU
            KReportFreeMemory = 5,  // set if the AD downloads memory remaining information
            KCanZero = 6,  // set if the AD can perform channel zeroing          
            KDoesAcCoupling = 7,  // set if the AD can perform AC coupling
            KDoesAntiAliasing = 8,  // set if the AD has the ability to set anti-alising bandwidth
            KCanDcRestore = 9  // set if the AD can perform DC restore
        }

        // language definitions in pod string tables

        private enum LanguageCode
        {
            KEnglish = 0,
            KChinese = 1,  // not used
            KJapanese = 2,  // not used
            KEnglishUnicode = 3,  // not used
            KSpanish = 4,  // not used
            KFrench = 5  // not used
        }

        // chunk enumeration codes

        public enum PodChunkType
        {
            // pod chunk data types ( BIG Endian format ) - ADI
            KEndOfList,
            KPodTitle,                          // string title to display on pod control pane
            KMenu,                              // list of items to display in a menu
            KButton,                            // menu item represents a button
            KRadioButton,                       // menu item represents a radio button
            KCheckBox,                          // menu item represents a check box
            KControlSeparator,                  // menu separator 
            KCompoundEnd,                       // end this compound ( the entire compound too )
            KDefaultItem,                       // default button or radio button setting for power on
            KInputSetupData,                    // set the gains, ranges, defaults, a characteristic multiplier
            KGainMap,                           // links a numeric value to a radio button ( see KRadioButton )
            KGainMultiplier,                    // additional gain multiplier for normal range if any
            KUnitsConversion,                   // linear ( 2pt ) conversion that overrides compiled inputGainSetting's
            KIicWriteBits,                      // a complete program for the Philips chip
            KGainTitles,                        // gain titles for the range channel ( eg, 10 V, 20V or whatever )
            KCommandStartSampling,              // signal pod soft that sampling has started
            KCommandStopSampling,               // signal pod soft that sampling has stopped
            KLowPassFilter,                     // handles any software based low pass ( anti aliasing ) filter
            KWait,                              // adds a delay to processing an incoming buffer from the ADI two words, delay time
            KPDataSetChanGain,                  // sets a gain for a voltage channel type [splitter, sense, sample(data)]
            KPDataGlossaryTxt,                  // optional string for glossary reference pointer
            KPDataVarOp,                        // results of prog var calc/process user selection action
            KPDataIicOp,                        // result of complex hare machine
            KPDataIfElseIf,                     // result of if statement
            KPDataPositions,                    // beginning variable pointers for adi scope and mode
            KPDataZero,                         // impliment zeroing
            KPDataSetScale,                     // data on how to translate volt reading to display reading
            KPDataControlTag,                   // identification for a control (menu, check, or radio) item clicked or its state changed
            KPDataManageTag,                    // move tag points or resize their controlling boxes
            KPDataRenameControl,                // pod changing menu item caption -- its current state and future name
            KPDataPulseIic,                     // one in my queue pulse the iic chip
            KPDataGainMenu,                     // to enable direct vs. mapped values in the pod's VC
            KPDataGainItem,

            /// <summary>
            /// This must stay one past the last implicit entry: KPDataGainItem is 32, so this is
            /// 33.
            /// </summary>
            KAdiLastChunkType = 33,
            // Extended opcodes

            KeDaqNumberEntry16 = 0x0090,
            KeDaqLastChunkType = 0x0091, // Leave this 2nd, the VC will stop parsing at the 1st invalid code.
            KeDaqHeader = 0x0092, // LE data following this chunk is in PC native data format.
            KeDaqDataBlockStart = 0x0093, // Indicator that the body of the Pod initialization data starts next
        }

        /// <summary>
        /// NoError is 0 and the implicit values run up to EepromBadChunkSize at 17, just below
        /// EepromLastErrorCode at 18.
        /// </summary>
        public enum PodErrorCodes
        {
            NoError,
            EepromReadSizeFail,
            EepromReadFail,
            BadEepromSize,
            EepromOldVersion,
            EepromNewVersion,
            EepromBadHeaderChecksum,
            EepromBadTotalChecksum,
            EepromNoTitle,
            EepromNoGains,
            EepromNoUnitName,
            EepromNoFromValue1,
            EepromNoToValue1,
            EepromNoFromValue2,
            EepromNoToValue2,
            EepromBadFormat,
            EepromBadScaling,
            EepromBadChunkSize,
            /// <summary>
            /// Codes above 18 are reserved, so new errors must go before this entry and must not
            /// push it past 18.
            /// </summary>
            EepromLastErrorCode = 18  // keep this word at the end the rest are reserved
        }

        public enum SetOptionStatus
        {
            /// <summary>
            /// This is 0, so a default-initialised status reads as Unhandled.
            /// </summary>
            Unhandled = 0,       // need to call default pod ctrl to set value
            Inappropriate,        // a direct cmd set button has an inappropriate action for this option
            HandledOk,            // options processed locally by this pod
            ValueError,           // attempt to set non existant VC value
            OptionError,          // non existant option code request
            NoSampletimeUpdate,   // if the pod determines that the sample rate is to limited to be expected to run
            ActionFailed,         // if a pod cmd returns a reason SetOption should tell the user and stop processing
            HitSplitter,          // if the pod has a text splitter marked in its XML it will lockup at that point with this code
            KNoSourceInput,       // EEPROM echo test - result of not finding one attached
            /// <summary>
            /// This is the count of the statuses above, so it must stay last.
            /// </summary>
            NumOptionStatuses
        }
    }

}
