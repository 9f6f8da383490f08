/*
 * Message vocabulary for the USB protocol: ActionType holds message codes, MessageIdentifierType
 * tags senders, ObjectClassId packs four characters per remote object class, and ResponseType and
 * PowerLabErrorCode describe outcomes. Smaller enums cover instance ids, anti-alias modes, system
 * ids and resource types. Each is its own number space even where names echo another enum, and hex
 * and decimal literals are mixed with entries out of numeric order, so a new value must be checked
 * numerically against the whole enum.
 */
namespace cylaRia.USB
{
    /// <summary>
    /// Values run from -1 up to 12002. No two names share a number except the aliases Unset and
    /// SWhoAreYou.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// Not set - used to identify uninitialized variables
        /// </summary>
        NotSet = -1,
        /// <summary>
        /// Equal to NotSet, so a comparison with either name matches, and a value-to-name lookup
        /// may return either.
        /// </summary>
        Unset = NotSet,

        /// <summary>
        /// No errors occurred in the previous transaction
        /// </summary>
        SNoErrors = 0,

        /// <summary>
        /// An error occurred in the previous transaction
        /// </summary>
        SError = 1,

        /// <summary>
        /// Sent when the currently bound remote object wishes to inform the local computer of a non-fatal error
        /// </summary>
        SWarning = 2,

        /// <summary>
        /// Sent when the currently bound remote object wishes to inform the local computer of an imminent disconnection
        /// </summary>
        SFarewell = 3,

        /// <summary>
        /// Sits directly below SIntfErrCount, the only other entry between 4 and 1999.
        /// </summary>
        SGetIntfErrCount = 10,
        /// <summary>
        /// Tells the local computer the earlier value of an internal transaction counter has been incremented by an error
        /// event
        /// </summary>
        SIntfErrCount = 11,
        /// <summary>
        /// The 2000 to 3333 range is mostly Set, start and stop style codes; the 4000 range holds
        /// the Get codes.
        /// </summary>
        SSetTarget = 2000,
        SAcquire = 2001,
        SAbandon = 2002,

        SNewInstance = 2100,
        SSetTimeout = 2103,

        SJabber = 2105,

        SSetDescriptorValue = 2107,
        SSetBoxName = 2200,
        SIicDirect = 2202,
        SNewXilinx = 2207,
        SXilinxSeg = 2208,
        SProgramXilinx = 2209,
        SEngageDebug = 2220,
        SGoodbye = 2223,
        SWriteEe = 2226,
        SSetIicRetries = 2227,

        SKillOthers = 2228,
        SDriverControl = 2235,
        /// <summary>
        /// 0x8da is 2266, which falls between SDriverControl 2235 and SSetChansTarget 2300.
        /// </summary>
        SRestart = 0x8da,
        SSetChansTarget = 2300,
        SSetChansQuanta = 2301,
        SSetChansInterval = 2302,
        SCanSample = 2303,

        SStartSampling = 2304,
        SStopSampling = 2305,
        SSetChannelAaFilter = 2311,
        SSimulStart = 2350,
        sTrigSimulStart = 2351,

        SSetGain = 2400,
        SSetCoupling = 2401,
        SOffsetZero = 2404,
        SEnableInternalPod = 2405,

        SSetOutput = 2500,
        SSetRate = 2501,
        SInstallSamples = 2502,
        SStopOSampling = 2504,
        SGetRate = 2508,
        SUsingRestValue = 2509,
        SDigitalOutPullupEnable = 2550,
        SRetrieveFatalErrorLog = 2552,
        SSetTimerUSecs = 2554,
        SFatalErrorLogData = 2599,
        /// <summary>
        /// 2560 is listed after 2599 but belongs numerically between SSetTimerUSecs 2554 and
        /// SFatalErrorLogData 2599, so source order is no guide when picking a free number.
        /// </summary>
        SSetSampleType = 2560,
        SFarewellAmResetting = 2556,
        SSetOutGain = 2600,
        SSetOutDest = 2601,
        STrigContactEnable = 2640,

        /// <summary>
        /// 0xa8c is 2700, just below SSetRatio at 2710.
        /// </summary>
        SSetTargets = 0xa8c,

