namespace cylaRia.Device.FrontEnds.I2C
{
  /// <summary>
  /// Slot of the recorder's front-end bus; a slot number is also sent as the address of a select.
  /// </summary>
  public enum DeviceNumberType
  {
    KNoPod = -1 // no slot selected
  }

  /// <summary>
  /// Register or chip address inside a slot; drivers also cast raw register numbers into it.
  /// </summary>
  public enum DeviceAddressType
  {
    KMinDeviceAddress = 0x00, // ID and control register 0
    Pot2ControlAddr = 0x04,   // control register 1 of the Pot2 family, used by the C4D too
    Potentiostat_kPSAAddress = 0x70,
    Potentiostat_kPSARunAddress = 0x72,
    DualPicoAddress = 0x90,
    QuadDacAddr = 0x94,
    Er466DacAddr = 0x96,
    Fe24Lc32ChipAddr = 0xA0,
    KInternalEeprom = 0xAE
  }

  /// <summary>
  /// Kind of a direct IIC operation. The code is the first byte of every SIicDirect payload, so
  /// the unit (and its stand-in) reads these values: 1 select, 2 deselect, 3 read, 4 write.
  /// </summary>
  public enum IicOpType
  {
    IicSelect = 1,
    IicDeselect = 2,
    IicIRead = 3,
    IicIWrite = 4
  }
}
