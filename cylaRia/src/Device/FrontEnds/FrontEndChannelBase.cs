/*
 * Base class for hardware channels that have a front end. It pairs an engine, a front-end driver
 * and an I2C command helper built from that engine. Each byte, block, EEPROM and select call goes
 * through that helper, tagged with the driver's device number. Subclasses may set
 * FrontEndCapabilities and MyVersion, and Engine exposes MEngine read-only.
 */
using HardWareSettings;
using InterfaceFactoryNS.HardWare;
using InterfaceFactoryNS.CommonTypes;
using cylaRia.Device.FrontEnds.I2C;

namespace cylaRia.Device.FrontEnds
{
    public abstract class FrontEndChannelBase : HardWareChannelBase
    {


        /// <summary>
        /// This field is the only source of the device number passed with every I2C call. The
        /// parameterless constructor leaves it and I2CCommandE null, so the I2C and select methods
        /// need the full constructor.
        /// </summary>
        readonly FrontEndDriverBaseClass _mDriver;

        protected Factory.ECorderEngineServices MEngine;
        protected I2CCommands I2CCommandE { get; private set;}
        public DriverCapabilities FrontEndCapabilities { get; protected set; }
        public byte MyVersion { get; protected set; }
        public Factory.ECorderEngineServices Engine
        {
            get { return MEngine; }
        }


        protected FrontEndChannelBase(Factory.ECorderEngineServices engine, FrontEndDriverBaseClass driver, FrontEndType fEtype, HardwareClientChannelIndex hardWareChannel, byte version) : base(fEtype, hardWareChannel)
        {
            // The helper is created from the same engine instance that is stored in MEngine below.
            I2CCommandE = new I2CCommands(engine);
            _mDriver = driver;
            MEngine = engine;
            MyVersion = version;
        }



        /// <summary>
        /// Default constructor available so we don't have to add the driver for a front end when there actually is no front end per se but the device is still needed for the
        /// sake of uniformity 
        /// </summary>
        protected FrontEndChannelBase() : base(FrontEndType.feERNULL, HardwareClientChannelIndex.HWChannelNotConnected)
        {
        }


        /// <summary>
        /// Returns true for every subclass that does not override it, including instances built
        /// with the parameterless feERNULL constructor.
        /// </summary>
        public override bool DoIHaveAFrontEnd()
        {
            return true;
        }

        public bool Send_I2C_Byte(DeviceAddressType address, byte data)
        {
            return I2CCommandE.Send_I2C_Byte(_mDriver.DeviceNumber, address, data);
        }

        public bool Get_I2C_Byte(DeviceAddressType address, out byte data)
        {
            return I2CCommandE.Get_IC2_Byte(_mDriver.DeviceNumber, address, out data);
        }



        public bool Send_I2C_Bytes(DeviceAddressType address, byte[] data, int length = -1)
        {
            return I2CCommandE.Send_I2C_Bytes(_mDriver.DeviceNumber, address, data, length);
        }

        public bool GetFeeeprom(DeviceAddressType address, uint offset, ref byte[] buff, int length = -1)
        {
            // length is cast to ushort, so the default -1 reaches the helper as 65535, whereas
            // Send_I2C_Bytes passes -1 through unchanged.
            return I2CCommandE.GetFeeeprom(_mDriver.DeviceNumber, (uint)address, offset, ref buff, (ushort)length);
        }

        public void Deselect()
        {
            I2CCommandE.FeDeselect();
        }


        public void SelectDevice()
        {
            I2CCommandE.FeSelect(_mDriver.DeviceNumber);
        }


    }
}
