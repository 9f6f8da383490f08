namespace cylaRia.Factory
{
    using System.Threading;
    using cylaRia.USB;

    /// <summary>
    /// The unit's health for the debug window: the patch level, read once, and the free memory
    /// and busy index (0..1000), polled on a timer that runs from construction until StopTimer.
    /// </summary>
    public class ECorderHealth : IECorderHealth
    {
        private const int PollIntervalMs = 1000;

        private readonly ECorderEngineServices _mEngine;
        private Timer _mTimer;

        public ECorderHealth(ECorderEngineServices engine)
        {
            _mEngine = engine;
            PatchLevel = ReadValue(ActionType.SGetPatchLevel);
            StartTimer();
        }

        public int PatchLevel { get; private set; }
        public long FreeMemory { get; private set; }
        public int HowBusy { get; private set; }

        public void StartTimer()
        {
            if (_mTimer == null)
            {
                _mTimer = new Timer(Poll, null, 0, PollIntervalMs);
            }
        }

        /// <summary>
        /// Returns once a poll under way has ended, so none runs after the unit is closed.
        /// </summary>
        public void StopTimer()
        {
            if (_mTimer != null)
            {
                using (var stopped = new ManualResetEvent(false))
                {
                    _mTimer.Dispose(stopped);
                    stopped.WaitOne();
                }
                _mTimer = null;
            }
        }

        private void Poll(object state)
        {
            FreeMemory = ReadValue(ActionType.SGetFreeMem);
            HowBusy = ReadValue(ActionType.SHowBusy);
        }

        /// <summary>
        /// 0 when the unit does not answer.
        /// </summary>
        private int ReadValue(ActionType action)
        {
            MessageDataBlock reply = _mEngine.CreateAndSendMessageV2Local(ObjectClassId.ClContainer, action);
            return (reply != null && reply.NoErrors) ? reply.GetDataPairs().GetElementOneInt32() : 0;
        }
    }
}
