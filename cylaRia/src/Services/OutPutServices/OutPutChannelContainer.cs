/*
 * Creates each output object of one channel on first request, caches it in a field and registers
 * it with the engine factory. GetObjectForChannel is the only place objects are built: it reuses a
 * cached field or creates one, records whether the channel is analog or digital, gives a new
 * object either a set-up id or the caller's id, and registers it. The getters return the cached
 * objects and assert that they exist, so GetObjectForChannel must run for a kind before its getter
 * is used. GetStimulatorSource finds a cached source by its id.
 */
using SolmeZa;
using cylaRia.Factory;
using cylaRia.USB;

namespace cylaRia.Services.OutPutServices
{
    /// <summary>
    /// this class holds all output channels and the event responsible for driving the channel
    /// </summary>
    public class OutPutChannelContainer
    {
        #region Enumerations

        /// <summary>
        /// Stays NotSetE until the first request for a CStdOutput or CDigitalOutput; the creation
        /// asserts expect it to be NotSetE at that point.
        /// </summary>
        private enum OutPutTypeE { AnalogE, DigitalE, NotSetE } ;

        #endregion Enumerations

        #region Member Vars

        /// <summary>
        /// can be one of the datamember below
        /// </summary>
        private CPulseSource _cPulseSource;
        /// <summary>
        /// Each source field stays null until GetObjectForChannel is asked for its class, and is
        /// then reused on every later request.
        /// </summary>
        private CRampSource _cRampSource;
        private CSineSource _cSineSource;
        private CTriangSource _cTriangSource;
        private cPulseRampSource _cPulseRampSource;
        
        /// <summary>
        /// Created only after the output kind has been set, as asserted in GetObjectForChannel.
        /// </summary>
        private CMarker _cMarker;
        private DigitalOutput _cDigitalOutput; // unique for group

        /// <summary>
        /// channel container can only hold one kind of analog output
        /// </summary>
        private COutput _cRawChannelOutPut;
        /// <summary>
        /// initial value is undefined, then it has to be an analog type
        /// </summary>
        private OutPutTypeE _mOutPutType = OutPutTypeE.NotSetE;
        /// <summary>
        /// Passed to the constructor of every stimulator source this container creates.
        /// </summary>
        private readonly SamplerOut _mParent;

        #endregion Member Vars

        #region Constructors

