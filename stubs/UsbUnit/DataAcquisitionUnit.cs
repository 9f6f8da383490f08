// Stand-in for the USB data-acquisition unit that cylaRia drives (a recorder with analog and
// digital inputs and outputs and I2C slots for front ends). The unit is not here and is not
// rebuilt: this plain stand-in sits behind UsbDriver and answers the message protocol of
// cylaRia.USB from its own state: its objects and their owners, system information, the OEM
// resource records written to it, the sampler and output set-up, one-off samples, and data-stream frames while it samples, with
// the front ends of FrontEnd.cs on its slots. Its analog output 1 gives the set level or, while
// the stimulator runs, the installed samples or source object's waveform; its digital inputs
// read back what its digital outputs drive. The setting USBUNIT_UNITS says which units are
// attached (none when it is unset); see Attached().
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading;

namespace UsbUnit
{
    public class DataAcquisitionUnit : IUsbUnit
    {
        /// <summary>
        /// Units separated by ';', each "serial,box type,input 1,input 2,..." where an input is
        /// empty or "-" (nothing), "Potentiostat:version" (known by its ID register), "Pod:title"
        /// (an isolated pod), "Output" (wired to analog output 1) or "name:version" (a front end
        /// whose EEPROM gives that device name, e.g. C4D:6 or ER467:1).
        /// </summary>
        public const string Setting = "USBUNIT_UNITS";

        const int ObjectServicesId = 1;
        const int HostIdBase = 1000;
        const int MinSampleNs = 10000;
        const int Ram = 262144;
        const double CountsPerFullScale = 32000;
        const double DefaultMicroVolts = 10e6;
        const int DigitalChannel = -1;

        enum Act
        {
            SNoErrors = 0, SError = 1, SFarewell = 3, SSetTarget = 2000, SAcquire = 2001, SAbandon = 2002,
            SNewInstance = 2100, SSetBoxName = 2200, SIicDirect = 2202, SGoodbye = 2223, SRestart = 2266,
            SSetChansTarget = 2300, SSetChansQuanta = 2301, SSetChansInterval = 2302, SCanSample = 2303,
            SStartSampling = 2304, SStopSampling = 2305, SSimulStart = 2350, SSetGain = 2400, SOffsetZero = 2404,
            SSetOutput = 2500, SSetRate = 2501, SInstallSamples = 2502, SSetOutGain = 2600, SSetRatio = 2710,
            SSetOnTime = 2901, SSetBase = 2902, SSetOffTime = 2903, SSetLHeight = 2904,
            SSetStartPoint = 2905, SSetPeriod = 3150, SSetAmplitude = 3151, SSetStepLen = 3200, SSetStepSize = 3201,
            SSetBigStepSize = 3202, SSetFirstStepLen = 3211, SSetSerNum = 3333,
            SGetSysInfo = 4003, SGetFreeMem = 4004, SHowBusy = 4005, SGetCreator = 4006,
            SGetLastErr = 4007, SGetSystemId = 4014, SGetDescriptorValue = 4015, SGetMyId = 4040,
            SFreeInstance = 4080, SGetClasses = 4100, SGetInstances = 4101, SGetDInstances = 4102,
            SGetIicVers = 4105, SGetPatchLevel = 4106, SReadEe = 4107, SGetSerNum = 4109, SGetLastIicSlot = 4113,
            SGetOneSample = 4200, SGetSamplerInfo = 4201, SGetOSamplerInfo = 4202, SGetBits = 4400,
            SDescribeBits = 4401, SGetGains = 4410, SGetOemInfo = 4590, SGetOemIndRsrc = 4600, SGetOemRsrc = 4601,
            SListOfClasses = 6001, SListOfInsts = 6002, SSysInfo = 6005, SFreeMem = 6006,
            SYourIdIs = 6007, SBusyIndex = 6010, SCreator = 6014, SIicVersion = 6017, SPatchLevel = 6018,
            SEeData = 6019, SSystemId = 6027, SSerialNumber = 6028, SDescriptorValue = 6031, SOemInfo = 6036,
            SOemRsrc = 6037, SLastIicSlot = 6039,
            SOneSample = 6100, SSamplerInfo = 6101, SOSamplerInfo = 6102, SGainList = 6103, SBitWord = 6104,
            SBitSrcDesc = 6105, SBitDstDesc = 6106, SImage = 9900, SExecute = 9901, SNewOemRsrc = 9910,
            SUpdateOemRsrcs = 9911, SSWords = 10601,
            SSamplingBegan = 12000, SSamplingEnded = 12001
        }

        const short ENoSuchClass = -251, ENoSuchInstance = -257, EIicNoAck = -500, ENoComprende = -2001,
            EBadChannel = -2003, EInUse = -2005, ETooFast = -2007, ENoDTarget = -2008, EBadFormat = -2013,
            ENoInterval = -2015, ENoSuchKey = -3002, ENoSuchRsrc = -3012;

