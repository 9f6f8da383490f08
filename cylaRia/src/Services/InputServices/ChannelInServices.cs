/*
 * Keeps, for one input stream, at most one instance of each kind of processing object, creating it
 * on first request and registering it with the engine factory. GetObjectForChannel is the entry
 * point: it picks the field that matches the requested class id, creates the object if that field
 * is null, gives it an id from the factory or from the caller, adds it to the factory and returns
 * its id. The channel's source is analog or digital, fixed by whichever source object is requested
 * first. AnalogChannel and GetDigitalInputChannel read that source back and assert the matching
 * kind. FreeAllObjects removes the processing objects from the factory but does not touch the two
 * source fields or the output kind.
 */
using System;
using System.Linq;
using SolmeZa;
using cylaRia.Factory;
using cylaRia.USB;                          // class Ids
using cylaRia.Services.FrontEnds;
using cylaRia.Services.Data_stream_manipulation;

namespace cylaRia.Services.InputServices
{
    public class ChannelInServices
    {
        /// <summary>
        /// Records which source kind this channel has: NotSetE until the first CDiffAmp or
        /// CDigitalInput request, after which the shown code never changes it.
        /// </summary>
        enum OutPutTypeE
        {
            AnalogE,
            DigitalE,
            NotSetE
        }
        /// <summary>
        /// Holds the analog source, declared as CInput but only ever assigned a CDiffAmp here,
        /// which is why AnalogChannel casts it back.
        /// </summary>
        private CInput _cRawChannelInPut;
        private DigitalInput _cDigitalInput;
        private CLoPassCi2Filter _cLoPassCi2Filter;
        private CLoPassIi4Filter _cLoPassIi4Filter;
        private CInverterServices _cInverterServices;
        private CMainsCombFilter _cMainsCombFilter;
        private CAvimator _cAvimator;
        private CDecimator _cDecimator;

