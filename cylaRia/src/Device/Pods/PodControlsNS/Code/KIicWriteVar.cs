/*
 * Writes the value of a pod variable to an IIC port. The variable's value is looked up from the
 * importer each time ActionState runs, not when the ROM is parsed.
 */
namespace cylaRia.Device.Pods.PodControlsNS.Code {
  internal class KIicWriteVar : BaseInput {
    private readonly IsoPodRomImporter _mIsoPodRomImporter;
    public byte Port { get;  private set; }
    public byte Var { get;  private set; }

    public KIicWriteVar(IPodControlsI podControlsI, IsoPodRomImporter data, int length) :
      base(podControlsI, PodConstants.PodChunkType.KPDataIicOp, length) {
      // The importer is kept so that the variable is read at action time and reflects its current
      // value.
      _mIsoPodRomImporter = data;
			Var = data.GetByte(); //Variable containing data to write.
			data.GetByte(); //Not used
			Port = data.GetByte();//IIC Port.
		}

	  public override void ActionState(int parentSelection) {
			// The mask of 0xff writes all eight bits of the port.
			MPodControlsI.WriteByte(Port, 0xff, _mIsoPodRomImporter.GetVariable(Var));
		}
	}
}
