
/*
 * Constants for a potentiostat front end: device version codes, operating modes, cell and mode
 * selectors, DAC modes, register access codes and register pointers, plus one flat set of gain,
 * filter and control bit values. control_t holds one ushort per named control register and dirty_t
 * holds a bool for each of the same names, so the two structs are kept in step field by field.
 * Values are written by hand with no generated sequence, so any new member must be checked by
 * number against its neighbours.
 */
namespace cylaRia.Device.FrontEnds.Potentiostat
{

    public enum TriggerInputModeEnum
    {
        TriggerInputPullupOff = 0,
        TriggerInputPullupOn = 1
    }

    internal enum AccessMode
    {
        /// <summary>
        /// Every access code sets only the upper four bits (0x00 to 0x70) and leaves the low nibble
        /// clear.
        /// </summary>
        modeConfig = 0x00,
        modeDACWrite = 0x10,
        modeADCRead = 0x40,
        modeDACRead = 0x50,
        modeGPIORead = 0x60,
        modeRegisterRead = 0x70
    };

    internal enum ControlReg
    {
        /// <summary>
        /// Every pointer fits in the low four bits (0x02 to 0x0f); no member takes 0x0e.
        /// </summary>
        ptrADCSequence = 0x02,
        ptrGPControl = 0x03,
        ptrADCInSelect = 0x04,
        ptrDACOutSelect = 0x05,
        ptrPulldownSelect = 0x06,
        ptrLDACMode = 0x07,
        ptrGPOutputSelect = 0x08,
        ptrGPOutWriteData = 0x09,
        ptrGPInputSelect = 0x0a,
        ptrPowerDownRefControl = 0x0b,
        ptrOpenDrainSelect = 0x0c,
        ptrThreeStateSelect = 0x0d,
        ptrSoftwareReset = 0x0f,
    };


    public enum SelectFeEnum
    {
        KExternalFe = 0,
        KInternalFe = 1,
    };

    public enum PotentiostatVersion
    {
        /// <summary>
        /// Members may share a number, as kQuadStatVersion1 and kPicostatV2 both do at 9, so
        /// converting a value back to a name can give either.
        /// </summary>
        kPotentiostat = 3,
        kPicostat = 0x0005,
        kPicostatV2 = 9,
        kPicostatRevC = 65,
        kPotentiostat2 = 49,
        kHighSpeedPot2 = 19,
        kZStat = 21,
        kER466revA = 0x08F,
        kER466revB = 0x08E,
        kEA163v2 = 0x081,
        kEA165 = 0x082,
        kER467 = 0x083,
        kBankFEVersion = 7,
        kQuadStatVersion1 = 9 // should be same as Picostat V2
    };
    
    
    public enum PotentiostatMode
    {
        ModeNotSet = 0,
        
        /// <summary>
        /// Each P/G pair differs only in bit 0: the P value is even and its G value is P + 1, so
        /// StandbyP 0x02 pairs with StandbyG 0x03. The HighZ and Zra groups run standby, dummy,
        /// real over three consecutive values instead.
        /// </summary>
        StandbyP = 0x02,
        StandbyG = 0x03,

        ConnectDummyP = 0x04,
        ConnectDummyG = 0x05,

        ConnectRealP = 0x06,
        ConnectRealG = 0x07,

        StandbyHighZ = 0x08,
        ConnectDummyHighZ = 0x09,
        ConnectRealHighZ = 0x0a,

        StandbyZra = 0x0b,
        ConnectDummyZra = 0x0c,
        ConnectRealZra = 0x0d
    };



    public enum WhichCell
    {
        /// <summary>
        /// CellDummy and CellReal take 1 and 2 implicitly, the same standby, dummy, real order used
        /// in PotentiostatMode; CellWhatever is -1, outside that range.
        /// </summary>
        CellStandby = 0,
        CellDummy,
        CellReal,
        CellWhatever = -1
    };

    public enum WhichMode
    {
        ModePot = 0,
        ModeGalv,
        ModeZra,
        ModeHighZ,
        /// <summary>
        /// Takes 4 implicitly, the count of the four modes above it, so inserting a mode before it
        /// changes this count; ModeWhatever stays at -1 either way.
        /// </summary>
        KNumPot2Modes,
        ModeWhatever = -1
    };


    /// <summary>
    /// The members are flat constants for several register bytes, so many share values (KGain100mA,
    /// K4ZGain5A and KSelectDummyCellBits are all 0x03); test them with masks, and expect a
    /// value-to-name lookup to pick any of the equal names.
    /// </summary>
    public enum ChipStates
    {
        Undef = 0xFF, // no front-end gain code: the gain is left as it is
       KResetOverloadBit = 0x20,
        /// <summary>
        /// Mask over the low nibble, which holds every KGain and K4ZGain code below.
        /// </summary>
        kGainBits = 0x0f,

