using System.Net.Sockets;
using System.Text;
using InterfaceFactoryNS;

namespace cylaRia.USB
{
    /// <summary>
    /// Sends a debug copy of the message traffic as text datagrams to the address and port that
    /// DebugGlobals names (this machine by default), where a listener may show it.
    /// </summary>
    public static class UdpSender
    {
        static readonly UdpClient Client = new UdpClient();

        public static void SendMessage(string message)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            try
            {
                Client.Send(bytes, bytes.Length, DebugGlobals.UdpIpAddress, DebugGlobals.UdpIpPort);
            }
            catch (SocketException)
            {
                // No network: the debug copy is lost, the message itself is not.
            }
        }
    }
}
