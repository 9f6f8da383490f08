namespace InterfaceFactoryNS.QuickSetSettings
{
    public enum QuickFlags
    {
        kQuickNotSetOptionFlag,
        KOptimization_NoUI_Update
    }

    /// <summary>
    /// ReadE fills a code's value from the setting, SetE stores the code's value.
    /// </summary>
    public enum QuickSetModeE
    {
        ReadE,
        SetE
    }

    /// <summary>
    /// Keys of a hardware channel's settings; saved as Int16, so values must stay as they are.
    /// </summary>
    public enum QuickSetHardWareKey
    {
        KEnabledE,
        Gain,
        ECorderGain,
        Speed,
        LowPassFilter,
        MainsFilter,
        Invert,
        ACCoupling,
        DiffInputMode,
        AntiAlias,
        LowPassFilterOptions,
        C4D_Amplitude,
        C4D_Offset,
        C4D_Freqency,
        C4D_HG,
        C4DBandwidth,
        PotVersion,
        Mode,
        // The potentiostat's mode: one setting that the driver and the front end read under
        // these names.
        PotentiostatMode = Mode,
        PotentiostatFrontEndMode = Mode,
        AuxBoard,
        Filter,
        Compensation,
        AmplifierControl,
        CurrentScalingControl,
        CellActive,
        CalWithP,
        CBShake,
        PlatinumG,
        A2D1Offset,
        AutoCal,
        ClampEnabled,
        Enable4PCell,
        EnableAD5270,
        EnableAD5593,
        EnableHighCurrentBooster,
        FrequencyResponseRange,
        HighBandwidthMode,
        InSamplingDialog,
        InternalR,
        PodGainMultiplier,
        RzGain
    }

    /// <summary>
    /// Keys of the stimulator output settings. The QSStimulator_ names, MarkerChannel and the
    /// names at the end read the same settings as the Base_ and Range_ names they equal: the
    /// stimulator sources, the user waveform and the potentiostat read them under those names.
    /// </summary>
    public enum QSStimulatorKey
    {
        Base_StimulatorMode,
        Base_StimulatoEnabled,
        QSStimulator_Output = Base_StimulatoEnabled,
        Base_MarkerChannel,
        MarkerChannel = Base_MarkerChannel,
        QSStimulator_Sense = Base_MarkerChannel,
        Base_OutPutMode,
        QSStimulator_OutPut_Mode = Base_OutPutMode,
        Base_OutPut_NumberOfPulses,
        QSStimulator_Number_Stims = Base_OutPut_NumberOfPulses,
        Base_Start_WhenRecordingStarts,
        Base_Start_Delay_MilSeconds,
        Base_Range_OutPutRange,
        Base_Range_AmplitudePercent,
        QSStimulator_VoltageAmpliture = Base_Range_AmplitudePercent,
        Base_Range_BaseLinePercent,
        Range_RangeType,
        Range_FreqencyRateHZ,
        QSStimulator_Frequency = Range_FreqencyRateHZ,
        Pulse_Duration,
        Pulse_Interval,
        QSStimulator_Time_Stims = Pulse_Interval,
        Stimulator_Type,
        Potentiostat_Applied_Current_UI_Output,
        CellVoltRange,
        CellCurrentRange,
        OutputPosition,
        StimPeriod,
        StimPulseOnTime,
        StimPulseOffTime,
        StimStartTime,
        StimPulseLevel,
        StimulatorGain = Base_Range_OutPutRange,
        OutputGain = Base_Range_OutPutRange,
        StimGain = Base_Range_OutPutRange,
        DC = Base_Range_BaseLinePercent,
        BaseLevelZ = Base_Range_BaseLinePercent,
        StimAmps = Base_Range_BaseLinePercent,
        AmplitudeV = Base_Range_AmplitudePercent,
        StimPedistalTime = Base_Range_AmplitudePercent,
        Frequency = Range_FreqencyRateHZ,
        StimFrequencyInHertz = Range_FreqencyRateHZ,
        InitialDelay = Base_Start_Delay_MilSeconds,
        StimPedistalWaitMs = Base_Start_Delay_MilSeconds,
        StimInstances = Base_OutPut_NumberOfPulses
    }

    public enum QSTriggerSettingsKey
    {
        TriggerMode,
        TriggerChannelMode,
        TriggerChannelThreshold,
        Trigger_Slope,
        ExternalContactMode,
        Time_InternalTimer,
        TriggerMode_Start,
        Time_Start,
        TriggerMode_End,
        Time_End,
        Stop_Cycling,
        TriggerMarkerChannel,
        SamplingMode,
        SamplingSweepRuns,
        SamplingDelayMilSecondsBetweenSweeps
    }

    public enum QuickSetDisplaySettingsKey
    {
        Time_Format,
        Graticule_Color,
        Time_AlwaysSeconds,
        Time_DisplayDate,
        Time_DisplayDateUTCE,
        Graticule_Show,
        Graticule_LineGraticule,
        General_LinesBetweenBlocks,
        General_ShowComments,
        General_ShowComments_Line,
        General_ShowComments_Labels,
        Sampling_ChartScrollMode,
        WaveformCursorLine_Enable,
        WaveformCursorLine_Color,
        WaveformCursorLine_Style,
        Overlay_Line_Color,
        Overlay_Line_Style
    }

    public enum QuickSetMenuSettingsKey
    {
        Copy_CopyTimes,
        Copy_CopyPages,
        Copy_Header,
        Copy_UTC_Time,
        Copy_CopyTimesOption,
        Copy_Delimiters_Option
    }

    public enum QuickSetGlobalScanSettingKey
    {
        CurrentActiveRecord
    }

    public enum QS_XYWindowKey
    {
        ZoomWindow_PointsOn,
        ZoomWindow_LineType
    }

    public enum QS_ZoomWindowKey
    {
        ZoomWindow_PointsOn,
        ZoomWindow_LineType
    }

    /// <summary>
    /// Which gains a GetGainsDelegate is asked for: the recorder's, both, or any.
    /// </summary>
    public enum GainWanted
    {
        ECorder,
        BOTH,
        AnyGain
    }

    /// <summary>
    /// Where the stimulator waveform comes from; sent to the unit as one byte. A source object on
    /// the unit (from proc, internal, procumbent) is 0, samples the host installs (user sourced,
    /// AWG) are 1.
    /// </summary>
    public enum StimulatorSourceType
    {
        FromProc,
        Internal = FromProc,
        UserSourced,
        From_InputSettings,
        AWGSample = UserSourced,
        ProcumBent = FromProc
    }

    public enum StimulatorFlagsE
    {
    }

    public enum OutPutMode
    {
        Stimulator_ContinuouslyE,
        Mode_Continuous = Stimulator_ContinuouslyE
    }

    public enum StartModeE
    {
        Start_WhenRecordingStartsE
    }

    public enum TimeTextOption
    {
        SecondsTimeE
    }

    public enum DelimitersOption
    {
        TabE
    }

    public enum ChartSampleE
    {
        ScopeMode
    }
}
