/*
 * Reads a one-byte wait chunk and, when actioned, blocks the calling thread for that many tenths
 * of a second.
 */
using SolmeZa;
using System.Threading;

namespace cylaRia.Device.Pods.PodControlsNS.Code
{
    class WaitCommand : BaseInput
    {
        public byte Delay { get; private set; }


        public WaitCommand(IPodControlsI podControlsI, IsoPodRomImporter data, int length)
              : base(podControlsI, PodConstants.PodChunkType.KWait, length)
        {
            Delay = data.GetByte();


        }

        public override void ActionState(int parentSelection)
        {
            // A byte delay of 0-255 gives a wait of up to 25.5 seconds.
            Thread.Sleep(Delay * 100);
        }
    }
}
