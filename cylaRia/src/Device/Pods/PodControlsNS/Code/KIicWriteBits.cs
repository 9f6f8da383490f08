/*
 * Represents a fixed write to a pod IIC port. It reads a port, a bit mask and a data byte from the
 * ROM, in that order. Both initialization and ActionState send that same write through the pod
 * interface, and the parent selection is ignored.
 */
using SolmeZa;

namespace cylaRia.Device.Pods.PodControlsNS.Code {
  internal class KIicWriteBits : BaseInput {
    public byte Port { get;  private set; }
    public byte Mask { get; private set; }
    public byte Data { get; private set; }

    public KIicWriteBits(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KIicWriteBits, length) {
			Port = data.GetByte(); //IIC Port.
			Mask = data.GetByte(); // port bitmask
			Data = data.GetByte(); //iic configuration byte.
		}

		public override void InitializationObject(PodDetails settings, int parentSelection) {
			// The -1 selection has no effect, because ActionState does not read it.
			ActionState(-1);
		}

		public override void ActionState(int parentSelection) {
			if (MPodControlsI != null) {
				// The values are logged in hexadecimal, so a port of 0x20 appears as "20".
				TestData.ConsoleMessage("WriteByte:Port:" + Port.ToString("x") + " Mask:" + Mask.ToString("x") + " Data:" + Data.ToString("x"));
				MPodControlsI.WriteByte(Port, Mask, Data);
			}
		}

		public override void PrintType(int level) {
			var details = "Port:" + Port.ToString("x")+" Mask:"+Mask.ToString("x")+" Data:"+Data.ToString("x");
			DebugAssertError.LogEvent(EventE.HardWare, ChuckName() + details);
		}
	}
}