        public OutPutChannelContainer(SamplerOut parent)
        {
            _mParent = parent;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Only CStdOutput is ever stored in _cRawChannelOutPut here, so the cast returns that
        /// object; before creation the asserts fire and null is returned.
        /// </summary>
        public CStdOutput AnalogChannel()
        {
            DebugAssertError.Assert(_mOutPutType == OutPutTypeE.AnalogE, "Assert()");

            DebugAssertError.Assert(_cRawChannelOutPut != null, "Assert()");
            return _cRawChannelOutPut as CStdOutput;
        }

        /// <summary>
        /// Compares the id against the sources in a fixed order (pulse, ramp, sine, triangle,
        /// pulse-ramp) and returns the first match; unset sources are skipped, and null is returned
        /// when nothing matches.
        /// </summary>
        public StimulatorSource GetStimulatorSource(ObjectInstanceId item)
        {
            if(_cPulseSource != null && _cPulseSource.ServiceClassId == item)
            {
                return _cPulseSource;
            }
            else if(_cRampSource != null && _cRampSource.ServiceClassId == item)
            {
                return _cRampSource;
            }
            else if(_cSineSource != null && _cSineSource.ServiceClassId == item)
            {
                return _cSineSource;
            }
            else if(_cTriangSource != null && _cTriangSource.ServiceClassId == item)
            {
                return _cTriangSource;
            }
            else if(_cPulseRampSource != null && _cPulseRampSource.ServiceClassId == item)
            {
                return _cPulseRampSource;
            }

            return null;
        }

        /// <summary>
        /// pulse is used by cc mode
        /// </summary>
        public CPulseSource GetPulseSource()
        {
            DebugAssertError.Assert(_cPulseSource != null, "Assert()");
            return _cPulseSource;
        }

        public CMarker GetMarker()
        {
            DebugAssertError.Assert(_cMarker != null, "Assert()");
            return _cMarker;
        }

        public DigitalOutput GetDigitalOutput()
        {
            DebugAssertError.Assert(_cDigitalOutput != null, "Assert()");
            return _cDigitalOutput;
        }

        /// <summary>
        /// used for dac recompose and dac decompose
        /// </summary>
        public ObjectInstanceId GetObjectForChannel(ObjectClassId pick, ObjectInstanceId newTargetId = ObjectInstanceId.KNoObject)
        {
            ServicesBase cExtent = null;
            var  cNewObject = false;

            // In every case an existing object is reused, and cNewObject is set only when the
            // object is created during this call.
            switch(pick)
            {
                case ObjectClassId.CStdOutput:
                    if(_cRawChannelOutPut == null)
                    {
                        // The asserts on _mOutPutType allow only one raw output kind per
                        // container: analog and digital cannot both be created.
                        DebugAssertError.Assert(_mOutPutType == OutPutTypeE.NotSetE, "Assert()");
                        _cRawChannelOutPut = new CStdOutput();
                        _mOutPutType = OutPutTypeE.AnalogE;
                        cNewObject = true;
                    }

                    cExtent = _cRawChannelOutPut;

                    break;
                case ObjectClassId.CDigitalOutput:
                    if(_cDigitalOutput == null)
                    {
                        DebugAssertError.Assert(_mOutPutType == OutPutTypeE.NotSetE, "Assert()");
                        _cDigitalOutput = new DigitalOutput();
                        _mOutPutType = OutPutTypeE.DigitalE;
                        cNewObject = true;
                    }

                    cExtent = _cDigitalOutput;
                    break;

                case ObjectClassId.CMarker:
                    if(_cMarker == null)
                    {
                        // A marker may only be added once a raw output has set the kind, and this
                        // assignment then records the kind as AnalogE.
                        DebugAssertError.Assert(_mOutPutType != OutPutTypeE.NotSetE, "Assert()");
                        _cMarker = new CMarker();
                        _mOutPutType = OutPutTypeE.AnalogE;
                        cNewObject = true;
                    }

                    cExtent = _cMarker;
                    break;

                case ObjectClassId.CPulseSource:
                    if(_cPulseSource == null)
                    {
                        // Creating a source leaves _mOutPutType unchanged, so sources can be added
                        // whatever the output kind is.
                        _cPulseSource = new CPulseSource(_mParent);
                        cNewObject = true;
                    }

                    cExtent = _cPulseSource;
                    break;

                case ObjectClassId.CRampSource:
                    if(_cRampSource == null)
                    {
                        _cRampSource = new CRampSource(_mParent);
                        cNewObject = true;
                    }

                    cExtent = _cRampSource;
                    break;

                case ObjectClassId.CSineSource:
                    if(_cSineSource == null)
                    {
                        _cSineSource = new CSineSource(_mParent);
                        cNewObject = true;
                    }

                    cExtent = _cSineSource;
                    break;

                case ObjectClassId.CPulseRampSource:
                    if (_cPulseRampSource == null)
                    {
                        _cPulseRampSource = new cPulseRampSource(_mParent);
                        cNewObject = true;
                    }

                    cExtent = _cPulseRampSource;
                    break;

                case ObjectClassId.CTriangSource:
                    if(_cTriangSource == null)
                    {
                        _cTriangSource = new CTriangSource(_mParent);
                        cNewObject = true;
                    }

                    cExtent = _cTriangSource;
                    break;

                default:
                    // For an unknown class the error is reported, cExtent stays null and
                    // cNewObject stays false, so nothing is registered and 0 is returned.
                    DebugAssertError.Assert0EventMessage(EventE.NoEventE, IssueLevelE.SystemErrorMessageLevel,
                        "OutPutChannelContainer::GetObjectForChannel, did not find object: " + pick);
                    break;
            }

            // Registration happens once per object, in the call that creates it. For example, the
            // first CPulseSource request creates, registers and returns a new id, and a second
            // request returns the same id without registering again.
            if(cNewObject)
            {
                // With the default KNoObject, the new object sets up its own id through the engine
                // factory. Otherwise it takes the caller's id, so a rebuilt object can keep an
                // existing id.
                if(newTargetId == ObjectInstanceId.KNoObject)
                {
                    cExtent.SetUpObjectId(ECorderEngineServices.EngineFactory(), false);
                }
                else
                {
                    cExtent.ServiceClassId = newTargetId;
                }

                // The same factory instance that may have assigned the id also receives the new
                // object.
                ECorderEngineServices.EngineFactory().AddServiceAndSetUp(cExtent);
            }

            // Yields the cached or new object's id, or 0 when the class was not recognized.
            return (cExtent != null) ? cExtent.ServiceClassId : 0;
        }
        #endregion Methods
    }
}