        /// <summary>
        /// Classes the unit holds; the host makes instances of the later ones.
        /// </summary>
        static readonly string[] Classes =
        {
            "TCon", "TInS", "TOwS", "TDif", "TDig", "TStO", "TDgO", "TAvi", "TInv", "TLCI", "TLI4", "TMCF",
            "TDec", "TMrk", "TPul", "TRmp", "TTri", "TSin", "TPRm"
        };

        static readonly int[] OutputGainsMicroVolts = { 10000000, 5000000, 2000000, 1000000, 500000, 200000 };

        class UnitObject
        {
            public int Id;
            public string Class;
            public int Channel;
            public int Creator;
            public int Owner;
            public int Target;
            public readonly Dictionary<Act, int> Values = new Dictionary<Act, int>();
            // An averager's running sum.
            public double Sum;
            public int Count;
        }

        class Channel
        {
            public int Interval;
            public int Quanta = 1;
            public int Target;
            public long Produced;
            public int Delivered;
            public int FrameSize;
            public readonly List<short> Pending = new List<short>();
        }

        readonly object _mLock = new object();
        readonly string _mBoxType;
        string _mBoxName;
        readonly FrontEnd[] _mSlots;
        readonly bool[] _mWiredToOutput;
        readonly List<UnitObject> _mObjects = new List<UnitObject>();
        readonly Dictionary<int, Channel> _mChannels = new Dictionary<int, Channel>();
        readonly Dictionary<int, int> _mOutputs = new Dictionary<int, int>();
        readonly List<byte> _mImage = new List<byte>();
        // OEM resource records as written: the unit's, and those added since the last update.
        List<byte[]> _mOemRecords = new List<byte[]>();
        List<byte[]> _mNewOemRecords = new List<byte[]>();
        int _mSelectedSlot = -1;
        // Output 1's stimulator: its interval, the installed source object or samples, how many
        // samples it gives (0: no end), whether it runs, and the time (µs) of the sample taken.
        int _mOutInterval = 1;
        int _mOutSource;
        short[] _mOutSamples;
        int _mOutCount;
        bool _mStimulating;
        double _mNowUs;
        List<int> _mSampling = new List<int>();
        int _mPreparedCount;
        int _mCount;
        Stopwatch _mClock;
        Thread _mSampler;
        Action<byte[]> _mToHost;

        public DataAcquisitionUnit(string serial, string boxType, params string[] inputs)
        {
            _mBoxType = _mBoxName = boxType;
            Info = new UsbUnitInfo
            {
                Path = @"\\?\usb#vid_230e&pid_0301#" + serial,
                Name = boxType,
                Manufacturer = "ralviVo",
                SerialNumber = serial,
                VendorId = 0x230E
            };
            _mSlots = new FrontEnd[Math.Min(16, Math.Max(4, inputs.Length))];
            _mWiredToOutput = new bool[_mSlots.Length];
            for (int i = 0; i < inputs.Length && i < _mSlots.Length; i++)
            {
                string[] kind = inputs[i].Split(':');
                _mWiredToOutput[i] = inputs[i] == "Output";
                if (kind.Length == 2)
                {
                    _mSlots[i] = kind[0] == "Pod" ? new Pod(kind[1])
                               : kind[0] == "Potentiostat" ? new Potentiostat(byte.Parse(kind[1]))
                               : FrontEnd.Described(kind[0], byte.Parse(kind[1]), serial + "-" + (i + 1));
                }
            }
            PowerUp();
        }

        /// <summary>
        /// The units the setting attaches; none when it is unset.
        /// </summary>
        public static List<IUsbUnit> Attached()
        {
            string setting = Environment.GetEnvironmentVariable(Setting) ?? "";
            return setting.Split(';').Where(unit => unit.Trim() != "").Select(unit =>
            {
                string[] fields = unit.Split(',').Select(field => field.Trim()).ToArray();
                return (IUsbUnit)new DataAcquisitionUnit(fields[0], fields.Length > 1 ? fields[1] : "eCorder 410", fields.Skip(2).ToArray());
            }).ToList();
        }

        public UsbUnitInfo Info { get; private set; }

        public void Open(Action<byte[]> toHost)
        {
            _mToHost = toHost;
        }

        public void Close()
        {
            lock (_mLock)
            {
                _mSampling.Clear();
            }
        }

        public void Request(byte[] frame)
        {
            int length = (ushort)Get16(frame, 4);
            byte[] payload = new byte[Math.Min(length, frame.Length - 8)];
            Array.Copy(frame, 8, payload, 0, payload.Length);
            lock (_mLock)
            {
                Handle(Get16(frame, 0), Get16(frame, 2), (Act)Get16(frame, 6), payload);
            }
        }

