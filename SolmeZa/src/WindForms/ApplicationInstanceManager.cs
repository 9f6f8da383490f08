using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;

namespace SolmeZa.WindForms
{
    /// <summary>
    /// Keeps one instance of a program per user. The first instance listens on a named pipe; a
    /// later start sends its command line down that pipe and is told to quit.
    /// </summary>
    public static class ApplicationInstanceManager
    {
        private const int ConnectTimeoutMs = 300;
        private const char Separator = '\0';

        /// <summary>
        /// Returns true for the first instance of name, whose callback then gets the command line
        /// of every later start, on a worker thread. A later start hands its command line over and
        /// gets false.
        /// </summary>
        public static bool CreateSingleInstance(string name, EventHandler<InstanceCallbackEventArgs> callback)
        {
            string pipeName = name + "." + Environment.UserName;
            if (SendToFirstInstance(pipeName, Environment.GetCommandLineArgs()))
                return false;

            NamedPipeServerStream server = new NamedPipeServerStream(pipeName, PipeDirection.In, 1);
            Thread listener = new Thread(() => Listen(server, callback));
            listener.IsBackground = true;
            listener.Name = "ApplicationInstanceManager";
            listener.Start();
            return true;
        }

        private static bool SendToFirstInstance(string pipeName, string[] args)
        {
            using (NamedPipeClientStream client = new NamedPipeClientStream(".", pipeName, PipeDirection.Out))
            {
                try
                {
                    client.Connect(ConnectTimeoutMs);
                }
                catch (TimeoutException)
                {
                    return false;
                }
                catch (IOException)
                {
                    return false;
                }
                byte[] message = Encoding.UTF8.GetBytes(string.Join(Separator.ToString(), args));
                client.Write(message, 0, message.Length);
                client.Flush();
                return true;
            }
        }

        private static void Listen(NamedPipeServerStream server, EventHandler<InstanceCallbackEventArgs> callback)
        {
            while (true)
            {
                server.WaitForConnection();
                MemoryStream message = new MemoryStream();
                server.CopyTo(message);
                server.Disconnect();
                string[] args = Encoding.UTF8.GetString(message.ToArray()).Split(Separator);
                callback(null, new InstanceCallbackEventArgs(args));
            }
        }
    }

    public class InstanceCallbackEventArgs : EventArgs
    {
        internal InstanceCallbackEventArgs(string[] commandLineArgs)
        {
            CommandLineArgs = commandLineArgs;
        }

        /// <summary>
        /// The later start's command line, program path first.
        /// </summary>
        public string[] CommandLineArgs { get; private set; }
    }
}
