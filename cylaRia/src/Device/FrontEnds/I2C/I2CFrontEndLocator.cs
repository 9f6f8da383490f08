using System.Collections.Generic;
using cylaRia.Device.Pods.PodControlsNS.Code;
using cylaRia.Factory;
using InterfaceFactoryNS.CommonTypes;
using cylaRia.Device.Pods;

namespace cylaRia.Device.FrontEnds.I2C
{
  /// <summary>
  /// Scans all I2C slots, makes drivers for the front ends it recognises, and checks pods for
  /// changes.
  /// </summary>
  public class I2CFrontEndLocator : I2CCommands
  {
    private readonly List<FrontEndDriverBaseClass> _mFrontEnd = new List<FrontEndDriverBaseClass>();

    public I2CFrontEndLocator(ECorderEngineServices engine) : base(engine)
    {
      
    }

    /* find attached devices and create new devices for each attached device */
    public List<FrontEndDriverBaseClass> FindAttachedDevices()
    {
      // The list is reused, so a list returned by an earlier scan is cleared and refilled.
      _mFrontEnd.Clear();

      for (var i = 0; i < TotalNumberOfPossibleDevices(); ++i)
      {
        var device = (DeviceNumberType) i;

        byte[] dataIn = null;

        // Deselect first so the following select always goes to the device, even for the slot
        // already marked current.
        FeDeselect();

        var selected = FeSelect(device);

        if (selected == false)
        {
          continue; // (empty slot)
        }

        // A front end must accept a write of 0xff and then answer a one byte read at the base
        // address; otherwise the slot is skipped.
        if (Send_I2C_Byte(device, DeviceAddressType.KMinDeviceAddress, 0xff) == false)
        {
          continue; // not a valid front end
        }

        if (Get_IC2_Bytes(device, DeviceAddressType.KMinDeviceAddress, out dataIn, 1) == false)
        {
          continue; // not a valid front end
        }

        // The channel search runs before the type is known, on every responding front end.
        var hwChan = new HardwareClientChannelIndex(FindChannelAttached(device));

        var newFe = LoadFrontEnd(device, dataIn, hwChan);
        if (newFe != null) _mFrontEnd.Add(newFe);
        else Send_I2C_Byte(device, DeviceAddressType.KMinDeviceAddress, 0xff);
      } // done trying to find the front ends

      return _mFrontEnd;
    }

    public bool FindChangedPods(IPodControlsI podControlsI, 
      DeviceNumberType deviceNumber, PodHardware currentPod, out PodHardware newPod)
    {
      newPod = null;
      // Slot numbers at or above the slot count are never pods.
      if ((int) deviceNumber >= TotalNumberOfPossibleDevices())
        return false;
      
      var podCheck = new PodHardware(MECorderEngineServices, deviceNumber);

      // given that the front end is already running, has the pod type been successfully determined?
      var podState = podCheck.PodChanged(currentPod);
      switch (podState)
      {
        case PodState.NotChecked:
          return false; // still no pod, its not an error if one wasn't here before

        case PodState.NoChange:
          return false; // no change

        case PodState.NoPod:
          // True only when a pod was present before and has now gone.
          return(currentPod != null); // The pod was removed since there was one, there wasn't one, so no need to say its changed

        default:
          {
            // Any other state means a new or different pod, which is loaded before it is returned.
            podCheck.LoadNewPod(podControlsI);
            newPod = podCheck; // ask for the new pod info          
          }
          return true;
      }
    }

    public int FindChannelAttached(FrontEndDriverBaseClass frontEnd)
    {
      return FindChannelAttached(frontEnd.DeviceNumber);
    }

    public int FindChannelAttached(DeviceNumberType deviceNumber)
    {
      return FindConnectedChannel(deviceNumber);
    }
  }
}