        /// <summary>
        /// The voltage on analog output channel (1-based) at the time of the sample being taken:
        /// its level over 32000 of its range.
        /// </summary>
        public double OutputVolts(int channel)
        {
            int rest;
            _mOutputs.TryGetValue(channel, out rest);
            double level = channel == 1 && _mStimulating ? Stimulus((long)(_mNowUs / _mOutInterval)) : rest;
            UnitObject output = _mObjects.FirstOrDefault(o => o.Class == "TStO" && o.Channel == channel);
            return level / CountsPerFullScale * Value(output, Act.SSetOutGain, DefaultMicroVolts) / 1e6;
        }

        /// <summary>
        /// Output 1's level (of 32000) at its n-th sample while the stimulator runs: the installed
        /// samples, or the waveform of the installed source object from its settings; the last
        /// one is held once the count asked for is given.
        /// </summary>
        double Stimulus(long n)
        {
            n = _mOutCount > 0 ? Math.Min(n, _mOutCount - 1) : n;
            if (_mOutSamples != null)
            {
                return _mOutSamples.Length == 0 ? 0 : _mOutSamples[Math.Min(n, _mOutSamples.Length - 1)];
            }
            UnitObject source = _mObjects.FirstOrDefault(o => o.Id == _mOutSource);
            Func<Act, int> v = setting => Value(source, setting, 0);
            long period = Math.Max(1, v(Act.SSetPeriod));
            double phase = (double)(n % period) / period;
            switch (source == null ? "" : source.Class)
            {
                case "TPul":
                    long onAndOff = Math.Max(1, v(Act.SSetOnTime) + v(Act.SSetOffTime));
                    long pulse = n - v(Act.SSetStartPoint);
                    return v(Act.SSetBase) + (pulse >= 0 && pulse % onAndOff < v(Act.SSetOnTime) ? v(Act.SSetLHeight) : 0);
                case "TSin":
                    return v(Act.SSetBase) + v(Act.SSetAmplitude) / 2.0 * Math.Sin(2 * Math.PI * phase);
                case "TTri":
                    return v(Act.SSetBase) + v(Act.SSetAmplitude) * ((phase < 0.5 ? 2 * phase : 2 - 2 * phase) - 0.5);
                case "TPRm":
                    long step = n % period < v(Act.SSetFirstStepLen) ? 0 : 1 + (n % period - v(Act.SSetFirstStepLen)) / Math.Max(1, v(Act.SSetStepLen));
                    return v(Act.SSetBase) + step * (v(Act.SSetStepSize) / 65536.0 + v(Act.SSetBigStepSize));
                default:
                    return 0;
            }
        }

        #region Objects

        void PowerUp()
        {
            _mObjects.RemoveAll(o => o.Creator != 0);
            if (_mObjects.Count > 0)
            {
                _mObjects.ForEach(o => o.Owner = 0);
                return;
            }
            foreach (string fixedClass in new[] { "TCon", "TInS", "TOwS", "TDig", "TDgO" })
            {
                NewObject(fixedClass, 0);
            }
            for (int i = 1; i <= _mSlots.Length; i++)
            {
                NewObject("TDif", 0).Channel = i;
            }
            NewObject("TStO", 0).Channel = 1;
        }

        UnitObject NewObject(string objectClass, int creator)
        {
            int id = 2;
            while (_mObjects.Any(o => o.Id == id))
            {
                id++;
            }
            UnitObject made = new UnitObject { Id = id, Class = objectClass, Creator = creator };
            _mObjects.Add(made);
            return made;
        }

        UnitObject Find(string objectClass)
        {
            return _mObjects.First(o => o.Class == objectClass);
        }

        static int Value(UnitObject o, Act setting, double otherwise)
        {
            int value;
            return o != null && o.Values.TryGetValue(setting, out value) ? value : (int)otherwise;
        }

        #endregion

        #region Requests

        void Handle(int target, int sender, Act action, byte[] p)
        {
            if (target == ObjectServicesId)
            {
                ObjectServices(sender, action, p);
                return;
            }
            UnitObject o = _mObjects.FirstOrDefault(x => x.Id == target);
            if (o == null)
            {
                Error(sender, target, ENoSuchInstance);
                return;
            }
            switch (action)
            {
                case Act.SAcquire:
                    o.Owner = Get16(p, 0);
                    break;
                case Act.SAbandon:
                    o.Owner = 0;
                    if (o.Class == "TInS")
                    {
                        StopSampling(null);
                    }
                    break;
                case Act.SSetTarget:
                    o.Target = Get16(p, 0);
                    break;
                case Act.SGetCreator:
                    Reply(sender, target, Act.SCreator, Words(~o.Creator));
                    return;
                default:
                    if (ClassRequest(o, sender, action, p))
                    {
                        return;
                    }
                    // Any other setting (2000-3999) is kept on the object.
                    if ((int)action < 2000 || (int)action >= 4000)
                    {
                        Error(sender, target, ENoComprende);
                        return;
                    }
                    o.Values[action] = p.Length == 2 ? Get16(p, 0) : p.Length >= 4 ? Get32(p, 0) : 0;
                    break;
            }
            Reply(sender, target, Act.SNoErrors);
        }

