using cylaRia.USB;
using cylaRia.Device;
using InterfaceFactoryNS.Settings;
using SolmeZa;
using HardWareSettings;
using cylaRia.Factory;
using InterfaceFactoryNS.CommonTypes;

namespace cylaRia.Sampling
{
    /// <summary>
    /// The interface doesn't specify a sampler.  IT specifies Electrophysiological recorder
    /// </summary>
    public class ECorderSampler
    {
        /// <summary>
        /// The device that this object uses
        /// </summary>
        public ECorderInterface Device{ get; private set;}          
        protected SamplingSettingsUsb MSamplingSettings;

        public virtual bool SetUp_InSampling(ECorderEngineServices parent,
           IRecordingSettings recordingSettings,DeviceSamplingState deviceSamplingState, out ECorderSpeed maxSpeedNeeded
            , IHardWareSamplingTools mHardWareSamplingTools)
        {
            // The out parameter must be assigned, so the base class sets it to null and reports
            // failure. Overrides supply the real speed.
            maxSpeedNeeded = null;
            return false;
        }
        /// <summary>
        /// Send a message to install sample rate and guide light
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public virtual bool SetUp_InDigitalSampling(ECorderEngineServices parent,
                        IRecordingSettings recordingSettings, DeviceSamplingState deviceSamplingState, ECorderSpeed speed)
        {
            // The base sampler does no digital setup and reports failure. Derived samplers
            // override it.
            return false;
        }
        /// <summary>
        /// Send a message to install sample rate and guide light
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public virtual MessageDataBlock SetUp_OutSampling(ECorderEngineServices parent,
                                        IRecordingSettings recordingSettings)
        {
            // A null result means no output-sampling message is sent.
            return null;
        }
        /// <summary>
        /// This triggers sampling on all input modules
        /// We expect to get one message per object
        /// </summary>
        /// <returns>null - as usual messages it's up to us to do the reading</returns>
        public virtual MessageDataBlock StartSampling(ECorderEngineServices parent)
        {
            // The base class starts nothing and returns null.
            return null;
        }


        /// <summary>
        /// Start using the output, and then sampling
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public virtual MessageDataBlock Start_Stimulate(ECorderEngineServices parent)
        {
            return null;
        }
        /// <summary>
        /// Start using the output, and then sampling
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public virtual MessageDataBlock Stimulate_InstallSamples(ECorderEngineServices parent)
        {
            return null;
        }
        /// <summary>
        /// Please turn off anything initialized for sampling
        /// </summary>
        public virtual void EndSampling()
        {
            
        }
        
        /// <summary>
        /// What is the fastest rate that we sample?
        /// </summary>
        /// <returns></returns>
        public virtual int MaxSamplePerSecondsIn(ECorderEngineServices parent)
        {
            // -1 means the base sampler has no known input rate, so callers must treat negative
            // values as unknown.
            return -1;
        }

        public ECorderSampler(ECorderInterface device)
        {
            // The device is fixed at construction. Its setter is private.
            Device = device;
        }
        /// <summary>
        /// resets FPGA and software settings
        /// Do not use timeouts, since this is intended to reset after 
        /// a timeout.
        /// </summary>
        public virtual void Reset()
        {
        }
        /// <summary>
        /// Empty in the base class. Derived samplers provide the per-step work.
        /// </summary>
        public virtual void DoOneStep()
        { }
        public virtual void ShutDownDevice()
        { }
    }
}
