using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using C4DInterface;
using SolmeZa;

/// The serial side of the Controller pair: it owns the port, waits in Loop for the Controller to
/// queue a command, writes it, reads the reply lines back into the command and signals the
/// Controller that the reply is there.

namespace C4DSerialLib
{
    public class SerialThread
    {
        public enum DebugLevel { Normal, Threading }

        /// <summary>
        /// The command the Controller queued; its mMode says whether the set or the get form is sent.
        /// </summary>
        public C4DCommands mC4DCommands;

        /// <summary>
        /// Set by the Controller after a timeout; the reply lines are then no longer waited for.
        /// </summary>
        public volatile bool aborted;

        public EventWaitHandle mReadyLock = new AutoResetEvent(false);

        private SerialPort mPort;
        private bool mLastExchangeOk;
        private bool mBufferOn;
        private readonly MyBuffer mBuffer = new MyBuffer();

        /// <summary>
        /// The unit's USB-serial port: 115200 baud, 8N1, commands and replies as text lines.
        /// </summary>
        private static SerialPort OpenPort(string port)
        {
            var serial = new SerialPort(port, 115200, Parity.None, 8, StopBits.One)
            {
                ReadTimeout = 1000, WriteTimeout = 1000, WriteBufferSize = 8192, NewLine = "\n"
            };
            serial.Open();
            return serial;
        }

        public void SerialOpenPort(string port)
        {
            try
            {
                mPort = OpenPort(port);
                mLastExchangeOk = true;
            }
            catch (Exception e)
            {
                mPort = null;
                DebugLogging.DebugWriteLine(IssueLevelE.Warning, "SerialOpenPort " + port + ": " + e.Message);
            }
        }

        public bool PortOpen()
        {
            return mPort != null && mPort.IsOpen;
        }

        public bool Checkstatus()
        {
            return PortOpen() && mLastExchangeOk;
        }

        public void Disconnect()
        {
            if (mPort != null) mPort.Close();
        }

        /// <summary>
        /// Sends the text and reads up to count reply lines, leaving out blank lines and the trailing '\r'.
        /// </summary>
        private List<string> Exchange(SerialPort port, string text, int count)
        {
            port.DiscardInBuffer();
            port.Write(text + "\r\n");
            var lines = new List<string>();
            while (lines.Count < count && !aborted)
            {
                string line;
                // A reply may be shorter than its count (the head dump sends up to 19 lines): it
                // ends where the unit stops sending.
                try { line = port.ReadLine().TrimEnd('\r'); }
                catch (TimeoutException) when (lines.Count > 0) { break; }
                if (line.Length > 0) lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// The thread body: runs each queued command until the port is closed. Commands that throw
        /// their results away are only sent; the Controller does not wait for them.
        /// </summary>
        public void Loop()
        {
            while (PortOpen())
            {
                Controller.mWaitForNextCommand.WaitOne();
                C4DCommands cmd = mC4DCommands;
                if (!PortOpen() || cmd == null) continue;
                string text = cmd.mMode == Mode.SetInfo ? cmd.SetCommand() : cmd.GetCommand();
                try
                {
                    List<string> lines = Exchange(mPort, text, cmd.ThrowAwayResults() ? 0 : cmd.LineCount());
                    if (cmd.LogMe()) AddToBuffer("TX " + text + " RX " + string.Join(" | ", lines));
                    if (cmd.ThrowAwayResults()) continue;
                    mLastExchangeOk = true;
                    cmd.SetResult(lines);
                }
                catch (Exception e)
                {
                    AddToBuffer("TX " + text + " failed: " + e.Message);
                    mLastExchangeOk = false;
                    if (cmd.ThrowAwayResults()) continue;
                    cmd.SetResult(null);
                }
                Controller.mWaitTillDone.Set();
            }
        }

        /// <summary>
        /// The ports where a C4D unit answers "version" with its name (C4DTools.ER825).
        /// </summary>
        public List<C4DSharedStruct> GetDeviceList()
        {
            var found = new List<C4DSharedStruct>();
            foreach (string name in SerialPort.GetPortNames())
            {
                try
                {
                    using (SerialPort port = OpenPort(name))
                    {
                        Exchange(port, new ClearER_Buffer().GetCommand(), 0);
                        var version = new Version();
                        version.SetResult(Exchange(port, version.GetCommand(), version.LineCount()));
                        if (version.GetDeviceName() == C4DTools.ER825)
                        {
                            found.Add(new C4DSharedStruct("", C4DTools.ER825 + " (" + name + ")", false, name));
                        }
                    }
                }
                catch (Exception e)
                {
                    AddToBuffer("GetDeviceList " + name + ": " + e.Message);
                }
            }
            return found;
        }

        public bool TurnBufferOn(bool buff)
        {
            mBufferOn = buff;
            return mBufferOn;
        }

        public string GetBuffer()
        {
            return mBuffer.GetBuffer().ToString();
        }

        /// <summary>
        /// While the buffer is on it keeps the Normal notes; Threading notes are left out.
        /// </summary>
        public void AddToBuffer(string note, DebugLevel level = DebugLevel.Normal)
        {
            if (mBufferOn && level == DebugLevel.Normal) mBuffer.AddString(note);
        }
    }
}
