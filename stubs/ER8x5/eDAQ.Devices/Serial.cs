// Stand-in for the outside library eDAQ.Devices (class Serial), which lists the serial ports of
// units by their USB hardware id (e.g. "VID_230E&PID_0301") and the ports that the usbser driver runs.
// Under Mono/Linux there is no VID/PID registry to ask, so the hardware id filter is not applied:
// every USB serial port that SerialPort.GetPortNames() lists, /dev/ttyUSB* and /dev/ttyACM*, counts
// as a port of a unit (the serial unit stand-in is linked as /dev/ttyUSB<n>), and the caller's
// version query tells the units from other devices. Motherboard ports (/dev/ttyS*) are left out.
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace eDAQ.Devices
{
    public class Serial
    {
        public class FoundDevice
        {
            public string PortName;
        }

        public static List<FoundDevice> FindSerialDevices(string hwIdFilter)
        {
            return usbser.GetPortNames().Select(port => new FoundDevice { PortName = port }).ToList();
        }

        public static class usbser
        {
            public static string[] GetPortNames()
            {
                return SerialPort.GetPortNames()
                    .Where(port => port.StartsWith("/dev/ttyUSB") || port.StartsWith("/dev/ttyACM"))
                    .OrderBy(port => port).ToArray();
            }
        }
    }
}
