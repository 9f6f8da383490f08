using System.Collections.Generic;
using InterfaceFactoryNS.HardWare;

namespace InterfaceFactoryNS
{
    /// <summary>
    /// The part of a USB recording unit that lists the attached units and opens one without a
    /// document, as the firmware updater does.
    /// </summary>
    public interface IEDaqLimitedAccessI
    {
        List<HardWareDevicePortInfo> GetListOfAttachedDevices(bool usingInBetweenData);
        void LimtedInitialize(HardWareDevicePortInfo device);
        void LimitedShutDown();
    }
}