        SSetRatio = 2710,
        SSetAvLength = 2725,
        SSetAvMode = 2726,
        SSetAvDigital = 2727,
        SSetMarkDigital = 2759,
        SSenseChannel = 2760,
        SSetMarkSize = 2761,
        SSetOneShotMark = 2762,
        SSetERatio = 2790,
        SSetEAvLength = 2791,
        SSetEAvMode = 2792,
        SSetEAvStart = 2793,
        SSetHeight = 2900,
        SSetOnTime = 2901,
        SSetBase = 2902,
        SSetOffTime = 2903,
        SSetLHeight = 2904,
        SSetStartPoint = 2905,
        /// <summary>
        /// 0xc1c is 3100 and SSetCi2Params 0xc21 is 3105, both below SSetPeriod at 3150.
        /// </summary>
        SSetCentreFreq = 0xc1c,
        SSetCi2Params = 0xc21,
        SSetPeriod = 3150,
        SSetAmplitude = 3151,
        SSetStepLen = 3200,
        SSetStepSize = 3201,
        SSetBigStepSize = 3202,
        SSetPulseWidth = 3210,
        SSetFirstStepLen = 3211,
        SSetGenerator = 3220,
        /// <summary>
        /// 0xd05 is 3333, the highest of the set-style codes.
        /// </summary>
        SSetSerNum = 0xd05,

        /// <summary>
        /// 0xfa1 to 0xfa7 are 4001 to 4007, and 0xfae, 0xfaf and 0xfb1 below are 4014, 4015 and
        /// 4017; SGetMyId continues in decimal at 4040.
        /// </summary>
        SGetOwner = 0xfa1,
        SGetTarget = 0xfa2,
        SGetSysInfo = 0xfa3,
        SGetFreeMem = 0xfa4,
        SHowBusy = 0xfa5,
        SGetCreator = 0xfa6,
        SGetLastErr = 0xfa7,
        SGetSystemId = 0xfae,
        /// <summary>
        /// Alias of SGetSystemId, 4014.
        /// </summary>
        SWhoAreYou = SGetSystemId,
        SGetDescriptorValue = 0xfaf,
        SGetUsecs = 0xfb1,
        SGetMyId = 4040,
        SFreeInstance = 4080,
        SGetClasses = 4100,
        SGetInstances = 4101,
        SGetDInstances = 4102,
        SGetClVersion = 4104,
        SGetIicVers = 4105,
        SGetPatchLevel = 4106,
        SReadEe = 4107,
        SGetSerNum = 4109,

        SGetLastIicSlot = 4113,
        SGetOneSample = 4200,
        SGetSamplerInfo = 4201,
        SGetOSamplerInfo = 4202,
        /// <summary>
        /// 4420 is listed before 4206; SGetFilterInfo at 4421 follows it numerically.
        /// </summary>
        SGetCentreFreq = 4420,
        SGetSamplingState = 4206,
        SGetChannel = 4300,
        SGetConnection = 4302,
        SGetPodDevAddr = 4350,
        SGetPodFlags = 4351,
        SGetBits = 4400,
        SDescribeBits = 4401,
        SGetGains = 4410,
        SGetFilterInfo = 4421,
        SGetOemInfo = 4590,

        SGetOemIndRsrc = 4600,
        SGetOemRsrc = 4601,
        /// <summary>
        /// The 6000 range reuses names from the 4000 range without "Get", but not at a fixed
        /// offset: SGetOwner 4001 and SOwner 6003 differ by 2002, while SGetCreator 4006 and
        /// SCreator 6014 differ by 2008.
        /// </summary>
        SListOfClasses = 6001,
        SListOfInsts = 6002,
        SOwner = 6003,
        STarget = 6004,
        SSysInfo = 6005,
        SFreeMem = 6006,
        SYourIdIs = 6007,
        SChannelNum = 6008,
        SBusyIndex = 6010,
        SClassVersion = 6013,
        SCreator = 6014,
        SConnType = 6015,
        SAnError = 6016,

        SIicVersion = 6017,