        kGainBit1A = 0x10,
        /// <summary>
        /// Works out to 0x12: the bit 0x10 plus code 0x02, which is the same low nibble as
        /// KGain10mA.
        /// </summary>
        kGain1A = kGainBit1A + 0x02,
        KGain100mA = 0x03,
        KGain10mA = 0x02,
        KGain1mA = 0x07,
        KGain100uA = 0x06,
        KGain10uA = 0x0b,
        KGain1uA = 0x0a,
        KGain100nA = 0x0e,
        
        /// <summary>
        /// These codes reuse the nibble values of the KGain set and add 0x0f, which that set does
        /// not use.
        /// </summary>
        K4ZGain5A = 0x03,
        K4ZGain500mA = 0x02,
        K4ZGain50mA = 0x07,
        K4ZGain5mA = 0x06,
        K4ZGain500uA = 0x0b,
        K4ZGain50uA = 0x0a,
        K4ZGain5uA = 0x0f,
        K4ZGain500nA = 0x0e,
        
        KSelectPotModeSelBit = 0x10,
        /// <summary>
        /// Filter codes use only bits 6 and 7, so (value &amp; KFilterMask) yields exactly one of
        /// the four KFilter values.
        /// </summary>
        KFilterMask = 0xc0,
        KFilter10KHz = 0x00,
        KFilter1KHz = 0x40,
        KFilter100Hz = 0x80,
        KFilter10Hz = 0xc0,
        
        KWeDisableBit = 0x01,
        KAeDisableBit = 0x02,
        /// <summary>
        /// 0x03 equals KWeDisableBit | KAeDisableBit.
        /// </summary>
        KSelectDummyCellBits = 0x03,

        KiROscReset = 0x04,
        KOcDisable = 0x08,
        KIrCompDisBit = 0x10,
        KOscDisBit = 0x20,
        KHighStabDisBit = 0x40,
        KZraDisBit = 0x80,
        
        KConnectEIn = 0x01,
        KConnectExtIn = 0x02,
        KConnectWave = 0x04,
        /// <summary>
        /// 0x07 is the OR of the three KConnect bits above it.
        /// </summary>
        KSourceSelectMask = 0x07,
        
        KAuxConnectBit = 0x08,
        KOverloadSenseBit = 0x20,

        /* for files */

        kIntFB = 0x80,
  
        /* for HspFile */
        kGainBit_1A = 0x40,
        kHighPower_DCOK = 0x20,	/* hardware failure */
        kLimitCurrent100mA = 0x10,

        /* for pod not fitted */
        kNotFittedG0G1G2G3 = 0x0F,
        kAuxConnectBit = 8,
	 
        k4ELModeBit = 0x10,
        KMaxDac = 4000,
        KDacPort = 0x94
    };

    /// <summary>
    /// Has one ushort for each ControlReg pointer except ptrSoftwareReset, named after it;
    /// ptrGPOutWriteData maps to GPOutputData.
    /// </summary>
    public struct control_t
    {
        public ushort ADCSequence;
        public ushort GPControl;
        public ushort ADCInSelect;
        public ushort DACOutSelect;
        public ushort PulldownSelect;
        public ushort LDACMode;
        public ushort GPOutputSelect;
        public ushort GPOutputData;
        public ushort GPInputSelect;
        public ushort PowerDownRefControl;
        public ushort OpenDrainSelect;
        public ushort ThreeStateSelect;
    };

    /// <summary>
    /// Has one bool for each control_t field, with the same names, so a field added to one struct
    /// needs adding to the other.
    /// </summary>
    public struct dirty_t
    {
        public bool ADCSequence;
        public bool GPControl;
        public bool ADCInSelect;
        public bool DACOutSelect;
        public bool PulldownSelect;
        public bool LDACMode;
        public bool GPOutputSelect;
        public bool GPOutputData;
        public bool GPInputSelect;
        public bool PowerDownRefControl;
        public bool OpenDrainSelect;
        public bool ThreeStateSelect;
    };

    internal enum  DacMode 
    {
   	/// <summary>
   	/// The four clamp modes step by 2 (0x00 to 0x06), and dacIRComp takes the odd value 0x07.
   	/// </summary>
   	dacPosVClamp = 0x00,
	dacPosIClamp = 0x02,
	dacNegVClamp = 0x04,
	dacNegIClamp = 0x06,
	dacIRComp    = 0x07
    };

    public enum KPS
    {
        kPSAVersion = 2,
        kPSANumLevels = 5
    };

} // namespace cylaRia.Device.FrontEnds.Potentiostat
