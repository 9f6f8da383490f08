namespace InterfaceFactoryNS
{
    public class DebugGlobals
    {
        /// <summary>
        /// Set this to accept incomming udp packets
        /// You can udpate this flag and and bounce the mainWindow
        /// </summary>
        public static bool UdpEnabled = true;
        /// <summary>
        /// Like the other fields here, this is a mutable static. The comment above says a change
        /// takes effect once the main window is restarted.
        /// </summary>
        public static string UdpIpAddress = "127.0.0.1";
        public static int UdpIpPort = 8001;

        /// <summary>
        /// Set this to use tcp packets. This process is not supported on this program yet
        /// You can udpate this flag and and bounce the mainWindow
        /// </summary>
        public static bool TcpEnabled = false;
        public static string TcpIpAddress = "127.0.0.1";
        public static int TcpIpPort = 8001;
    }
}
