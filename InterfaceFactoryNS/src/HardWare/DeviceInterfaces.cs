/*
 * Declares the contracts of a recording device, split by concern: channel names and front-end
 * capabilities, unit identity, front-end zeroing, analog inputs, sampling and stimulator output.
 * Per-channel calls take a HardwareClientChannelIndex. Sampling is prepared with the recording
 * settings and a data callback before it is started, and both steps report through a
 * DeviceSamplingState. Several interfaces here declare no members.
 */
using InterfaceFactoryNS.CommonTypes;
using InterfaceFactoryNS.QuickSetSettings;
using InterfaceFactoryNS.Settings;

namespace InterfaceFactoryNS.HardWare
{
    /// <summary>
    /// What a front end (or a recorder channel) on a hardware channel can do. GUIDForClass names
    /// the settings class of the channel.
    /// </summary>
    public interface DriverCapabilitiesI
    {
        FrontEndType FrontEndType { get; }
        GUID_ID.MyGuid GUIDForClass();
        byte Version { get; }
        uint[] AmplitudePercentagesList { get; }
        uint[] FrequencySelectionsList { get; }
    }

    public interface RALVIVODeviceI
    {
        string HardwareChannelName(HardwareClientChannelIndex hChan);
        FrontEndType GetFrontEndType(HardwareClientChannelIndex hChan);
        DriverCapabilitiesI GetDriverCapabilities(HardwareClientChannelIndex hChan);
    }

    /// <summary>
    /// Identity of a connected unit.
    /// </summary>
    public interface HardWareDetailsI
    {
        string InfoString();
        string BoxType { get; }
    }

    public interface ConnectedDeviceInfoI
    {
        HardWareDetailsI DeviceHardwareDetails();
    }

    public interface PodHardwareI
    {
    }

    public interface FrontEndsDevicesI
    {
        PodHardwareI Pod_Device_GetDevice(HardwareClientChannelIndex hChan);
        /// <summary>
        /// Progress goes to callBack; the callee stops when the callback returns false.
        /// </summary>
        bool FrontEnd_Zero_Device(HardwareClientChannelIndex hChan, UpdateStatusD callBack);
    }

    public interface AnalogInputI
    {
        int InputAnalogCount();
        /// <summary>
        /// This has the same signature as GetDriverCapabilities in RALVIVODeviceI, so a class that
        /// implements both interfaces can satisfy both with one method.
        /// </summary>
        DriverCapabilitiesI GetDriverCapabilities(HardwareClientChannelIndex hChan);
        FrontEndType GetChannelType(HardwareClientChannelIndex hChan);
    }

    public interface SamplingI
    {
        void Frontend_Update(HardwareClientChannelIndex hChan, bool sampling);
        bool Sampling_Prepare2Sample_ActivateHardWareChannels(bool[] enableChannels);
        /// <summary>
        /// Sampled data, and the end or cancelling of an operation, reach the document through
        /// delegateForNewData. The returned state lists the channels that were set up and holds an
        /// error text when NoErrors is false.
        /// </summary>
        DeviceSamplingState Sampling_Prepare2Sample(IRecordingSettings recordingSettings, DataReceived_CallBack delegateForNewData);
        /// <summary>
        /// Check NoErrors on the returned state before relying on its channel list.
        /// </summary>
        DeviceSamplingState Sampling_StartSampling(IRecordingSettings recordingSettings);
        int MaxSamplePerSecondsIn();
        void Sampling_StopSampling();
    }

    public interface OutPutInterfaceI
    {
        bool Analog_Stimulator_Active();
        void Analog_Stimulator_Update_RealTime();
        void UpdateFrontEnd();
    }

    public interface DigitalInterfaceI
    {
    }

    public interface SettingI
    {
    }

    public interface DeviceInterfaceV2I
    {
    }

    public interface DeviceInitiationTearDownI
    {
    }
}
