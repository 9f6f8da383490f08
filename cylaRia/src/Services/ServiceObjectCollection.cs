using System.Collections.Generic;
using System.Linq;
using cylaRia.Factory;
using cylaRia.USB;

namespace cylaRia.Services
{
    /// <summary>
    /// The engine's registry of its services. A service is found by its class id, or by the
    /// instance id of the unit object it stands for once the unit has given it one. The reader
    /// thread looks services up while the caller's thread adds and removes them, so every access
    /// holds the list's lock.
    /// </summary>
    public class ServiceObjectCollection
    {
        private readonly ECorderEngineServices _mEngine;
        private readonly List<ServicesBase> _mServices = new List<ServicesBase>();

        public ServiceObjectCollection(ECorderEngineServices engine)
        {
            _mEngine = engine;
        }

        public void AddService(ServicesBase service)
        {
            lock (_mServices)
            {
                _mServices.Add(service);
            }
        }

        /// <summary>
        /// Registers a service made after start-up; one that holds no unit object yet adopts or
        /// creates one first.
        /// </summary>
        public void AddServiceAndSetUp(ServicesBase service)
        {
            if (service.ServiceClassId == ObjectInstanceId.KNoObject)
            {
                service.SetUpObjectId(_mEngine);
            }
            AddService(service);
        }

        /// <summary>
        /// Unregisters a service. A unit object this program created is freed on the unit first.
        /// </summary>
        public void RemoveServiceFromEngine(ServicesBase service)
        {
            if (service.DoWeOwnThisService() && service.ServiceClassId != ObjectInstanceId.KNoObject)
            {
                _mEngine.CreateAndSendMessageV2Local(ObjectClassId.CObjectServices, ActionType.SFreeInstance,
                    new DataPairs((short)service.ServiceClassId));
            }
            lock (_mServices)
            {
                _mServices.Remove(service);
            }
        }

        /// <summary>
        /// The first service registered for the class, or null.
        /// </summary>
        public ServicesBase LookUpObject(ObjectClassId classId)
        {
            lock (_mServices)
            {
                return _mServices.FirstOrDefault(s => s.ClassId == classId);
            }
        }

        /// <summary>
        /// The service that stands for the unit object, or null; no service answers for KNoObject.
        /// </summary>
        public ServicesBase LookUpObject(ObjectInstanceId instanceId)
        {
            if (instanceId == ObjectInstanceId.KNoObject)
            {
                return null;
            }
            lock (_mServices)
            {
                return _mServices.FirstOrDefault(s => s.ServiceClassId == instanceId);
            }
        }

        /// <summary>
        /// A copy, so callers may send messages that add or remove services while they walk it.
        /// </summary>
        public IEnumerable<ServicesBase> ServicesList()
        {
            lock (_mServices)
            {
                return _mServices.ToList();
            }
        }

        /// <summary>
        /// Adopts or creates the unit object of each service (ServicesBase.SetUpObjectId).
        /// setUpAgain also redoes the services that already hold one, as after the unit has been
        /// updated. False when any service could not get its object, so the unit needs a restart.
        /// </summary>
        public bool SetUpServices(ECorderEngineServices engine, bool setUpAgain)
        {
            bool allSetUp = true;
            foreach (ServicesBase service in ServicesList())
            {
                if (setUpAgain || service.ServiceClassId == ObjectInstanceId.KNoObject)
                {
                    allSetUp = service.SetUpObjectId(engine) && allSetUp;
                }
            }
            return allSetUp;
        }

        /// <summary>
        /// One InfoString line per service: name, sender, class and instance.
        /// </summary>
        public string GetObjectInfo()
        {
            return string.Join("\n", ServicesList().Select(s => s.InfoString()));
        }

        public void InitializeDeviceForNewFile()
        {
            foreach (ServicesBase service in ServicesList())
            {
                service.InitializeNewDocument();
            }
        }

        /// <summary>
        /// Frees the unit objects this program created. The adopted ones (container, samplers)
        /// stay registered, so the engine can still abandon them and say goodbye.
        /// </summary>
        public void ShutDown()
        {
            foreach (ServicesBase service in ServicesList().Where(s => s.DoWeOwnThisService()))
            {
                RemoveServiceFromEngine(service);
            }
        }
    }
}