        SPatchLevel = 6018,
        SEeData = 6019,
        SSampleCost = 6020,
        SPodDevAddr = 6025,
        SSystemId = 6027,
        SSerialNumber = 6028,
        SDriverReply = 6029,
        SDescriptorValue = 6031,
        SUsecTime = 6035,
        SOemInfo = 6036,
        SOemRsrc = 6037,
        SLastIicSlot = 6039,
        SPodFlags = 6045,

        SOneSample = 6100,
        SSamplerInfo = 6101,
        SOSamplerInfo = 6102,
        SGainList = 6103,
        SBitWord = 6104,
        SBitSrcDesc = 6105,
        SBitDstDesc = 6106,
        SSampleRate = 6107,
        SIsSampling = 6108,
        SDgFilterInfo = 6200,
        SFilterCentre = 6202,
        /// <summary>
        /// 0x1b58 is 7000, alone in its range.
        /// </summary>
        SBabble = 0x1b58,
        SImage = 9900,
        SExecute = 9901,
        SCImage = 9902,
        SImage2 = 9903,
        SNewOemRsrc = 9910,
        SUpdateOemRsrcs = 9911,
        SSWords = 10601,
        SSFixeds = 10802,
        SSwPairs = 11100,
        /// <summary>
        /// 0x2ee0 to 0x2ee2 are 12000 to 12002, the largest values in the enum.
        /// </summary>
        SSamplingBegan = 0x2ee0,
        SSamplingEnded = 0x2ee1,
        SSamplingAborted = 0x2ee2,
    }

    /// <summary>
    /// KNoObject is 0, so default(ObjectInstanceId) is KNoObject.
    /// </summary>
    public enum ObjectInstanceId
    {
        KNoObject,
        KObjectServices
    }

    public enum MessageIdentifierType
    {
        /// <summary>
        /// Both sentinels are negative, so default(MessageIdentifierType) is KNoObjectId (0) rather
        /// than either of them.
        /// </summary>
        KSenderNotSetId = -2,
        KInvalidSenderId = -1,
        KNoObjectId = 0,
        KGeneralSenderId = 1,
        KTickleSenderId = 6,

        KUsecSenderId = 7,
        KDigChanTargetId = 9,
        KChannel1TargetId = 10, /*  Sync Sources   */
        KUpdateOemRsrcsId = 42,
        KIsUpdatedKeyId = 80,
        KGetValueKeyId = 81,
        KJabberId = 98,
        KIicSenderId = 99,

        KKeyAdcPerChannelId = 100,
        KKeyUsbSpeedId = 101,

        /// <summary>
        /// These ids reuse ActionType names but carry their own numbers (SEngageDebugId is 107 and
        /// ActionType.SEngageDebug is 2220), so a cast between the two enums does not map one to
        /// the other.
        /// </summary>
        SEngageDebugId = 107,
        SGetLastErrId = 108,
        SSetTimerUSecsId = 109,
        SRetrieveLogId = 110,
        SSetTimeoutId = 111,
        SSetIicRetriesId = 115,
        STrigContactEnableId = 116,
        SGetLastIicSlotId = 120,
        SGetOemRsrcId = 121,

        KKeyCanDisableUsb2Id = 122,
        CEChemSourceId = 123,
        CEChematorId = 124,

        KKeyRomVersionId = 127,
        KKeyPLevelId = 128,

        KKeyIsDebugId = 129,

        SAcquireId = 130,
        SDigitalOutPullupEnableId = 132,

        SSetOutDestId = 171,
        SSetChannelAaFilterId = 172,

        SGetPodFlagsId = 174,
        SOffsetZeroId = 175,
        SSetCouplingId = 176,
        SSetGainId = 177,
        SSetOutGainId = 178,
        SSetOutputId = 179,

        SSetRateId = 183,
        SCanSampleId = 184,
        SStartSamplingId = 185,
        SSimulStartId = 186,
        SStopSamplingId = 189,
        SInstallSamplesId = 191,

        // IIC reads and write
        KIc2MessageId = 200,
        KIc2SsReadMessageId = 201,
        KPodSend0SenderId = 300,

        SGetIicSlotFlagsId = 350,


        CSplitterSid = 440,

        CMinMaxSid = 450,
        CEChematorSid = 460,
        /// <summary>
        /// 499 sits just below the potentiostat block that starts at 500.
        /// </summary>
        CEChemSourceSid = 499,
        /// <summary>
        /// Each device block starts at a round number with Send ids counting up from it and Get0 at
        /// start + 10: Pot 500 to 510, C4D 550 to 560, Qs 600 to 610, Pico 700 to 710. Only Pot and
        /// C4D have a block sender, at start + 9.
        /// </summary>
        KPotSend0SenderId = 500,
        KPotSend1SenderId = 501,
        KPotSend2SenderId = 502,
        KPotSend3SenderId = 503,
        KPotSendBlockSenderId = 509,
        KPotGet0SenderId = 510,

        KC4DSend0SenderId = 550,
        KC4DSend1SenderId = 551,
        KC4DSendEeprom1SenderId = 556,
        KC4DSendEeprom2SenderId = 557,
        KC4DSendEeprom3SenderId = 558,
        KC4DSendBlockSenderId = 559,
        KC4DGet0SenderId = 560,

        KQsSend0SenderId = 600,
        KQsSend1SenderId = 601,
        KQsSend2SenderId = 602,
        KQsSendEeprom1SenderId = 605,
        KQsSendEeprom2SenderId = 606,
        KQsSendEeprom3SenderId = 607,
        KQsSendEeprom4SenderId = 608,
        KQsGet0SenderId = 610,

        SRestartId = 665,
        SGoodbyeId = 666,

        KPicoSend0SenderId = 700,
        KPicoSendEepromSenderId = 701,
        KPicoGet0SenderId = 710,

        CMultiFirLowPassId = 900,

        CDiffAmpServicesId = 950,

        KListOfClasses = 1700,

        /// <summary>
        /// Every fixed identifier above is below this value (the largest, KListOfClasses, is 1700).
        /// </summary>
        UniqueSenderBase = 2010
    }

    /// <summary>
    /// Every class id except CMessageNotSet has 'T' (0x54) as its top byte, so all of them fall
    /// between 0x54000000 and 0x54FFFFFF.
    /// </summary>
    public enum ObjectClassId
    {
        CMessageNotSet = 0,
        CMessageHandler = (('T' << 24) | ('M' << 16) | ('s' << 8) | ('g')),
        CObjectServices = (('T' << 24) | ('O' << 16) | ('S' << 8) | ('v')),
        ClContainer = (('T' << 24) | ('C' << 16) | ('o' << 8) | ('n')),
        CInSampler = ((('T' << 24) | ('I' << 16) | ('n' << 8) | 'S')),
        COutSampler = ((('T' << 24) | ('O' << 16) | ('w' << 8) | 'S')),
        CInput = ((('T' << 24) | ('I' << 16) | ('n' << 8) | 'p')),
        COutput = ((('T' << 24) | ('O' << 16) | ('u' << 8) | 'u')),
        CDiffAmp = ((('T' << 24) | ('D' << 16) | ('i' << 8) | 'f')),
        CStdOutput = ((('T' << 24) | ('S' << 16) | ('t' << 8) | 'O')),
        CDigitalInput = ((('T' << 24) | ('D' << 16) | ('i' << 8) | 'g')),
        CDigitalOutput = ((('T' << 24) | ('D' << 16) | ('g' << 8) | 'O')),
        CSplitter = ((('T' << 24) | ('S' << 16) | ('p' << 8) | 'N')),
        CInverter = ((('T' << 24) | ('I' << 16) | ('n' << 8) | 'v')),
        CDecimator = ((('T' << 24) | ('D' << 16) | ('e' << 8) | 'c')),
        CMaxMin = ((('T' << 24) | ('M' << 16) | ('n' << 8) | 'x')),
        CMultiFirLowPass = ((('T' << 24) | ('M' << 16) | ('F' << 8) | 'D')),
        COutSource = ((('T' << 24) | ('S' << 16) | ('r' << 8) | 'c')),
        CPulseSource = ((('T' << 24) | ('P' << 16) | ('u' << 8) | 'l')),
        CRampSource = ((('T' << 24) | ('R' << 16) | ('m' << 8) | 'p')),
        CTriangSource = ((('T' << 24) | ('T' << 16) | ('r' << 8) | 'i')),
        CRmSimator = ((('T' << 24) | ('R' << 16) | ('M' << 8) | 'S')),
        CAbsAverage = ((('T' << 24) | ('A' << 16) | ('b' << 8) | 'v')),
        CSineSource = ((('T' << 24) | ('S' << 16) | ('i' << 8) | 'n')),
        CAvimator = ((('T' << 24) | ('A' << 16) | ('v' << 8) | 'i')),
        CDigitalFilter = ((('T' << 24) | ('D' << 16) | ('g' << 8) | 'F')),
        CLoPassIi4Filter = ((('T' << 24) | ('L' << 16) | ('I' << 8) | '4')),
        CLoPassCi2Filter = ((('T' << 24) | ('L' << 16) | ('C' << 8) | 'I')),
        CPulseRampSource = ((('T' << 24) | ('P' << 16) | ('R' << 8) | 'm')),
        CMarker = ((('T' << 24) | ('M' << 16) | ('r' << 8) | 'k')),
        CEChemator = ((('T' << 24) | ('E' << 16) | ('C' << 8) | 'h')),
        CEChemSource = ((('T' << 24) | ('E' << 16) | ('C' << 8) | 'g')),

        /// <summary>
        /// Packs the same four characters as CMultiFirLowPass, so the two members are equal and
        /// cannot both appear as case labels in one switch.
        /// </summary>
        CMultiFirDec = ((('T' << 24) | ('M' << 16) | ('F' << 8) | 'D')),
        CMainsCombFilter = ((('T' << 24) | ('M' << 16) | ('C' << 8) | 'F'))
    }

    /// <summary>
    /// NotSet -1, SNoErrors 0 and SError 1 match the ActionType members of the same names
    /// numerically, so an int cast between the two enums keeps these meanings.
    /// </summary>
    public enum ResponseType
    {
        NotSet = -1,

        /// <summary>
        /// The request was completed successfully
        /// </summary>
        SNoErrors,

        /// <summary>
        /// The request failed
        /// </summary>
        SError
    }

    public enum AntiAliasModes
    {
        KAntiAliasModeOff = 0,
        KAntiAliasModeFull = 1,
        KAntiAliasModeDamp = 2,
        /// <summary>
        /// Shares 2 with KAntiAliasModeDamp, and KAntiAliasModeRaw at 3 lies above it, so a range
        /// check up to KAntiAliasModeLast leaves Raw out.
        /// </summary>
        KAntiAliasModeLast = 2,
        KAntiAliasModeRaw = 3,
        KAntiAliasModeLabChart = KAntiAliasModeDamp
    }

    public enum SystemId
    {
        RSysUnidentified = 0,
        RSysPowerLab420 = 1020,
        RSysECorder401 = 1030,
        RSysECorder410 = 1601,
        RSysPowerChrom280E = 1650,
        RSysEr180IsoChrom = 1652
    }

    /// <summary>
    /// With no access modifier this enum is internal; both codes pack four characters with 'N','V'
    /// in the top two bytes.
    /// </summary>
    enum PlResType
    {
        KPowerLabResManufact = ('N' << 24) | ('V' << 16) | ('m' << 8) | 'f',
        KPowerLabResCalCert = ('N' << 24) | ('V' << 16) | ('c' << 8) | 'c'
    }

    /// <summary>
    /// All error codes are zero or negative and grouped in bands with gaps: -1 to -30, -37 to -97,
    /// -100 to -124, -128 to -300, -500 to -607, -2000 to -2056, -3001 to -3114 and -3500 to -3504.
    /// </summary>
    public enum PowerLabErrorCode
    {
        ENoErr = 0,

        EBadScsid = -1,
        ERamFailure = -2,
        ENoScsi = -3,
        ERomCheckBad = -4,
        EXilinxFail = -5,
        EPasBootFail = -6,
        ERsrcMissing = -7,
        EClkBad = -8,
        EIicTruble = -9,
        EXilRegBad = -10,
        ECmdFifo = -11,
        EAdcfifo = -12,
        EDacfifo = -13,
        EDacSysBad = -14,
        EAdcTimeOut = -15,
        EAdcZero = -16,
        EEeromBad = -17,
        EAdcSysBad = -18,
        ESamplerFaulty = -19,
        ENoUsb = -20,
        EUsbBad = -21,
        EFirewireBad = -22, // added for PowerChrom

        /// <summary>
        /// No member takes -23 to -29, and the next code after this one is -37.
        /// </summary>
        ELastHardwareErr = -30,
        EiDataMiss = -37,
        EiNotImplemented = -38,
        EWhatsThis = -39,
        EIicTimeOut = -40,
        EFramErr = -41,
        EParErr = -42,
        EOverErr = -43,
        EiFramErr = -44,
        EiRangeErr = -45,
        EIicOverrun = -46,
        ESpurInt = -49,
        EAddrError = -50,
        EBusError = -51,
        EChkError = -52,
        EATrapErr = -53,
        EFTrapErr = -54,
        EExcepErr = -55,
        EUnImplTrap = -56,
        EStkHitHeap = -57,
        EWroteToNil = -58,
        EGlobCorrupt = -59,
        EBadIntrpt = -60,
        EAddrTFull = -61,
        EDTableFull = -62,
        EAppTableFull = -63,
        ERangeChk = -64,
        EDevAlrdyFree = -65,
        EInternalErr = -66,
        EUnknownApp = -67,
        EAppGone = -68,
        ENowQFull = -69,
        ETimedQFull = -70,
        ENoSuchApp = -71,
        EBadObjNum = -72,
        EObjAlreadyFree = -73,
        EFreeFree = -74,
        EBadMessage = -75,
        EBadGetT = -76,
        EBadSetT = -77,
        EUninitEerom = -78,
        EBadString = -79,
        EFifoOverrun = -80,
        ENoDone = -81,
        ENoProg = -82,
        ENoInit = -83,
        EScsiBusRst = -84,
        EBadScsiCmd = -85,
        EScIntErr = -86,
        EDma1Err = -87,

        EScsiOdd = -88,
        ETosvFailure = -89,
        ENotSampling = -90,
        EMsgOdd = -91,
        EMsgTimeout = -92,
        EInvalLoad = -93,
        ESerBOverrun = -94,
        ESerField = -95,
        ESerValue = -96,
        ELostInit = -97,

        EBadZoneSize = -100,
        EBadBlkSize = -101,
        ENotAPtr = -102,
        EPtrIsNil = -103,
        ENotAHandle = -104,
        ECantEnlarge = -105,
        EMasterPIsNil = -106,
        EMemFrag = -107,
        EMemFull = -108,
        EHandleIsNil = -109,
        ECantMove = -110,
        EZoneBusy = -111,
        EBadZone = -112,
        EHandlePurged = -113,

        ECpuOverload = -114,

        EUsbIntErr = -120,
        EUsbTxErr = -121,
        EOddMsgLenErr = -122,
        EUsbTx0Err = -123,

        EUsbtxDErr = -124,

        ENotApplicable = -128,
        EResNotFound = -192,
        ERsrcExists = -193,
        EIsRsrcAlready = -194,
        ERangeErr = -200,
        EMasterErr = -201,
        EOddAddress = -202,
        EWrongType = -203,
        EZoneOver = -204,
        EzcbBad = -205,
        EFreeAFree = -206,
        EMergeBad = -207,
        EMakeHiBad = -208,
        EMakeLoBad = -209,
        EPurgeNotH = -210,
        EPurgeInInt = -211,
        EMoveInInt = -212,
        ESpaceErr = -213,
        ETargTooSmall = -214,
        EPackNotFree = -215,
        ERgnOvflw = -216,
        EShiftBad = -217,
        EBadAddress = -218,

        EClassExists = -250,
        ENoSuchClass = -251,
        ESuperClassMissing = -252,
        EHasInstances = -253,
        EHasSubClasses = -254,
        EClassLinkFailure = -255,

        ENoSuchMethod = -256,
        ENoSuchInstance = -257,

        EFreeFailed = -258,
        EInhClassMissing = -259,
        EUnknownMsg = -260,
        EUninitInst = -261,
        ESillyClass = -262,
        EUninitMsg = -263,
        ENotUpdateable = -264,
        EFreeIndexBad = -265,
        ENoSuchDriver = -266,
        EAppsConnected = -267,
        EDriverVers = -268,
        EUnrecognised = -269,

        ENotANumber = -300,
        EHandleTooSmall = -301,

        EIicNoAckA = -500,
        EIicNoAckB = -501,
        EIicNoAckC = -502,
        EIicNoAckD = -503,
        EIicRdBack = -504,
        EIicRepErr = -512,

        EIiEndOfeIiErr = -607,

        /// <summary>
        /// The -2000 band runs without gaps from here to EObjectWrongType at -2056.
        /// </summary>
        EBadParamSize = -2000,
        ENoComprende = -2001,
        ETooSlow = -2002,
        EBadChannel = -2003,
        ENoAuthority = -2004,
        EInUse = -2005,
        ENoCanDo = -2006,
        ETooFast = -2007,
        ENoDTarget = -2008,
        EBadNChans = -2009,
        ENotRunning = -2010,
        EInvalidGain = -2011,
        ENoSamples = -2012,
        EBadFormat = -2013,
        EUnequalSizes = -2014,
        ENoInterval = -2015,
        ECodeGenOvflw = -2016,
        EUnframeable = -2017,
        EClockRange = -2018,
        EBadCount = -2019,
        ENotSetup = -2020,
        ECodeGenErr = -2021,
        EBadMode = -2022,
        EParamRange = -2023,
        EInvalidCoupling = -2024,
        ENotCreator = -2025,
        EBadSetup = -2026,
        ENoPartStop = -2027,
        ESlaveUnderflow = -2028,
        ECgFailure = -2029,
        EOutputUnderrun = -2030,
        ENoLoop = -2031,
        EBadLoop = -2032,
        EPatchedAlready = -2033,
        EIsSampling = -2034,
        EOlderIic = -2035,
        ENoChangeTarget = -2036,
        ENotOutputGen = -2037,
        EUninitVar = -2038,
        EExtraEndRepeat = -2039,
        ERepeatOverflow = -2040,
        EZNegRepeat = -2041,
        EImm2Inst = -2042,
        EZeroDest = -2043,
        ENoScript = -2044,
        EBadScriptSize = -2045,
        EInvalidVar = -2046,
        EInvalidOpcode = -2047,
        EZNegSampCount = -2048,
        EDacOverflow = -2049,
        EDacUnderflow = -2050,
        EDivZero = -2051,
        EInvalidSerialNum = -2052,
        EBadInterval = -2053,
        EBadQuanta = -2054,
        ENoSuchObject = -2055,
        EObjectWrongType = -2056,

        /// <summary>
        /// The -3000 band has gaps: -3019 to -3049 and -3111 to -3113 are unused.
        /// </summary>
        EBlNotYetImplemented = -3001,
        ENoSuchKey = -3002,
        ESchedFull = -3003,
        EWontStop = -3004,
        EIsBufferOversize = -3005,
        EDmaBuffOverrun = -3006,
        EDmaRcvError = -3007,
        EDacBusy = -3008,
        EMarkedAlready = -3009,
        EDmaFailure = -3010,
        EFkBufferFull = -3011,
        ENoSuchRsrc = -3012,
        EOemBlockOversize = -3013,
        EEeHdrBad = -3014,
        EEeContentBad = -3015,
        ENoRom = -3016,
        EEeUnkFormat = -3017,
        ENoIicDevice = -3018,
        EBadImageSize = -3050,
        EBadCodeSize = -3051,
        EBadDataSize = -3052,
        EPrimaryOverrun = -3053,
        EInvalidPAddr = -3100,
        EInvalidPLen = -3101,
        ESendBusy = -3102,
        EBusInUse = -3103,
        ENoAck = -3104,
        EXmtRedundant = -3105,
        EXmtRejSize = -3106,
        EXmtRejBusy = -3107,
        EXmtRejSrc = -3108,
        ENoPacket = -3109,
        ENotAnAck = -3110,
        ERxQOverflow = -3114,

        ENotSymmetric = -3500,
        EZeroFilter = -3501,
        ECoeffSpace = -3502,
        EOverDiv = -3503,
        ENoRatios = -3504
    }
}
