/*
 * Drives a device with 16-bit registers over I2C through the owning front end's controller.
 * Configuration is kept in a shadow copy, Control, and each setter only changes that copy and
 * raises the matching Dirty flag. Nothing reaches the device until Update writes the flagged
 * registers and clears every flag. The constructor calls Init, which resets the shadow and forces
 * a full write. WriteDAC is the exception: it sends a DAC value straight away, bypassing the
 * shadow and the flags.
 */
using System;
using HardWareSettings;
using cylaRia.Device.FrontEnds.I2C;


namespace cylaRia.Device.FrontEnds.Potentiostat
{
    public class AD5593_ER467 : FrontEndDriverBaseClass
    {
    
        public const string Name = "ER467";
        /// <summary>
        /// 0xfff is 4095, the largest 12-bit value; WriteDAC asserts against it because the value
        /// shares its word with the channel bits above.
        /// </summary>
        public const int DACMax = 0xfff;
        public const int ADCMax = 0xfff;  

        public enum update
        {
            ldacImmediately = 0,       
            ldacHold = 1,
            ldacUpdateNow = 2,
        }

        private enum Address
        {
            Addr_A0Low = 32,                // 0x20,
            Addr_A0High = 34                // Board does not support high   
        } ;

        /// <summary>
        /// Shadow of the register values last set locally; Dirty holds one flag per field, marking
        /// those that Update must still send.
        /// </summary>
        control_t Control;
        readonly byte Addr;

        dirty_t Dirty;

        public AD5593_ER467(DeviceNumberType device, byte version)  : base(device, version, Name, InterfaceFactoryNS.HardWare.FrontEndType.feER467, InterfaceFactoryNS.CommonTypes.HardwareClientChannelIndex.HWChannelNotConnected)
        {
            // Every transfer from this instance uses this fixed address; the high variant is never
            // selected.
            Addr = (byte)Address.Addr_A0Low;
            Init();
        }

      
        public void Init()
        {
            Control.ADCSequence = 0x0000;
            Control.GPControl = 0x0000;
            Control.ADCInSelect = 0x00;
            Control.DACOutSelect = 0x00;
            Control.PulldownSelect = 0xff;
            Control.LDACMode = 0x00;
            Control.GPOutputSelect = 0x00;
            Control.GPOutputData = 0x00;
            Control.GPInputSelect = 0x00;
            Control.PowerDownRefControl = 0x0000;
            Control.OpenDrainSelect = 0x00;
            Control.ThreeStateSelect = 0x00;

            // Forced, so every register is written whatever the Dirty flags say, with pulldowns on
            // all pins and everything else zero.
            Update(true);
        }


        /// <summary>
        /// Frames one register write as three bytes: the pointer, then the value big-endian, so
        /// 0xA123 to pointer 0x12 sends 0x12, 0xA1, 0x23. If FrontEndController is null nothing is
        /// sent, and the send result is not passed back.
        /// </summary>
        void WritePtr(byte ptr, ushort val)
        {
            var fec = FrontEndController;
            if (fec != null)
            {
                var buf = new byte[3];
                buf[0] = ptr;
                buf[1] =  (byte)(( val >> 8) & 0xff);
                buf[2] =  (byte)( val & 0xff );
                fec.Send_I2C_Bytes((DeviceAddressType)Addr, buf, buf.Length);
            }
        }


        public void WriteDAC(int chan, ushort value)
        {
            SolmeZa.DebugAssertError.Assert( value <= DACMax);
            // Example: chan 2 with value 0x123 gives pointer 0x12 and word 0x8000 | 0x2000 | 0x123
            // = 0xA123, so the channel appears both in the pointer and in bits 12 to 14 of the
            // word.
            var ptr = 0x10 | chan;
            var val = (ushort)(0x8000 | (chan << 12) | value);
            WritePtr ( (byte) ptr, val );
        }


        byte ReadGPIO()
        {
            var fec = FrontEndController;
            var buffer = new byte[2];
            fec.GetFeeeprom((DeviceAddressType)Addr, 0x60, ref buffer, buffer.Length);
            return buffer[1];
        }

        public void Update(bool force = false)
        {
            // Registers go out in this fixed order, with pointer 6 before 4 and 5; only flagged
            // ones are sent unless force is true.
            if (force || Dirty.ADCSequence)
            {
                WritePtr(2, Control.ADCSequence);
            }

            if (force || Dirty.GPControl)
            {
                WritePtr(3, Control.GPControl);
            }

            if (force || Dirty.PulldownSelect)
            {
                WritePtr(6, Control.PulldownSelect);
            }

            if (force || Dirty.ADCInSelect)
            {
                WritePtr(4, Control.ADCInSelect);
            }

            if (force || Dirty.DACOutSelect)
            {
                WritePtr(5, Control.DACOutSelect);
            }

            if (force || Dirty.LDACMode)
            {
                WritePtr(7, Control.LDACMode);
            }

            if (force || Dirty.GPOutputSelect)
            {
                WritePtr(8, Control.GPOutputSelect);
            }

            if (force || Dirty.GPOutputData)
            {
                WritePtr(9, Control.GPOutputData);
            }

            if (force || Dirty.GPInputSelect)
            {
                WritePtr(10, Control.GPInputSelect);
            }

            if (force || Dirty.PowerDownRefControl)
            {
                WritePtr(11, Control.PowerDownRefControl);
            }

            if (force || Dirty.OpenDrainSelect)
            {
                WritePtr(12, Control.OpenDrainSelect);
            }

            if (force || Dirty.ThreeStateSelect)
            {
                WritePtr(13, Control.ThreeStateSelect);
            }
         
            // All flags are cleared after the pass whether or not each write reached the device,
            // so a skipped or unsuccessful send is not repeated by the next Update.
            Dirty.ADCSequence = false;
            Dirty.GPControl = false;
            Dirty.ADCInSelect = false;
            Dirty.DACOutSelect = false;
            Dirty.PulldownSelect = false;
            Dirty.LDACMode = false;
            Dirty.GPOutputSelect = false;
            Dirty.GPOutputData = false;
            Dirty.GPInputSelect = false;
            Dirty.PowerDownRefControl = false;
            Dirty.OpenDrainSelect = false;
            Dirty.ThreeStateSelect = false;
        }


