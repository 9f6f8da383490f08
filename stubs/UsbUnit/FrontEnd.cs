// Stand-in for the front ends that plug into the I2C slots of the USB data-acquisition unit (a
// C4D conductivity head, a potentiostat, an isolated pod, or a front end known only by its
// EEPROM). They are not rebuilt: each is a plain register model that answers the raw I2C reads
// and writes the unit passes on to it, and gives the voltage the unit then samples on the analog
// input it sits on.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UsbUnit
{
    /// <summary>
    /// A front end in one slot. Register 0 holds the ID byte for reads; a byte written there
    /// with bit 0x40 set puts the output in identify mode, driven to about 5 V by bit 0x80 (0xEF)
    /// and to 0 V without it (0x7F), so the host can find the input the front end is wired to.
    /// With bit 0x40 clear (the control bytes 0x2F, 0x0F) the output is the front end's signal.
    /// An EEPROM, when the front end has one, answers at chip 0xA0.
    /// </summary>
    public class FrontEnd
    {
        public const int EepromChip = 0xA0;
        const int EepromSize = 256;

        /// <summary>
        /// I2C version of the front end's controller; 13 and later read EEPROM blocks.
        /// </summary>
        public int PicVersion = 14;

        public readonly byte Id;
        public readonly byte[] Eeprom;
        /// <summary>
        /// The last bytes written to each register or chip address.
        /// </summary>
        protected readonly Dictionary<int, byte[]> Written = new Dictionary<int, byte[]>();
        byte _mControl = 0x7F;
        int _mEepromPointer;

        protected FrontEnd(byte id, byte[] eeprom)
        {
            Id = id;
            Eeprom = eeprom;
        }

        /// <summary>
        /// A front end described by its EEPROM: a C4D head for the name C4D, a potentiostat for
        /// the potentiostat names, otherwise one whose registers only hold what is written.
        /// </summary>
        public static FrontEnd Described(string name, byte version, string serial)
        {
            byte[] eeprom = EepromImage(name, version, serial);
            int potentiostat = Potentiostat.VersionOf(name, version);
            return name == C4DHead.DeviceName ? new C4DHead(eeprom)
                 : potentiostat != 0 ? new Potentiostat(potentiostat, eeprom) : new FrontEnd(0x28, eeprom);
        }

        /// <summary>
        /// The bytes read from an address, or null when nothing there acknowledges.
        /// </summary>
        public virtual byte[] Read(int address, int count)
        {
            byte[] data = new byte[count];
            for (int i = 0; i < count; i++)
            {
                if (address == 0)
                {
                    data[i] = Id;
                }
                else if (address == EepromChip && Eeprom != null)
                {
                    data[i] = Eeprom[_mEepromPointer++ % Eeprom.Length];
                }
                else if (!Acknowledges(address))
                {
                    return null;
                }
                else
                {
                    byte[] last;
                    data[i] = Written.TryGetValue(address, out last) ? last[0] : (byte)0xFF;
                }
            }
            return data;
        }

        public virtual bool Write(int address, byte[] data)
        {
            if (address == 0)
            {
                _mControl = data[0];
            }
            else if (address == EepromChip && Eeprom != null && data.Length >= 2)
            {
                _mEepromPointer = data[0] << 8 | data[1];
            }
            Written[address] = data;
            return true;
        }

        /// <summary>
        /// An EEPROM block read from a chip (0xA0 up, 256 bytes each); null when there is no such
        /// chip.
        /// </summary>
        public byte[] ReadEeprom(int chip, int address, int count)
        {
            if (Eeprom == null || chip < EepromChip || (chip - EepromChip) * EepromSize >= Eeprom.Length)
            {
                return null;
            }
            _mEepromPointer = (chip - EepromChip) * EepromSize + address;
            return Read(EepromChip, count);
        }

        protected virtual bool Acknowledges(int address)
        {
            return false;
        }

        /// <summary>
        /// The voltage on the front end's output.
        /// </summary>
        public virtual double Output(DataAcquisitionUnit unit)
        {
            if ((_mControl & 0x40) != 0)
            {
                return (_mControl & 0x80) != 0 ? 5.0 : 0.0;
            }
            return Signal(unit);
        }

        protected virtual double Signal(DataAcquisitionUnit unit)
        {
            return 0;
        }

        protected int Register(int address, int otherwise)
        {
            byte[] last;
            return Written.TryGetValue(address, out last) ? last[0] : otherwise;
        }

        /// <summary>
        /// An EEPROM image the host accepts: format 1, used length, checksum, then the blocks
        /// manufacturer (1), device name (2), version (3) and serial (4); erased (0xFF) beyond.
        /// </summary>
        static byte[] EepromImage(string name, byte version, string serial)
        {
            List<byte> image = new List<byte> { 0, 1, 0, 0, 0, 0 };
            AddBlock(image, 1, Encoding.ASCII.GetBytes("ralviVo"));
            AddBlock(image, 2, Encoding.ASCII.GetBytes(name));
            AddBlock(image, 3, new[] { version });
            AddBlock(image, 4, Encoding.ASCII.GetBytes(serial));
            image[2] = (byte)(image.Count >> 8);
            image[3] = (byte)image.Count;
            if (image.Count % 2 != 0)
            {
                image.Add(0);
            }
            uint sum = 0x5AE5;
            for (int i = 0; i < image.Count; i += 2)
            {
                if (i != 4)
                {
                    sum ^= (uint)(image[i] << 8 | image[i + 1]);
                }
                sum <<= 1;
                if ((sum & 0x20000) != 0)
                {
                    sum |= 1;
                }
            }
            image[4] = (byte)(sum >> 8);
            image[5] = (byte)sum;
            byte[] chip = new byte[EepromSize];
            for (int i = 0; i < chip.Length; i++)
            {
                chip[i] = i < image.Count ? image[i] : (byte)0xFF;
            }
            return chip;
        }

        static void AddBlock(List<byte> image, byte type, byte[] data)
        {
            image.Add(type);
            image.Add((byte)data.Length);
            image.AddRange(data);
        }
    }

    /// <summary>
    /// A C4D head: excitation of the cell through two coupling capacitors, the current through the
    /// solution turned into a voltage, head gain, offset and programmable gain. The settings come
    /// as one packet at 0x90 (daughterboard and octal versions 4, 6, 7) or, on the others, as the
    /// gain bits of control port 1 (0x04), the AD5932 frequency clocked out on that port, and the
    /// level and offset DACs at 0x94.
    /// </summary>
    public class C4DHead : FrontEnd
    {
        public const string DeviceName = "C4D";
        const int PacketAddress = 0x90;
        const int ControlPort1 = 0x04;
        const int QuadDac = 0x94;
        const double CouplingFarad = 1e-12;
        const double SolutionOhm = 1e6;
        const double TransimpedanceOhm = 1e4;
        const double VoltsPerOffsetStep = 1e-4;

        double _mFrequency = 500000;
        double _mAmplitude = 40;
        int _mGainCode;
        bool _mHeadGain;
        double _mOffset;
        int _mCoarse;
        int _mFine;
        // The AD5932 serial word being clocked in, and its frequency start registers.
        int _mShift;
        int _mBits;
        int _mStartLow;
        int _mStartHigh;

        public C4DHead(byte[] eeprom) : base(0x28, eeprom)
        {
        }

        public override bool Write(int address, byte[] data)
        {
            if (address == PacketAddress && data.Length >= 10)
            {
                SetGain(data[0]);
                _mOffset = data[1] << 24 | data[2] << 16 | data[3] << 8 | data[4];
                _mFrequency = data[5] << 24 | data[6] << 16 | data[7] << 8 | data[8];
                _mAmplitude = data[9];
            }
            else if (address == ControlPort1)
            {
                ClockAd5932(Register(ControlPort1, 0xFF), data[0]);
                SetGain(data[0]);
            }
            else if (address == QuadDac && data.Length == 3)
            {
                int value = data[1] << 4 | data[2] >> 4;
                switch (data[0])
                {
                    case 18: _mAmplitude = value * 100.0 / 4095; break;
                    case 20: _mCoarse = value; break;
                    case 22: _mFine = value; break;
                }
                _mOffset = _mCoarse * (100 / 3.9) + _mFine;
            }
            return base.Write(address, data);
        }

        void SetGain(byte bits)
        {
            _mGainCode = bits & 0x03;
            _mHeadGain = (bits & 0x04) != 0;
        }

        /// <summary>
        /// Port 1 bits: 0x80 CTRL, 0x40 SDATA, 0x20 SCLK, 0x10 FSYNC. While FSYNC is low a bit is
        /// taken on each falling SCLK edge; commands 12 and 13 load the start frequency, which a
        /// rising CTRL edge starts.
        /// </summary>
        void ClockAd5932(int before, int now)
        {
            if ((now & 0x10) == 0 && (before & 0x20) != 0 && (now & 0x20) == 0)
            {
                _mShift = _mShift << 1 | ((now & 0x40) != 0 ? 1 : 0);
                if (++_mBits == 16)
                {
                    int command = _mShift >> 12 & 0x0F;
                    if (command == 12) _mStartLow = _mShift & 0xFFF;
                    if (command == 13) _mStartHigh = _mShift & 0xFFF;
                    _mShift = _mBits = 0;
                }
            }
            if ((before & 0x80) == 0 && (now & 0x80) != 0)
            {
                _mFrequency = (double)(_mStartHigh << 12 | _mStartLow) * 20e6 / 16777215;
            }
        }

        protected override double Signal(DataAcquisitionUnit unit)
        {
            double coupling = 1 / (Math.PI * Math.Max(_mFrequency, 1) * CouplingFarad);
            double current = _mAmplitude / Math.Sqrt(SolutionOhm * SolutionOhm + coupling * coupling);
            double head = current * TransimpedanceOhm * (_mHeadGain ? 10 : 1);
            return Math.Max(-10.24, Math.Min(10.24, (head - _mOffset * VoltsPerOffsetStep) * Math.Pow(10, _mGainCode)));
        }
    }

    /// <summary>
    /// A potentiostat identified by its ID register (reads at addresses 1 to 6 acknowledge where
    /// its version has that bit) or by its EEPROM. Its output is the current monitor of a 10 kOhm
    /// cell held at the unit's analog output 1, 10 V at the full scale of the current range that
    /// the gain code in the low bits of control register 1 selects, plus the monitor's own offset
    /// that calibration takes out; no current while control register 2 disconnects the cell (bits
    /// 0x03).
    /// </summary>
    public class Potentiostat : FrontEnd
    {
        const double CellOhm = 1e4;
        const double OffsetVolts = 0.02;
        static readonly Dictionary<int, double> FullScaleAmps = new Dictionary<int, double>
        {
            { 0x03, 0.1 }, { 0x02, 0.01 }, { 0x07, 1e-3 }, { 0x06, 1e-4 }, { 0x0B, 1e-5 }, { 0x0A, 1e-6 }, { 0x0E, 1e-7 }
        };
        readonly int _mVersion;
        readonly int _mControl1;
        readonly int _mControl2;

        public Potentiostat(int version, byte[] eeprom = null) : base(eeprom == null ? (byte)0x23 : (byte)0x28, eeprom)
        {
            _mVersion = version;
            // Register addresses by version: ER466/ER467 0x01/0x02, ZStat and HighSpeedPot2
            // 0x04/0x01, the others 0x04/0x05.
            bool er46X = version == 0x83 || version == 0x8E || version == 0x8F;
            _mControl1 = er46X ? 1 : 4;
            _mControl2 = er46X ? 2 : (version == 19 || version == 21) ? 1 : 5;
        }

        /// <summary>
        /// The version code of a potentiostat that its EEPROM names; 0 for other names.
        /// </summary>
        public static int VersionOf(string name, int version)
        {
            switch (name)
            {
                case "EA163": return version == 2 ? 0x81 : 19;
                case "ER466": return version == 2 ? 0x8E : 0x8F;
                case "ER467": return 0x83;
                case "EA165": return 0x82;
                default: return 0;
            }
        }

        protected override bool Acknowledges(int address)
        {
            return Eeprom == null && address >= 1 && address <= 6 && (_mVersion >> address & 1) != 0;
        }

        protected override double Signal(DataAcquisitionUnit unit)
        {
            double fullScale;
            FullScaleAmps.TryGetValue(Register(_mControl1, 0xFF) & 0x0F, out fullScale);
            double current = (Register(_mControl2, 0xFF) & 0x03) == 0x03 ? 0 : unit.OutputVolts(1) / CellOhm;
            return Math.Max(-10, Math.Min(10, OffsetVolts + (fullScale > 0 ? current * 10 / fullScale : 0)));
        }
    }

    /// <summary>
    /// An isolated pod: nothing answers at register 0, so it is no front end; its ROM sits in the
    /// EEPROM chips from 0xA0 up, and its amplifier gain is set by the bits that the ROM's gain
    /// ranges write to its port. Its output is a bridge sensor's signal times that gain. The ROM
    /// is built from the pod's description below, as a stream of chunks [length][type][body]:
    /// header, title, then a data block with the low-pass filters, the units, the range titles
    /// and the gain menu, each range with its recorder gain index and its port write.
    /// </summary>
    public class Pod : FrontEnd
    {
        const int GainPort = 1;
        const int GainMask = 0x03;
        const double SensorVolts = 0.05;
        const int PageSize = 128;
        // The ranges as the user sees them (input-referred full scale, the menu gain index), the
        // amplifier gain that gives them on the recorder's 10 V range (index 5), and the port bits
        // that select that gain.
        static readonly string[] RangeTitles = { "10 V", "1 V", "100 mV" };
        static readonly byte[] MenuGains = { 5, 8, 11 };
        static readonly byte[] PortBits = { 0, 1, 2 };
        const byte RecorderGain = 5;
        const int DefaultRange = 1;
        static readonly ushort[] FiltersHz = { 100, 1000, 10000 };
        const string Units = "0,0,1,200g";

        public Pod(string title) : base(0, Rom(title))
        {
        }

        public override byte[] Read(int address, int count)
        {
            return address == 0 ? null : base.Read(address, count);
        }

        public override bool Write(int address, byte[] data)
        {
            return address != 0 && base.Write(address, data);
        }

        protected override bool Acknowledges(int address)
        {
            return address == GainPort;
        }

        public override double Output(DataAcquisitionUnit unit)
        {
            return SensorVolts * Math.Pow(10, Register(GainPort, 0) & GainMask);
        }

        static byte[] Rom(string title)
        {
            List<byte> body = new List<byte>();
            Chunk(body, 0x01, new[] { (byte)title.Length }.Concat(Encoding.ASCII.GetBytes(title)));
            Chunk(body, 0x93);
            Chunk(body, 0x11, new[] { (byte)FiltersHz.Length, (byte)2 }.Concat(FiltersHz.SelectMany(hz => new[] { (byte)(hz >> 8), (byte)hz })));
            Chunk(body, 0x0C, new byte[] { 0, 0, (byte)Units.Length }.Concat(Encoding.ASCII.GetBytes(Units)));
            string titles = string.Join(",", RangeTitles);
            Chunk(body, 0x0E, new[] { (byte)titles.Length }.Concat(Encoding.ASCII.GetBytes(titles)));
            Chunk(body, 0x1F);
            // The first range's items open the gain menu; each later range starts with a
            // separator that holds its title. Each range lists the titles offered with it.
            for (int range = 0; range < RangeTitles.Length; range++)
            {
                if (range > 0)
                {
                    Chunk(body, 0x06, new[] { (byte)RangeTitles[range].Length }.Concat(Encoding.ASCII.GetBytes(RangeTitles[range])));
                }
                Chunk(body, 0x0E, new[] { (byte)titles.Length }.Concat(Encoding.ASCII.GetBytes(titles)));
                Chunk(body, 0x20, new[] { MenuGains[range], RecorderGain });
                Chunk(body, 0x0D, new byte[] { GainPort, GainMask, PortBits[range] });
                if (range == DefaultRange)
                {
                    Chunk(body, 0x08);
                }
            }
            Chunk(body, 0x07);
            Chunk(body, 0x00);
            // Header: product, hardware and configuration versions, vendor and size in pages, in
            // little-endian words.
            int pages = (body.Count + 12 + PageSize - 1) / PageSize;
            List<byte> rom = new List<byte>();
            Chunk(rom, 0x92, new[] { 0x0101, 1, 1, 0x5256, pages }.SelectMany(word => new[] { (byte)word, (byte)(word >> 8) }));
            rom.AddRange(body);
            rom.AddRange(Enumerable.Repeat((byte)0xFF, pages * PageSize - rom.Count));
            return rom.ToArray();
        }

        static void Chunk(List<byte> rom, byte type, IEnumerable<byte> body = null)
        {
            byte[] bytes = (body ?? new byte[0]).ToArray();
            rom.Add((byte)(bytes.Length + 1));
            rom.Add(type);
            rom.AddRange(bytes);
        }
    }
}