        void ObjectServices(int sender, Act action, byte[] p)
        {
            const int id = ObjectServicesId;
            switch (action)
            {
                case Act.SGetDescriptorValue:
                    int? value = Descriptor(Tag(Get32(p, 0)));
                    if (value == null)
                    {
                        Error(sender, id, ENoSuchKey);
                    }
                    else
                    {
                        Reply(sender, id, Act.SDescriptorValue, Longs(value.Value));
                    }
                    break;
                case Act.SGetMyId:
                    Reply(sender, id, Act.SYourIdIs, Words(HostIdBase + sender));
                    break;
                case Act.SGetInstances:
                case Act.SGetDInstances:
                    string ofClass = Tag(Get32(p, 0));
                    int[] ids = _mObjects.Where(o => o.Class == ofClass || (action == Act.SGetDInstances && ofClass == "TMsg"))
                                         .Select(o => o.Id).ToArray();
                    Reply(sender, id, Act.SListOfInsts, Words(new[] { ids.Length }.Concat(ids).ToArray()));
                    break;
                case Act.SNewInstance:
                    string newClass = Tag(Get32(p, 0));
                    if (Classes.Contains(newClass))
                    {
                        Reply(sender, id, Act.SNoErrors, Words(NewObject(newClass, sender).Id));
                    }
                    else
                    {
                        Error(sender, id, ENoSuchClass);
                    }
                    break;
                case Act.SGetClasses:
                    List<byte> list = new List<byte>(Words(Classes.Length));
                    foreach (string installed in Classes)
                    {
                        list.AddRange(Longs(TagValue(installed)));
                        list.AddRange(Words(1, _mObjects.Count(o => o.Class == installed)));
                    }
                    Reply(sender, id, Act.SListOfClasses, list.ToArray());
                    break;
                case Act.SFreeInstance:
                    _mObjects.RemoveAll(o => o.Id == Get16(p, 0) && o.Creator != 0);
                    Reply(sender, id, Act.SNoErrors);
                    break;
                case Act.SRestart:
                    StopSampling(null);
                    PowerUp();
                    break;
                case Act.SImage:
                    // Firmware image records come byte-swapped in 16-bit words.
                    for (int i = 0; i + 1 < p.Length; i += 2)
                    {
                        _mImage.Add(p[i + 1]);
                        _mImage.Add(p[i]);
                    }
                    Reply(sender, id, Act.SNoErrors);
                    break;
                case Act.SExecute:
                    Execute(sender, (uint)Get32(p, 0));
                    break;
                case Act.SNewOemRsrc:
                    _mNewOemRecords.Add(p);
                    Reply(sender, id, Act.SNoErrors);
                    break;
                case Act.SUpdateOemRsrcs:
                    _mOemRecords = _mNewOemRecords;
                    _mNewOemRecords = new List<byte[]>();
                    Reply(sender, id, Act.SNoErrors);
                    break;
                default:
                    if ((int)action >= 2000 && (int)action < 4000)
                    {
                        Reply(sender, id, Act.SNoErrors);
                    }
                    else
                    {
                        Error(sender, id, ENoComprende);
                    }
                    break;
            }
        }

        /// <summary>
        /// Descriptor keys: four characters.
        /// </summary>
        int? Descriptor(string key)
        {
            switch (key)
            {
                case "bUpd": return 1;
                case "bADp": return 1;
                case "nUSB": return 2;
                case "bNU2": return 0;
                case "bDbg": return 0;
                case "vROM": return 5 << 24 | 5 << 16;
                case "vPat": return 3;
                case "eCPU": return TagValue("PC32");
                case "eBrd": return 1;
                case "nRAM": return Ram;
                default: return null;
            }
        }

        /// <summary>
        /// Runs the firmware image sent with SImage when its CRC is the one given: the unit
        /// restarts in its bootloader and so leaves the USB bus.
        /// </summary>
        void Execute(int sender, uint crc)
        {
            uint sum = 0xFFFFFFFF;
            foreach (byte b in _mImage)
            {
                sum ^= b;
                for (int k = 0; k < 8; k++)
                {
                    sum = (sum & 1) != 0 ? sum >> 1 ^ 0xEDB88320 : sum >> 1;
                }
            }
            _mImage.Clear();
            if (sum != crc)
            {
                Error(sender, ObjectServicesId, EBadFormat);
                return;
            }
            Reply(sender, ObjectServicesId, Act.SNoErrors);
            lock (UsbDriver.Units)
            {
                UsbDriver.Units.Remove(this);
            }
        }

