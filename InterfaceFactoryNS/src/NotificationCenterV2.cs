/*
 * Routes EventMessageV2 messages from any thread to handlers registered per ClassId receiver.
 * RegisterEvent puts each message on one of two FIFO queues according to its MainThread value and
 * signals an AutoResetEvent. One dedicated thread drains the background queue and runs the
 * handlers itself. A second thread waits on the other queue and has the form's UI thread drain it
 * through Invoke, or drains it itself in testing mode. A single instance is kept in a static field
 * and is created through CreateNotificationCenter.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SolmeZa;

namespace InterfaceFactoryNS
{
    /// <summary>
    /// Holds one multicast delegate per receiver; adding the same handler twice makes it run twice
    /// per message, and Remove takes away one occurrence.
    /// </summary>
    public class EventHandlersClassV2
    {
        public void Add(EventHandler<EventMessageV2> obj)
        {
            EvHandler += obj;
        }

        public void Remove(EventHandler<EventMessageV2> obj)
        {
            EvHandler -= obj;
        }

        public EventHandler<EventMessageV2> EvHandler { get; set; }
    }

    public class MyConcurrentQueue
    {
        /// <summary>
        /// Static, so every queue instance locks on the same object, and the two queues never run
        /// Enqueue or TryDequeue at the same time.
        /// </summary>
        private static readonly object LockerQueue = new object();

        private List<EventMessageV2> _mList;

        public MyConcurrentQueue()
        {
            _mList = new List<EventMessageV2>();
        }

        public void Enqueue(EventMessageV2 newEvent)
        {
            lock (LockerQueue)
            {
                _mList.Add(newEvent);
            }
        }

        /// <summary>
        /// Removes from the front, giving first-in first-out order; an empty queue sets
        /// eventMessage to null and returns false.
        /// </summary>
        public bool TryDequeue(out EventMessageV2 eventMessage  )
        {
              lock (LockerQueue)
            {
                if (_mList.Count <= 0)
                {
                    eventMessage = null;
                    return false;
                }
                else
                {
                    eventMessage = _mList[ 0 ];
                    _mList.RemoveAt( 0 );
                    return true;
                }
          }
        }
    }

    public class NotificationCenterV2
    {
        public delegate void ProcessMessagesDel(bool runNow);

        public ProcessMessagesDel ProcessMessagesCallBackMainThread;
        private bool _mUnitTestMode;
        


        private NotificationCenterV2(Form form)
        {
            _mReadyLock = new AutoResetEvent(false);
            _mReadyLockMain = new AutoResetEvent(false);
            
            _mEvents = new MyConcurrentQueue();
            _mEventsMain = new MyConcurrentQueue();


            ProcessMessagesCallBackMainThread = ProcessMessagesMain;

            // Invoke on this form runs the delegate on the thread that created the form's handle,
            // the UI thread.
            _callBackFormMainThread = form;  // used for callback must be main thread

            // One slot per ClassId value, indexed by the enum's integer value, so ClassId values
            // must run from 0 without gaps.
            _mEventHandlers = new EventHandlersClassV2[Enum.GetValues(typeof(ClassId)).Length];

            // background thread

            var evHandler = new ThreadStart(ProcessMessagesHelper);
            // IsBackground is set after Start; either order is allowed, and background threads do
            // not keep the process alive.
            var t = new Thread(evHandler) {Name = "Notification BackGround"};
            t.Start();
            t.IsBackground = true;

            // Main thread

            var evHandlerMain = new ThreadStart(ProcessMessagesHelperMain);
            var tm = new Thread(evHandlerMain) {IsBackground = true};
            tm.Name = "Notification Main";
            tm.Start();
        }

        /// <summary>
        /// Only the first instance stored is kept; later calls are ignored while one exists.
        /// </summary>
        public static void SetNotificationCenter( NotificationCenterV2 ns)
        {
            if (_gNotificationCenter == null)
            {
                _gNotificationCenter = ns;
            }
        }


        /// <summary>
        ///  Create Notification center called once on first create of RalvivoInterface Object
        /// </summary>
        /// <param name="form"></param>
        /// <returns></returns> 
        public static NotificationCenterV2 CreateNotificationCenter(Form form)
        {
            // The form is used only when no instance exists yet; later calls return the existing
            // instance and ignore their argument.
            return _gNotificationCenter ?? (_gNotificationCenter = new NotificationCenterV2(form));
        }


        public static bool NcExist()
        {
            return _gNotificationCenter != null;
        }

          /// <summary>
          /// Get gloabl notification centre
          /// </summary>
          /// <returns></returns>
        public static NotificationCenterV2 GetNc()
        {
            return _gNotificationCenter;
        }

        /// <summary>
        /// Used to run par of Unit Tests without a UI thread hence the two register objects
        /// and supporting event handler for both uses
        /// Background and UI thread 
        /// Enabled flag sets UI processing to a background thread
        /// </summary>

        public void EnableTestingMode()
        {
            _mUnitTestMode = true;
        }


        public void Register(EventHandler<EventMessageV2> obj, ClassId messageId)
        {
            var index = (int)messageId;
            // Slots are created on first registration, so receivers with no handlers stay null and
            // are skipped during dispatch.
            if (_mEventHandlers[index] == null)
                _mEventHandlers[index] = new EventHandlersClassV2();

            _mEventHandlers[index].Add(obj);
        }

        /// <summary>
        /// Deregistering from a receiver with no slot, or removing a handler that was never added,
        /// leaves everything unchanged.
        /// </summary>
        public void DeRegister(EventHandler<EventMessageV2> obj, ClassId forEvent)
        {
            var index = (int)forEvent;

            if (_mEventHandlers[index] == null)
                return;

            _mEventHandlers[index].Remove(obj);
        }

        public void RegisterEvent(EventMessageV2 newEvent)
        {
           try
           {
                if (!_mProcessMessages)
                    return; // Terminating
 

                // Messages marked MainThreadE go to the UI-side queue; every other value goes to
                // the background queue.
                if (newEvent.MainThread == RalvivoThreadsV2.MainThreadE)
                {
                    /* Add message to concurrent queue */
                    _mEventsMain.Enqueue(newEvent);
                    // Several Set calls before the consumer wakes collapse into one signal; no
                    // message is lost because the woken consumer drains the queue until it is
                    // empty.
                    _mReadyLockMain.Set(); // alert consumer
                }
                else
                {
                    /* Add message to concurrent queue */
                    _mEvents.Enqueue(newEvent);
                    _mReadyLock.Set(); // alert consumer
                }
           }
           catch (Exception eT)
           {
               DebugAssertError.AssertException(IssueLevelE.LevelError, eT);
           }
        }

        /* Process messages in background thread */
        private void ProcessMessagesHelper()
        {
            while (true)
            {
                // Handlers for background messages run on this thread, one message at a time, in
                // queue order.
                _mReadyLock.WaitOne();
                ProcessMessages(true);
            }
        }

        /* Process messages in Main thread */
        private void ProcessMessagesHelperMain()
        {
            while (true)
            {
                _mReadyLockMain.WaitOne();
                // if using for a unit test we cannot use the main GUI thread as this is a background thread in
                // a unit test
                if (_mUnitTestMode)
                    ProcessMessagesMain(true);
                else
                {
                    try
                    {
                        // Invoke blocks until the UI thread has drained the queue. Exceptions,
                        // including those from a disposed form, are reported and the loop
                        // continues.
                        _callBackFormMainThread.Invoke(ProcessMessagesCallBackMainThread, true);
                    }

                    catch (Exception eT)
                    {
                        DebugAssertError.AssertException(IssueLevelE.LevelError, eT);
                    }
                }
            }
        }
         
        public void ProcessMessages(bool runNow)
        {
            // Drains until the queue is empty, so one wake-up handles every message queued before
            // or during the run.
            while (_mEvents.TryDequeue(out var msg))
            {
                if (!_mProcessMessages)
                {
                    return; // Terminating
                }

                var index = (int)msg.Receiver;

                // Notify all of message, as the main thread's path does
                if (index == (int)ClassId.ClassIdAll)
                {
                    // Broadcast: the handlers of each registered receiver run once for the
                    // message, including any registered under ClassIdAll itself.
                    foreach (var eventHandler in _mEventHandlers)
                    {
                        eventHandler?.EvHandler?.Invoke(this, msg);
                    }
                    continue;
                }
                if (_mEventHandlers[index] == null)
                {       
                    continue;
                }

                _mEventHandlers[index].EvHandler?.Invoke(this, msg);
            }
        }


        /// <summary>
        /// Runs on the UI thread when called through Invoke, or on the relay thread in testing
        /// mode; its routing matches ProcessMessages.
        /// </summary>
        public void ProcessMessagesMain(bool runNow)
        {
            while (_mEventsMain.TryDequeue(out var msg))
            {
                if (!_mProcessMessages)
                {
                    return; // Terminating
                }
                var index = (int)msg.Receiver;

                // Notify all of message

                if (index == (int)ClassId.ClassIdAll)
                {
                    foreach (var eventHandler in _mEventHandlers)
                    {
                        eventHandler?.EvHandler?.Invoke(this, msg);
                    }
                }
                else

                {
                    if (_mEventHandlers[index] != null)
                    {
                        _mEventHandlers[index].EvHandler?.Invoke(this, msg);
                    }
                }
                
            }
            

        }

        #region Private_Date

        private static NotificationCenterV2 _gNotificationCenter;

        private readonly EventHandlersClassV2[] _mEventHandlers;
        private readonly MyConcurrentQueue _mEvents;
        private readonly MyConcurrentQueue _mEventsMain;
        private readonly Form _callBackFormMainThread;
        private readonly EventWaitHandle _mReadyLock;
        private readonly EventWaitHandle _mReadyLockMain;

        #endregion

        private readonly bool _mProcessMessages = true;
    }
}
