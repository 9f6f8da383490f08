// Stand-in for the USB data-acquisition unit and its USB driver. The unit is not here: this is the
// narrow driver call surface that cylaRia.USB.UsbMessageController uses (list the units, open one,
// write a frame, read a frame with a timeout, close it). A unit sits behind it in this process as
// an IUsbUnit: it takes the host's request frames and gives back reply and unsolicited frames.
// No unit is attached by default, so the driver lists none; the stand-in units that the setting
// USBUNIT_UNITS selects (DataAcquisitionUnit.Attached) join UsbDriver.Units.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace UsbUnit
{
    /// <summary>
    /// What the driver reports for one attached unit.
    /// </summary>
    public class UsbUnitInfo
    {
        public string Path;
        public string Name;
        public string Manufacturer;
        public string SerialNumber;
        public int VendorId;
    }

    /// <summary>
    /// A unit behind the driver. Every frame is an 8-byte big-endian header (target or sender,
    /// sender or object, payload length, action) followed by the payload.
    /// </summary>
    public interface IUsbUnit
    {
        UsbUnitInfo Info { get; }

        /// <summary>
        /// The host opened the unit: from now on the unit hands every frame it sends (replies,
        /// data streams, notices) to toHost, from any thread.
        /// </summary>
        void Open(Action<byte[]> toHost);

        /// <summary>
        /// One request frame from the host.
        /// </summary>
        void Request(byte[] frame);

        void Close();
    }

    /// <summary>
    /// An open unit: the frames it has sent that the host has not read yet.
    /// </summary>
    public class UsbHandle
    {
        internal UsbHandle(IUsbUnit unit)
        {
            Unit = unit;
        }

        internal readonly IUsbUnit Unit;
        internal readonly BlockingCollection<byte[]> Frames = new BlockingCollection<byte[]>();
        internal volatile bool Closed;
    }

    /// <summary>
    /// The driver calls.
    /// </summary>
    public static class UsbDriver
    {
        /// <summary>
        /// The units attached to this machine, in the order the driver lists them. None by default.
        /// </summary>
        public static readonly List<IUsbUnit> Units = new List<IUsbUnit>();

        static UsbDriver()
        {
            Units.AddRange(DataAcquisitionUnit.Attached());
        }

        public static List<UsbUnitInfo> List()
        {
            lock (Units)
            {
                return Units.Select(unit => unit.Info).ToList();
            }
        }

        /// <summary>
        /// Opens the unit at this device path; null when no unit is there.
        /// </summary>
        public static UsbHandle Open(string path)
        {
            IUsbUnit unit;
            lock (Units)
            {
                unit = Units.FirstOrDefault(u => u.Info.Path == path);
            }
            if (unit == null)
            {
                return null;
            }
            UsbHandle handle = new UsbHandle(unit);
            // Frames the unit sends after Close are dropped.
            unit.Open(frame => { if (!handle.Closed) handle.Frames.Add(frame); });
            return handle;
        }

        public static void Write(UsbHandle handle, byte[] frame)
        {
            if (!handle.Closed)
            {
                handle.Unit.Request(frame);
            }
        }

        /// <summary>
        /// The next frame from the unit, or null when none comes within timeoutMs or the unit is
        /// closed.
        /// </summary>
        public static byte[] Read(UsbHandle handle, int timeoutMs)
        {
            byte[] frame;
            if (handle.Closed || !handle.Frames.TryTake(out frame, timeoutMs))
            {
                return null;
            }
            return frame;
        }

        public static void Close(UsbHandle handle)
        {
            handle.Closed = true;
            handle.Unit.Close();
        }
    }
}
