using System;
using System.Collections.Generic;
using System.Linq;
using C4DInterface;
using SolmeZa;
using InterfaceFactoryNS;
using System.Threading;


/// The following objects tend to be in pairs.  The Controller has a
/// public set of commands and triggers a serial thread to execute the actual commands
/// The serial thread has a thread controller which sits in a waiting loop waiting for 
/// the Controller to request the execution of a command

namespace C4DSerialLib
{
    public class Controller
    {
        #region Thread

        ///  
        ///    This class connects with a background running serial thread.  It sets it up and then
        ///  fires off the command events which tells the serial thread to do the actual work of the 
        ///  serial operations
        /// 
        
        ///  The Thread runs on its own.  Within its normal operations
        ///  it pauses in a WaitForNextCommand method until an event is triggered
        ///  From another thread.  Events are Safe thread methods build to do this
        ///  exact event functionality.  The event sets a command the Serial thread
        /// 
        public static EventWaitHandle mWaitForNextCommand = new AutoResetEvent(false);

   
        //  <summary>
        // This thread is WaitTillDone event notifies the sender of SetCommand or GetCommand 
        // to complete its task and query the response from the Serial thread.
        // </summary>
        public static EventWaitHandle mWaitTillDone = new AutoResetEvent(false);
   

        //   Another level of blocking to protect against possible cross talk
        private static readonly object mCommandControlBlocker = new object();

        //  The serial thread is read only.  It is okay if it is passed constant
        private readonly SerialThread mSerialThread;

        // This thread controls the serial thread.
        private Thread mSerialThreadController = null;

        #endregion Thread


        ///<summary>
        ///  Creates the serial thread for the Serial commands
        /// </summary>
        public Controller()
        {
            mSerialThread = new SerialThread();
        }

        /// <summary>
        /// Initializes both the serial thread and the serial port and turns the serial port 
        /// on if the port is open
        /// </summary>
        /// <param name="port">what port to use (as string)</param>
        /// <returns> return true if the port is open otherwise false</returns>
        public bool StartComDevice(string port)
        {
            mSerialThread.SerialOpenPort(port);

            // The worker thread starts only after the port opened; when this returns false, no
            // thread exists.
            if (!mSerialThread.PortOpen())
            {
                return false;
            }

            // The thread is a background thread so that it cannot keep the process alive after the
            // caller exits.
            mSerialThreadController = new Thread(mSerialThread.Loop) { IsBackground = true };

            // Set the thread as a background thread.  This permits the datastream thread to end if the controlling
            // thread stops
            mSerialThreadController.Start();
            return true;
        }

        public void Disconnect()
        {
            mSerialThread.Disconnect();
            // Wakes the serial loop from its wait so it can notice the disconnect.
            mWaitForNextCommand.Set();
        }

        // Asks the serial thread whether the device is still there
        public bool Checkstatus()
        {
            return mSerialThread.Checkstatus();
        }

        //  The C4DCommand contains the SetCommand() and GetCommand()
        // These arguments return a string that is the command for the serial driver
        // the calling method has some specific Command object and it calls Get with that
        //  Object.  This method programs the SerialThread 's command control loop with the correct
        //  information and then waits for the serial thread to respond.

        public C4DCommands GetCommand(ref C4DCommands newCommand, out bool worked)
        {


            bool setCommand = false;
            return PushCommand(ref newCommand, out worked, setCommand);

        }

        public C4DCommands SetCommand(ref C4DCommands newCommand, out bool worked)
        {
            bool setCommand = true;
            return PushCommand(ref newCommand, out worked, setCommand);
        }


        // Some commands have time out issues and others do not
        // based on the information in the entry command 