        bool ClassRequest(UnitObject o, int sender, Act action, byte[] p)
        {
            switch (o.Class + action)
            {
                case "TCon" + nameof(Act.SGetSysInfo):
                    Reply(sender, o.Id, Act.SSysInfo, SysInfo());
                    break;
                case "TCon" + nameof(Act.SGetSystemId):
                    Reply(sender, o.Id, Act.SSystemId, Words(1601));
                    break;
                case "TCon" + nameof(Act.SGetLastErr):
                    Reply(sender, o.Id, Act.SNoErrors);
                    break;
                case "TCon" + nameof(Act.SGetLastIicSlot):
                    Reply(sender, o.Id, Act.SLastIicSlot, Words(_mSlots.Length));
                    break;
                case "TCon" + nameof(Act.SGetFreeMem):
                    Reply(sender, o.Id, Act.SFreeMem, Longs(Ram - 2048 * _mObjects.Count - 2 * _mChannels.Values.Sum(c => c.Pending.Count)));
                    break;
                case "TCon" + nameof(Act.SHowBusy):
                    double rate = _mSampling.Sum(c => 1e6 / _mChannels[c].Interval);
                    Reply(sender, o.Id, Act.SBusyIndex, Words((int)Math.Min(1000, 10 + rate * MinSampleNs / 1e6)));
                    break;
                case "TCon" + nameof(Act.SGetPatchLevel):
                    Reply(sender, o.Id, Act.SPatchLevel, Words(Descriptor("vPat").Value));
                    break;
                case "TCon" + nameof(Act.SGetSerNum):
                    Reply(sender, o.Id, Act.SSerialNumber, Pascal(Info.SerialNumber, Info.SerialNumber.Length + 1));
                    break;
                case "TCon" + nameof(Act.SGetOemInfo):
                    // ROM version and sub-version, then the serial number as a C string.
                    int rom = Descriptor("vROM").Value;
                    Reply(sender, o.Id, Act.SOemInfo, Words(rom >> 24, rom >> 16 & 0xFF).Concat(Encoding.ASCII.GetBytes(Info.SerialNumber + "\0")).ToArray());
                    break;
                case "TCon" + nameof(Act.SGetOemIndRsrc):
                case "TCon" + nameof(Act.SGetOemRsrc):
                    // By index from 1, or by the type tag and ID that begin a record.
                    byte[] record = action == Act.SGetOemIndRsrc ? _mOemRecords.ElementAtOrDefault(Get16(p, 0) - 1)
                                  : _mOemRecords.FirstOrDefault(r => r.Take(6).SequenceEqual(p.Take(6)));
                    if (record == null)
                    {
                        Error(sender, o.Id, ENoSuchRsrc);
                    }
                    else
                    {
                        Reply(sender, o.Id, Act.SOemRsrc, record);
                    }
                    break;
                case "TCon" + nameof(Act.SSetSerNum):
                    Info.SerialNumber = Pascal(p);
                    Reply(sender, o.Id, Act.SNoErrors);
                    break;
                case "TCon" + nameof(Act.SSetBoxName):
                    _mBoxName = Pascal(p);
                    Reply(sender, o.Id, Act.SNoErrors);
                    break;
                case "TCon" + nameof(Act.SIicDirect):
                    Iic(sender, o.Id, p);
                    break;
                case "TCon" + nameof(Act.SGetIicVers):
                    if (_mSelectedSlot < 0)
                    {
                        Error(sender, o.Id, EIicNoAck);
                    }
                    else
                    {
                        Reply(sender, o.Id, Act.SIicVersion, Words(_mSlots[_mSelectedSlot].PicVersion));
                    }
                    break;
                case "TCon" + nameof(Act.SReadEe):
                    // Port byte: chip high nibble, chip bits 0-2 moved up one.
                    int chip = p[0] & 0xF0 | (p[0] & 0x0E) >> 1;
                    byte[] data = _mSelectedSlot < 0 ? null : _mSlots[_mSelectedSlot].ReadEeprom(chip, p[1], Get16(p, 2));
                    if (data == null)
                    {
                        Error(sender, o.Id, EIicNoAck);
                    }
                    else
                    {
                        Reply(sender, o.Id, Act.SEeData, Words(0, p[1], data.Length).Concat(data).ToArray());
                    }
                    break;
                case "TCon" + nameof(Act.SGoodbye):
                    StopSampling(null);
                    PowerUp();
                    Reply(sender, o.Id, Act.SFarewell);
                    break;
                case "TInS" + nameof(Act.SGetSamplerInfo):
                    int[] digital = _mObjects.Where(x => x.Class == "TDig").Select(x => x.Id).ToArray();
                    int[] analog = _mObjects.Where(x => x.Class == "TDif").OrderBy(x => x.Channel).Select(x => x.Id).ToArray();
                    Reply(sender, o.Id, Act.SSamplerInfo, Longs(MinSampleNs).Concat(Words(new[] { 16, digital.Length, analog.Length }.Concat(digital).Concat(analog).ToArray())).ToArray());
                    break;
                case "TInS" + nameof(Act.SGetOneSample):
                    _mNowUs = _mClock == null ? 0 : _mClock.Elapsed.TotalMilliseconds * 1000;
                    Reply(sender, o.Id, Act.SOneSample, Words(Raw(Get16(p, 0))));
                    break;
                case "TInS" + nameof(Act.SSetChansTarget):
                case "TInS" + nameof(Act.SSetChansQuanta):
                case "TInS" + nameof(Act.SSetChansInterval):
                    for (int i = 0; i < Get16(p, 0); i++)
                    {
                        Channel c = Chan(Get16(p, 2 + 6 * i));
                        int value = Get32(p, 4 + 6 * i);
                        if (action == Act.SSetChansTarget) c.Target = value;
                        if (action == Act.SSetChansQuanta) c.Quanta = value;
                        if (action == Act.SSetChansInterval) c.Interval = value;
                    }
                    Reply(sender, o.Id, Act.SNoErrors);
                    break;
                case "TInS" + nameof(Act.SCanSample):
                    short problem = CanSample(ChannelList(p));
                    if (problem != 0)
                    {
                        Error(sender, o.Id, problem);
                        break;
                    }
                    _mPreparedCount = Get32(p, 0);
                    Reply(sender, o.Id, Act.SNoErrors);
                    break;
                case "TInS" + nameof(Act.SStartSampling):
                    StartSampling(sender, o.Id, ChannelList(p), Get32(p, 0));
                    break;
                case "TInS" + nameof(Act.SSimulStart):
                    // The second list gives the number of samples output 1 is to give.
                    _mStimulating = StartSampling(sender, o.Id, ChannelList(p), Get32(p, 0));
                    _mOutCount = Get32(p, 6 + 2 * Get16(p, 4));
                    break;
                case "TInS" + nameof(Act.SStopSampling):
                    Reply(sender, o.Id, Act.SNoErrors);
                    StopSampling(ChannelList(p));
                    break;
                case "TOwS" + nameof(Act.SGetOSamplerInfo):
                    int[] digitalOut = _mObjects.Where(x => x.Class == "TDgO").Select(x => x.Id).ToArray();
                    int[] analogOut = _mObjects.Where(x => x.Class == "TStO").Select(x => x.Id).ToArray();
                    Reply(sender, o.Id, Act.SOSamplerInfo, Words(new[] { 16, digitalOut.Length, analogOut.Length }.Concat(digitalOut).Concat(analogOut).ToArray()));
                    break;
                case "TOwS" + nameof(Act.SSetRate):
                    _mOutInterval = Math.Max(1, Get32(p, 0));
                    Reply(sender, o.Id, Act.SNoErrors);
                    break;
                case "TOwS" + nameof(Act.SInstallSamples):
                    // Channel, source kind, a filler byte, then a source object (0) or samples (1).
                    _mOutSource = p[2] == 0 ? Get16(p, 4) : 0;
                    _mOutSamples = p[2] == 1 ? Enumerable.Range(0, Get32(p, 4) / 2).Select(i => Get16(p, 8 + 2 * i)).ToArray() : null;
                    Reply(sender, o.Id, Act.SNoErrors);
                    break;
                case "TOwS" + nameof(Act.SStopSampling):
                    _mStimulating = false;
                    Reply(sender, o.Id, Act.SNoErrors);
                    break;
                case "TOwS" + nameof(Act.SSetOutput):
                    foreach (int channel in ChannelList(p))
                    {
                        _mOutputs[channel] = Get32(p, 0);
                    }
                    Reply(sender, o.Id, Act.SNoErrors);
                    break;
                case "TStO" + nameof(Act.SGetGains):
                    Reply(sender, o.Id, Act.SGainList, Words(OutputGainsMicroVolts.Length).Concat(OutputGainsMicroVolts.SelectMany(gain => Longs(gain))).ToArray());
                    break;
                case "TDig" + nameof(Act.SDescribeBits):
                    // Bits 0-7 digital inputs (role 3), bit 8 the external trigger (2), bit 9 the
                    // stimulator mark (0), the rest nothing (255).
                    Reply(sender, o.Id, Act.SBitSrcDesc, Enumerable.Range(0, 16).Select(bit => (byte)(bit < 8 ? 3 : bit == 8 ? 2 : bit == 9 ? 0 : 255)).ToArray());
                    break;
                case "TDig" + nameof(Act.SGetBits):
                    Reply(sender, o.Id, Act.SBitWord, Words(Raw(DigitalChannel)));
                    break;
                case "TDgO" + nameof(Act.SDescribeBits):
                    // Bits 0-7 digital outputs (role 4).
                    Reply(sender, o.Id, Act.SBitDstDesc, Enumerable.Range(0, 16).Select(bit => (byte)(bit < 8 ? 4 : 255)).ToArray());
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// 86 bytes: ROM version and sub-version, mains Hz, CPU kind, CPU clock, RAM, time unit
        /// (ns), box type and box name.
        /// </summary>
        byte[] SysInfo()
        {
            return Words(5, 5, 0, 50).Concat(Pascal("PIC32", 10)).Concat(Longs(80000000, Ram, 1000))
                                    .Concat(Pascal(_mBoxType, 16)).Concat(Pascal(_mBoxName, 40)).ToArray();
        }

        /// <summary>
        /// A raw I2C operation on the selected slot: 1 select, 2 deselect, 3 read, 4 write.
        /// </summary>
        void Iic(int sender, int id, byte[] p)
        {
            bool done = true;
            byte[] read = new byte[0];
            FrontEnd selected = _mSelectedSlot < 0 ? null : _mSlots[_mSelectedSlot];
            switch (p[0])
            {
                case 1:
                    int slot = Get16(p, 2);
                    done = slot >= 0 && slot < _mSlots.Length && _mSlots[slot] != null;
                    // An empty slot is not selected; the slot selected before stays so.
                    _mSelectedSlot = done ? slot : _mSelectedSlot;
                    break;
                case 2:
                    _mSelectedSlot = -1;
                    break;
                case 3:
                    read = selected == null ? null : selected.Read(Get16(p, 2), Get16(p, 4));
                    done = read != null;
                    break;
                case 4:
                    done = selected != null && selected.Write(Get16(p, 2), p.Skip(6).Take(Get16(p, 4)).ToArray());
                    break;
            }
            if (done)
            {
                Reply(sender, id, Act.SNoErrors, read);
            }
            else
            {
                Error(sender, id, EIicNoAck);
            }
        }

        #endregion

        #region Sampling

        Channel Chan(int channel)
        {
            Channel c;
            if (!_mChannels.TryGetValue(channel, out c))
            {
                _mChannels[channel] = c = new Channel();
            }
            return c;
        }

        /// <summary>
        /// 0 when the channels can be sampled as set up, otherwise the error.
        /// </summary>
        short CanSample(List<int> channels)
        {
            if (_mSampling.Count > 0)
            {
                return EInUse;
            }
            if (channels.Count == 0 || channels.Any(c => c != DigitalChannel && (c < 1 || c > _mSlots.Length)))
            {
                return EBadChannel;
            }
            if (channels.Any(c => Chan(c).Interval <= 0))
            {
                return ENoInterval;
            }
            if (channels.Any(c => Chan(c).Target == 0))
            {
                return ENoDTarget;
            }
            return channels.Sum(c => 1e6 / Chan(c).Interval) > 1e9 / MinSampleNs ? ETooFast : (short)0;
        }

        bool StartSampling(int sender, int id, List<int> channels, int count)
        {
            short problem = CanSample(channels);
            if (problem != 0)
            {
                Error(sender, id, problem);
                return false;
            }
            Reply(sender, id, Act.SNoErrors);
            _mCount = count != 0 ? count : _mPreparedCount;
            foreach (int channel in channels)
            {
                Channel c = Chan(channel);
                c.Produced = c.Delivered = 0;
                c.Pending.Clear();
                c.FrameSize = Math.Max(1, c.Quanta / ChainRatio(c.Target));
            }
            _mSampling = channels;
            _mClock = Stopwatch.StartNew();
            Notice(Act.SSamplingBegan);
            if (_mSampler == null)
            {
                _mSampler = new Thread(Sample) { IsBackground = true, Name = "USB unit sampler" };
                _mSampler.Start();
            }
            return true;
        }

        /// <summary>
        /// Stops the channels given (all for null) and tells the host when none is left.
        /// </summary>
        void StopSampling(List<int> channels)
        {
            if (_mSampling.Count == 0)
            {
                return;
            }
            _mSampling = channels == null ? new List<int>() : _mSampling.Except(channels).ToList();
            if (_mSampling.Count == 0)
            {
                _mStimulating = false;
                Notice(Act.SSamplingEnded);
            }
        }

        void Sample()
        {
            while (true)
            {
                Thread.Sleep(10);
                lock (_mLock)
                {
                    if (_mSampling.Count == 0)
                    {
                        _mSampler = null;
                        return;
                    }
                    Produce();
                }
            }
        }

        /// <summary>
        /// Takes the samples due on each channel at its interval, passes them along the chain of
        /// objects from the channel's target to the host, and sends them in frames of the
        /// channel's quanta; ends sampling when each channel has given the count asked for.
        /// </summary>
        void Produce()
        {
            double elapsedUs = _mClock.Elapsed.TotalMilliseconds * 1000;
            foreach (int channel in _mSampling)
            {
                Channel c = _mChannels[channel];
                long due = (long)(elapsedUs / c.Interval);
                for (; c.Produced < due && (_mCount == 0 || c.Delivered < _mCount); c.Produced++)
                {
                    _mNowUs = c.Produced * (double)c.Interval;
                    double? value = Through(c.Target, Raw(channel));
                    if (value != null)
                    {
                        c.Pending.Add((short)Math.Round(value.Value));
                        c.Delivered++;
                    }
                    if (c.Pending.Count >= c.FrameSize || (_mCount != 0 && c.Delivered >= _mCount))
                    {
                        Emit(channel, c);
                    }
                }
            }
            if (_mCount != 0 && _mSampling.All(channel => _mChannels[channel].Delivered >= _mCount))
            {
                StopSampling(null);
            }
        }

        /// <summary>
        /// A sample passed along objects while the target is one of the unit's: an averager
        /// gives the mean of its ratio of samples, an inverter the negation, the others pass it.
        /// Null while an averager is still collecting.
        /// </summary>
        double? Through(int target, double value)
        {
            for (UnitObject o; (o = _mObjects.FirstOrDefault(x => x.Id == target)) != null; target = o.Target)
            {
                if (o.Class == "TAvi")
                {
                    o.Sum += value;
                    if (++o.Count < Value(o, Act.SSetRatio, 1))
                    {
                        return null;
                    }
                    value = o.Sum / o.Count;
                    o.Sum = o.Count = 0;
                }
                else if (o.Class == "TInv")
                {
                    value = -value;
                }
            }
            return value;
        }

        int ChainRatio(int target)
        {
            int ratio = 1;
            for (UnitObject o; (o = _mObjects.FirstOrDefault(x => x.Id == target)) != null; target = o.Target)
            {
                ratio *= o.Class == "TAvi" ? Math.Max(1, Value(o, Act.SSetRatio, 1)) : 1;
            }
            return ratio;
        }

        /// <summary>
        /// A data-stream frame: sender 10 + channel (0-based), 9 for the digital port; the input
        /// number, then the samples.
        /// </summary>
        void Emit(int channel, Channel c)
        {
            int sender = channel == DigitalChannel ? 9 : 9 + channel;
            Reply(sender, Find("TInS").Id, Act.SSWords, Words(new[] { channel }.Concat(c.Pending.Select(s => (int)s)).ToArray()));
            c.Pending.Clear();
        }

        void Notice(Act action)
        {
            Reply(0, Find("TInS").Id, action);
        }

        /// <summary>
        /// The count the analog-to-digital converter gives on a 1-based input: the voltage of the
        /// front end or of output 1 it is wired to, at 32000 per full scale of its range (in µV),
        /// plus the input's zero offset (in counts); for the digital port, the digital input word,
        /// whose bits 0-7 read back what the digital outputs drive.
        /// </summary>
        int Raw(int channel)
        {
            int outputs;
            _mOutputs.TryGetValue(DigitalChannel, out outputs);
            if (channel < 1 || channel > _mSlots.Length)
            {
                return channel == DigitalChannel ? outputs & 0xFF : 0;
            }
            UnitObject amplifier = _mObjects.FirstOrDefault(o => o.Class == "TDif" && o.Channel == channel);
            double volts = _mWiredToOutput[channel - 1] ? OutputVolts(1) : _mSlots[channel - 1] == null ? 0 : _mSlots[channel - 1].Output(this);
            double counts = volts * CountsPerFullScale * 1e6 / Value(amplifier, Act.SSetGain, DefaultMicroVolts)
                            + Value(amplifier, Act.SOffsetZero, 0);
            return (int)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(counts)));
        }