        private OutPutTypeE _mOutPutType = OutPutTypeE.NotSetE;
        /// <summary>
        /// index is the unique input_stream index and allows
        /// multiple outputs for each channel
        /// passing the same index value also to create each new object
        /// index is only used to create new objects
        /// </summary>
        /// <param name="index"></param>
        public ChannelInServices(Int32 index)
        {
            Index = index;
        }
        public Int32 Index { get; private set; }
        /// <summary>
        /// Removes the service from the engine factory only when it is non-null and always returns
        /// null, so callers clear their own fields afterwards.
        /// </summary>
        private Object FreeObject(ServicesBase service)
        {
            if (null != service)
            {
                ECorderEngineServices.EngineFactory().RemoveService(service);
            }
            return null;
        }
        /// <summary>
        /// Removes the filter and data stream objects of this channel
        /// from the engine factory and forgets them.
        /// </summary>
        public void FreeAllObjects()
        {
            FreeObject(_cLoPassCi2Filter);

            FreeObject(_cLoPassIi4Filter);

            FreeObject(_cInverterServices);

            FreeObject(_cMainsCombFilter);

            FreeObject(_cAvimator);
            FreeObject(_cDecimator);

            // Clearing the fields after removal makes a later GetObjectForChannel call create and
            // register fresh objects instead of handing back ones already removed from the
            // factory.
            _cLoPassCi2Filter = null;
            _cLoPassIi4Filter = null;
            _cInverterServices = null;
            _cMainsCombFilter = null;
            _cAvimator = null;
            _cDecimator = null;
        }
        /// <summary>
        /// note by default the pipe line is UNSORTED
        /// you will need to sort it if that what you want
        /// subordinate objects inherit the instance Id of their master
        /// </summary>
        /// <param name="newTargetId">DO NOT pass the ObjectInstanceId.KNoObject   unless you know what you are doing</param>
        public ObjectInstanceId GetObjectForChannel(ObjectClassId pick, ObjectInstanceId newTargetId = ObjectInstanceId.KNoObject)
        {
            // Tells whether this call created the object, so that id setup and registration happen
            // once per object rather than on every lookup of an existing one.
            Boolean newAdded = false;
            ServicesBase foundObj = null;

            switch (pick)
            {
                case ObjectClassId.CDiffAmp:
                    // Unlike the other objects, CDiffAmp is built with this channel passed in; the
                    // assert catches asking for an analog source after a digital one was chosen.
                    if (null == _cRawChannelInPut)
                    {
                        DebugAssertError.Assert(_mOutPutType == OutPutTypeE.NotSetE, "Assert()");
                        _cRawChannelInPut = new CDiffAmp(this);
                        _mOutPutType = OutPutTypeE.AnalogE;
                        newAdded = true;
                    }
                    foundObj = _cRawChannelInPut;
                    break;
                case ObjectClassId.CLoPassCi2Filter:
                    if (null == _cLoPassCi2Filter)
                    {
                        _cLoPassCi2Filter = new CLoPassCi2Filter();
                        newAdded = true;
                    }
                    foundObj = _cLoPassCi2Filter;
                    break;
                case ObjectClassId.CInverter:
                    if (null == _cInverterServices)
                    {
                        _cInverterServices = new CInverterServices();
                        newAdded = true;
                    }
                    foundObj = _cInverterServices;
                    break;
                case ObjectClassId.CMainsCombFilter:
                    if (null == _cMainsCombFilter)
                    {
                        _cMainsCombFilter = new CMainsCombFilter();
                        newAdded = true;
                    }
                    foundObj = _cMainsCombFilter;
                    break;
                case ObjectClassId.CLoPassIi4Filter:
                    if (null == _cLoPassIi4Filter)
                    {
                        _cLoPassIi4Filter = new CLoPassIi4Filter();
                        newAdded = true;
                    }
                    foundObj = _cLoPassIi4Filter;
                    break;
                case ObjectClassId.CDigitalInput:
                    if (null == _cDigitalInput)
                    {
                        // The assert catches asking for a digital source after an analog one was
                        // chosen, since the output kind is set only once.
                        DebugAssertError.Assert(_mOutPutType == OutPutTypeE.NotSetE, "Assert()");
                        _cDigitalInput = new DigitalInput();
                        _mOutPutType = OutPutTypeE.DigitalE;
                        newAdded = true;
                    }
                    foundObj = _cDigitalInput;
                    break;
                case ObjectClassId.CAvimator:
                    if (null == _cAvimator)
                    {
                        _cAvimator = new CAvimator();
                        newAdded = true;
                    }
                    foundObj = _cAvimator;
                    break;
                case ObjectClassId.CDecimator:
                    if (null == _cDecimator)
                    {
                        _cDecimator = new CDecimator();
                        newAdded = true;
                    }
                    foundObj = _cDecimator;
                    break;
                // Any class id without a case leaves foundObj null, so the method returns
                // KNoObject below and nothing is registered.
                default:
                    break;
            }

            if (null == foundObj)
            {
                return ObjectInstanceId.KNoObject;
            }

            if (newAdded)
            {
                // With the default KNoObject the factory assigns a new id; any other value is
                // copied into ServiceClassId as is, so two objects can end up sharing one id.
                if (ObjectInstanceId.KNoObject == newTargetId)
                {
                    foundObj.SetUpObjectId(ECorderEngineServices.EngineFactory(), true);
                }
                else
                {
                    foundObj.ServiceClassId = newTargetId;
                }
                ECorderEngineServices.EngineFactory().AddServiceAndSetUp(foundObj);
            }
            // For an object that already existed, newTargetId is ignored and the id given at its
            // creation is returned.
            return foundObj.ServiceClassId;
        }
        public CDiffAmp AnalogChannel()
        {
            // Valid only after a CDiffAmp request; the first assert checks the chosen kind, the
            // second that the field was set.
            DebugAssertError.Assert(_mOutPutType == OutPutTypeE.AnalogE, "Assert()");
            DebugAssertError.Assert(null != _cRawChannelInPut, "Assert()");
            return _cRawChannelInPut as CDiffAmp;
        }
        public DigitalInput GetDigitalInputChannel()
        {
            // Valid only after a CDigitalInput request; both the output kind and the stored object
            // are checked before returning it.
            DebugAssertError.Assert(_mOutPutType == OutPutTypeE.DigitalE, "Assert()");
            DebugAssertError.Assert(null != _cDigitalInput, "Assert()");
            return _cDigitalInput;
        }
    }
}