        private C4DCommands PushCommand(ref C4DCommands newCommand, out bool worked, bool setCommand)
        {


            // Number of waits on mWaitTillDone before a timeout is declared; ChanInfo gets 3,
            // C4DHeadInfo gets 1 and every other command gets 2.
            int timeOut = 2;
            int waitCount = 0;
            bool isSignaled = false;
            worked = true;
            // Seconds per wait. For a plain command: 2 s per wait, and the abort flag is set once
            // waitCount passes 2, so the caller gives up after the fourth empty wait (about 8 s).
            double waitSeconds = 2.0;

            if (newCommand.GetType() == typeof(ChanInfo))
            {
                timeOut = 3;
            }
            else if (newCommand.GetType() == typeof(C4DHeadInfo))
            {
                timeOut = 1;
                // For C4DHeadInfo: 0.5 s per wait and a limit of 1, so the call fails after the
                // third empty wait (about 1.5 s).
                waitSeconds = 0.5;
            }



            // Only one command at a time may use the shared mC4DCommands slot and the two static
            // events; without the lock a second caller could overwrite the command before the
            // serial thread reads it.
            lock (mCommandControlBlocker)
            {

                if (setCommand)
                {
                    newCommand.SetValue();
                }
                else
                {
                    newCommand.GetValue();
                }

                mSerialThread.mC4DCommands = newCommand;
                // Cleared for each command so that a timeout from an earlier command does not end
                // this one at once.
                mSerialThread.aborted = false;

                // Turns the command thread eventhandler on.

                mWaitForNextCommand.Set(); // Send the command


              

                // Commands that expect no reply return straight away without waiting on
                // mWaitTillDone. The object returned is the same command that was just queued.
                if (newCommand.ThrowAwayResults())
                {
                    Thread.Sleep(20);
                    mSerialThread.mReadyLock.Set(); // Send the command more then once
                    return mSerialThread.mC4DCommands;
                }


                // Tells this protected thread to wait until the serial thread is done

                do
                {

                    waitCount++;
                    AddToBuffer("Wait mWaitTillDone.WaitOne:" + (setCommand ? newCommand.SetCommand() : newCommand.GetCommand()), SerialThread.DebugLevel.Threading);
                    isSignaled = mWaitTillDone.WaitOne(TimeSpan.FromSeconds(waitSeconds));
                  
                    bool deviceOpen = mSerialThread.PortOpen();
                   
                   
                    // The first timeout only sets aborted and keeps waiting. The second one (or a
                    // closed port) sets worked to false and leaves the loop.
                    if (!deviceOpen || (waitCount > timeOut))
                    {

                        DebugLogging.DebugWriteLine(IssueLevelE.Warning,
                            "DEBUG:Time Out - " + (setCommand ? newCommand.SetCommand() : newCommand.GetCommand()) + "\n");
                        if (mSerialThread.aborted)
                        {
                            worked = false;
                            break;
                        }
                        else
                        {
                            mSerialThread.aborted = true;
                        }
                    }
                } while (!isSignaled);
            }

            // On a timeout this is still the command object, but SetResult may not have been
            // called on it, so the caller must check worked.
            return mSerialThread.mC4DCommands;
        }

        /// <summary>
        /// Gets the list of port names that apply to all serial devices attached to the computer
        /// </summary>
        /// <returns>array of port names </returns>
        public List<C4DSharedStruct> GetDeviceList()
        {
            return mSerialThread.GetDeviceList();
        }

        // Turns the read buffer on or off
        // Buffer accumulates all read and write to the serial port
        // And is only a lofical file(not a physical file) in the serial port program
        // During Debug time use this method

        public bool TurnBufferOn(bool buff)
        {
            return mSerialThread.TurnBufferOn(buff);
        }
        // Get that Buffer now!
        public string GetBuffer()
        {
            return mSerialThread.GetBuffer();
        }

        /// <summary>
        /// level defaults to Normal; Controller itself logs at Threading level.
        /// </summary>
        public void AddToBuffer(string note, SerialThread.DebugLevel level = SerialThread.DebugLevel.Normal)
        {
            mSerialThread.AddToBuffer(note,level);
        }



    }
}