        #endregion

        #region Frames

        void Reply(int sender, int objectId, Act action, byte[] payload = null)
        {
            payload = payload ?? new byte[0];
            byte[] frame = Words(sender, objectId, payload.Length, (int)action).Concat(payload).ToArray();
            Action<byte[]> toHost = _mToHost;
            if (toHost != null)
            {
                toHost(frame);
            }
        }

        void Error(int sender, int objectId, short code)
        {
            Reply(sender, objectId, Act.SError, Words(code));
        }

        /// <summary>
        /// A channel list: int32 value, int16 count, the channels; the second list of a
        /// simultaneous start is not read.
        /// </summary>
        static List<int> ChannelList(byte[] p)
        {
            return Enumerable.Range(0, Get16(p, 4)).Select(i => (int)Get16(p, 6 + 2 * i)).ToList();
        }

        static short Get16(byte[] bytes, int at)
        {
            return (short)(bytes[at] << 8 | bytes[at + 1]);
        }

        static int Get32(byte[] bytes, int at)
        {
            return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
        }

        static byte[] Words(params int[] values)
        {
            return values.SelectMany(v => new[] { (byte)(v >> 8), (byte)v }).ToArray();
        }

        static byte[] Longs(params int[] values)
        {
            return values.SelectMany(v => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }).ToArray();
        }

        static byte[] Pascal(string text, int size)
        {
            byte[] field = new byte[size];
            byte[] chars = Encoding.ASCII.GetBytes(text);
            field[0] = (byte)Math.Min(chars.Length, size - 1);
            Array.Copy(chars, 0, field, 1, field[0]);
            return field;
        }

        static string Pascal(byte[] field)
        {
            return Encoding.ASCII.GetString(field, 1, Math.Min(field[0], field.Length - 1));
        }

        static string Tag(int value)
        {
            return Encoding.ASCII.GetString(Longs(value));
        }

        static int TagValue(string tag)
        {
            return Get32(Encoding.ASCII.GetBytes(tag), 0);
        }

        #endregion
    }
}