        public void ADCPrecharge(bool enabled)
        {
            const ushort bits = (1 << 9);
            // Read-modify-write of bit 9 alone: with GPControl at 0x0030, enabling gives 0x0230
            // and disabling restores 0x0030. The other GPControl setters below follow the same
            // pattern on bits 8 down to 4.
            Control.GPControl = (ushort)((Control.GPControl & ~bits) | (enabled ? bits : 0));
            Dirty.GPControl = true;

        }


      /// <summary>
      /// Buffer means NOT bypassed
      /// </summary>
      /// <param name="enabled"></param>
        public void ADCBuffer(bool enabled)
        {
            const ushort bits = (1 << 8);
            Control.GPControl = (ushort)((Control.GPControl & ~bits) | (enabled ? bits : 0));
            Dirty.GPControl = true;
        }
        

        public void Lock(bool enabled)
        {
            const ushort bits = (1 << 7);
            Control.GPControl = (ushort)((Control.GPControl & ~bits) | (enabled ? bits : 0));
            Dirty.GPControl = true;
        }

  
        public void WriteAllDACs(bool enabled)
        {
            const ushort bits = (1 << 6);
            Control.GPControl = (ushort)((Control.GPControl & ~bits) | (enabled ? bits : 0));
            Dirty.GPControl = true;
        }

 
        public void ADCRange(bool Vrefx2)
        {
            const ushort bits = (1 << 5);
            Control.GPControl = (ushort)((Control.GPControl & ~bits) | (Vrefx2 ? bits : 0));
            Dirty.GPControl = true;
        }

 
        public void DACRange(bool Vrefx2)
        {
            const ushort bits = (1 << 4);
            Control.GPControl = (ushort)((Control.GPControl & ~bits) | (Vrefx2 ? bits : 0));
            Dirty.GPControl = true;
        }

 
        public void ADCInSelect(byte pinMask)
        {
            // Replaces the whole mask rather than merging bits, as do the other pin-mask setters
            // below.
            Control.ADCInSelect = pinMask;
            Dirty.ADCInSelect = true;
        }


        public void DACOutSelect(byte pinMask)
        {
            Control.DACOutSelect = pinMask;
            Dirty.DACOutSelect = true;
        }


        public void Pulldown(byte pinMask)
        {
            Control.PulldownSelect = pinMask;
            Dirty.PulldownSelect = true;
        }


        public void GPOutputSelect(byte pinMask)
        {
            Control.GPOutputSelect = pinMask;
            Dirty.GPOutputSelect = true;
        }

        public void GPOutputData(byte data)
        {
            Control.GPOutputData = data;
            Dirty.GPOutputData = true;
        }


        public void GPInputSelect(byte pinMask)
        {
            Control.GPInputSelect = pinMask;
            Dirty.GPInputSelect = true;
        }


        public void OpenDrainSelect(byte pinMask)
        {
            Control.OpenDrainSelect = pinMask;
            Dirty.OpenDrainSelect = true;
        }


        public void ThreeStateSelect(byte pinMask)
        {
            Control.ThreeStateSelect = pinMask;
            Dirty.ThreeStateSelect = true;
        }


        public void ADCSequence(byte pinMask, bool temperature, bool repeat)
        {
            // pinMask fills bits 0 to 7, temperature sets bit 8 and repeat sets bit 9, so pinMask
            // 0x05 with temperature only gives 0x0105.
            Control.ADCSequence = (ushort)(pinMask | (temperature ? (1 << 8) : 0) | (repeat ? (1 << 9) : 0));
            Dirty.ADCSequence = true;
        }


        public void LDACMode(byte modeCode)
        {
            Control.LDACMode = modeCode;
            Dirty.LDACMode = true;
        }


        public void Reference(bool enable)
        {
            const ushort bits = (1 << 9);
            // Bit 9 of PowerDownRefControl; PowerDown keeps this bit when it rebuilds the
            // register.
            Control.PowerDownRefControl = (ushort)((Control.PowerDownRefControl & ~bits) | (enable ? bits : 0));
            Dirty.PowerDownRefControl = true;
        }


        public void PowerDown(byte pdChanMask, bool pdAll)
        {
            var refBit = Control.PowerDownRefControl & (1 << 9);
            // Rebuilds the register from scratch, keeping only the reference bit. With the
            // reference on, mask 0x03 and pdAll false give 0x0203, and pdAll adds bit 10 for
            // 0x0603.
            Control.PowerDownRefControl = (ushort)(pdChanMask | refBit | (pdAll ? (1 << 10) : 0));
            Dirty.PowerDownRefControl = true;
        }
        public void ReadADCChannels(ref ushort[] data, int nChans)
        {
        }



    }
}
