/*
 * Holds one unit conversion setting: whether conversion is on, the decimal places, a unit name,
 * the calibration type, two point and difference pairs, and a scale range. Each setting is a
 * DataSType registered in MyDataSType under a fixed tag, so FileManagementBase saves and loads
 * every field and this class writes no extra data of its own. GetScaleAndOffset turns the point
 * and difference pairs into a linear map, raw*scale+offset, and the conversion helpers and range
 * properties apply it. When conversion is off, GetScaleAndOffset uses BaseUnits if one is set, but
 * the range and raw-value helpers return their input unchanged. Every constructor chains to the
 * default one first, so the fields exist before SetAllValues assigns them.
 */
using InterfaceFactoryNS.HardWare;
using static InterfaceFactoryNS.QuickSetSettings.GUID_ID;
using System;

namespace InterfaceFactoryNS.CommonTypes
{
    //these are the hardware and user defined settings
    // not virtual as in that they multiple
    //the max is 10 and the unit is volts.
    //a value of 10  in the hardware units would display 10V on the user screen
    public class HardWareUnits : FileManagementBase, IHardwareUnits
    {
        //MaxUnitString in  eDaq EnumDefines.h
        const int UnitMaxString = 16;

         /// <summary>
         /// Null unless assigned through BaseUnits. It is not a registered field, so it is neither
         /// saved nor loaded, and CloneMe leaves it null in the copy.
         /// </summary>
         protected IHardwareUnits mBaseUnits;
        
         public IHardwareUnits BaseUnits
         {
             get { return mBaseUnits; } set { mBaseUnits = value; }
         }


         /// <summary>
         /// StartFileOperation writes this id into the block header and compares the stored id
         /// against it on read.
         /// </summary>
         public override  MyGuid GUIDForClass()
         {
             return (Guid_Block_Units);
         }



        /// <summary>
        /// Each field is created and registered in the default constructor, and its tag fixes its
        /// slot in the saved block. The properties below only read and write Value.
        /// </summary>
        readonly DataSType<bool> mConversionOn;
        readonly DataSType<short> mDecimalPlaces;
        readonly DataSType<string> mUnitsName;
        readonly DataSType<UnitTypeE> mUnitType;
        readonly DataSType<SetUnitsForE> mSetUnitsFor;
        readonly DataSType<float> mPoint1;
        readonly DataSType<float> mPoint2;
        readonly DataSType<float> mDiff1;
        readonly DataSType<float> mDiff2;

        /// <summary>
        /// Protected so a subclass can store a range value directly without going through the
        /// virtual MaxScale and MinScale setters.
        /// </summary>
        readonly protected DataSType<float> mMaxScale;
        readonly protected DataSType<float> mMinScale;


        public bool ConversionOn
        {
            get { return (mConversionOn.Value); }
            set { mConversionOn.Value = value; }
        }
        public short DecimalPlaces
        {
            get { return (mDecimalPlaces.Value); }
            set { mDecimalPlaces.Value = value; }
        }
        public string UnitsName
        {
            get { return (mUnitsName.Value); }
            set { mUnitsName.Value = value; }
        }
        public UnitTypeE UnitType
        {
            get { return (mUnitType.Value); }
            set { mUnitType.Value = value; }
        }
        public SetUnitsForE SetUnitsFor
        {
            get { return (mSetUnitsFor.Value); }
            set { mSetUnitsFor.Value = value; }
        }
        public float Point1
        {
            get { return (mPoint1.Value); }
            set { mPoint1.Value = value; }
        }
        public float Point2
        {
            get { return (mPoint2.Value); }
            set { mPoint2.Value = value; }
        }
        public float Diff1
        {
            get { return (mDiff1.Value); }
            set { mDiff1.Value = value; }
        }
        public float Diff2
        {
            get { return (mDiff2.Value); }
            set { mDiff2.Value = value; }
        }
        /// <summary>
        /// Virtual, so a subclass can change how the stored range is read or written.
        /// </summary>
        public virtual float MaxScale
        {
            get { return mMaxScale.Value; }
            set { mMaxScale.Value = value; }
        }
        public virtual float MinScale
        {
            get { return mMinScale.Value; }
            set {  mMinScale.Value = value; }
        }

        /// <summary>
        /// The base version converts MaxScale with this object's own scale and offset. Subclasses
        /// can override it to include other units as well.
        /// </summary>
        public virtual float MaxScaleWithUnits
        {
            get
            {
                return GetMaxScaleWithUnits();
            }
        }
        
        public virtual float MinScaleWithUnits
        {
            get
            {
                return GetMinScaleWithUnits();
            }
        }


        /// <summary>
        /// The tags 0 to 10 set the order in which fields are stored and matched on load, so
        /// existing tags must not be renumbered.
        /// </summary>
        public HardWareUnits()
        {

            // With conversion off by default, values pass through unchanged until a caller turns
            // it on.
            mConversionOn = new DataSType<bool>(false, MyDataSType, 0, -1);
            mDecimalPlaces = new DataSType<short>(4, MyDataSType, 1, -1);
            mUnitsName = new DataSType<string>("V", MyDataSType, 2, -1);

            // With points (0,1) mapped to differences (0,1), the two-point map gives a scale of 1
            // and an offset of 0. So turning conversion on with the defaults still leaves values
            // unchanged.
            mUnitType = new DataSType<UnitTypeE>(UnitTypeE.TwoPointCalibrationE, MyDataSType, 3, -1);
            mSetUnitsFor = new DataSType<SetUnitsForE>(SetUnitsForE.AllAndNewPagesE, MyDataSType, 4, -1);

            mPoint1 = new DataSType<float>(0f, MyDataSType, 5, -1);
            mDiff1 = new DataSType<float>(0f, MyDataSType, 6, -1);

            mPoint2 = new DataSType<float>(1f, MyDataSType, 7, -1);
            mDiff2 = new DataSType<float>(1f, MyDataSType, 8, -1);

            // A default range of -10 to 10 in raw units.
            mMaxScale = new DataSType<float>(10.0f, MyDataSType, 9, -1);
            mMinScale = new DataSType<float>(-10.0f, MyDataSType, 10, -1);

        }

        /// <summary>
        /// Passing updateMinMax false leaves the current MaxScale and MinScale as they are.
        /// </summary>
        private void SetAllValues(
             bool conversionOn,
             short decimalPlaces,
             string name,
             UnitTypeE unitType,
             SetUnitsForE setUnitsFor,
             float point1,
             float point2,
             float diff1,
             float diff2,
             float maxScale,
             float minScale,
                    bool updateMinMax = true)
        {
            ConversionOn = conversionOn;
            DecimalPlaces = decimalPlaces;
            // string.Copy throws ArgumentNullException when name is null, so every constructor and
            // update that goes through here needs a non-null name.
            UnitsName = string.Copy(name);
            UnitType = unitType;
            SetUnitsFor = setUnitsFor;

            Point1 = point1;
            Point2 = point2;
            Diff1 = diff1;
            Diff2 = diff2;
            // UpdateUnitsNonScale passes false here, so the placeholder zeros it sends for the
            // range are never stored.
            if (updateMinMax)
            {
                MaxScale = maxScale;
                MinScale = minScale;
            }


        }

        public HardWareUnits(SolmeZa.GainNumInfo info)
            : this()
        {
            // Conversion turns on only when a unit prefix is present. The maps raw 0 to 0 and raw
            // 1 to the prefix factor, so the scale equals that factor and the offset is 0. The
            // range is ±gain for the gain index.
            SetAllValues(!(info.Unitprefix == SolmeZa.UnitPrefix.None),
                info.DecimalPlaces,
                (info.GetUnitPrefixString() + info.UnitType),
                UnitTypeE.PointAndDifferenceE,
                SetUnitsForE.AllAndNewPagesE,
                0.0f,
                1.0f,
                0.0f,
                (float)SolmeZa.GainNumInfo.PrefixScaleTable[(int)info.Unitprefix], 
                (float)SolmeZa.eDAQGains.GainFromIndex(info.GainValue),
                -(float)SolmeZa.eDAQGains.GainFromIndex(info.GainValue));
        }

        

        /// <summary>
        /// this() runs first and registers all fields with their defaults. SetAllValues then
        /// overwrites every one of them, including the range.
        /// </summary>
        public HardWareUnits(
             bool conversionOn,
             short decimalPlaces,
             string name,
             UnitTypeE unitType,
             SetUnitsForE setUnitsFor,
            float point1,
            float point2,
            float diff1,
            float diff2,
            float maxScale,
            float minScale)
            : this()
        {
            SetAllValues(conversionOn, decimalPlaces, name, unitType,
                   setUnitsFor, point1, point2, diff1, diff2, maxScale, minScale);
        }

        public IHardwareUnits CloneMe()
        {
            // Copies every stored value through the full constructor. BaseUnits is not passed
            // along, so the clone starts with no base.
            return(new HardWareUnits(ConversionOn,
                DecimalPlaces,
                 string.Copy(UnitsName),
                UnitType,
                SetUnitsFor,
                Point1,
                Point2,
                Diff1,
                Diff2,
                MaxScale,
                MinScale));
        }

        /// <summary>
        /// Copies the virtual unit settings without touching the scale range. The name comes from
        /// UnitsVName, which can be the base units' name.
        /// </summary>
        public void UpdateUnitsNonScale(IVirtualUnits update)
        {
            SetAllValues(update.ConversionOn,
             update.DecimalPlaces,
             string.Copy(update.UnitsVName),
             update.UnitType,
             update.SetUnitsFor,
             update.Point1,
             update.Point2,
             update.Diff1,
             update.Diff2,
             0,0, false);
        }


        /// <summary>
        /// Every value here is a registered field that the base class handles, so there is nothing
        /// more to read or write.
        /// </summary>
        protected override bool ImportOrExportDataV2(IFileAccessEQ file)
        {
            return true;
        }

        /// <summary>
        /// Maps raw to units as raw*scale+offset. Two-point: for points (0,1) to values (32,212),
        /// scale is 180 and offset is 32. Otherwise Diff2/Point2 gives the scale. Equal points, or
        /// Point2 of 0, divide by zero and give infinity or NaN.
        /// </summary>
        public void GetScaleAndOffset(out float volts_scale, out float units_offset)
        {
            // With conversion off, the map comes from BaseUnits if it is set. Otherwise it is the
            // identity map, with a scale of 1 and an offset of 0.
            if (ConversionOn == false)
            {
                if(BaseUnits!=null)
                    BaseUnits.GetScaleAndOffset(out volts_scale, out units_offset);
                else
                {
                    volts_scale = 1f;
                    units_offset = 0f;
                }
                return;
            }
            if (UnitType == UnitTypeE.TwoPointCalibrationE)
            {
                volts_scale = (Diff2 - Diff1) / (Point2 - Point1);
                units_offset = Diff1 - Point1 * volts_scale;
            }
            else
            {
                // For example, points (2,4) with differences (5,8) give a scale of 8/4 = 2 and an
                // offset of 5 - 2*2 = 1. Unlike the two-point branch, Diff1 and Point1 play no
                // part in the scale.
                volts_scale = Diff2 / Point2;
                units_offset = Diff1 - Point1 * volts_scale;
            }
        }

        public void GetPointsAndDiffs(out float point1, out float point2, out float diff1, out float diff2)
        {
            point1 = Point1;
            point2 = Point2;
            diff1 = Diff1;
            diff2 = Diff2;
        }

        public void SetPointsAndDiffs(float point1, float point2, float diff1, float diff2)
        {
            Point1 = point1;
            Point2 = point2;
            Diff1 = diff1;
            Diff2 = diff2;
        }

        public void GetUnitSettings(out UnitTypeE unitType, out string name, out short decimalPlaces, out bool conversionOn, out SetUnitsForE setUnitsFor)
        {
            conversionOn = ConversionOn;
            decimalPlaces = DecimalPlaces;
            name = UnitsName;
            unitType = UnitType;
            setUnitsFor = SetUnitsFor;
        }

        public void SetUnitSettings(UnitTypeE unitType, string name, short decimalPlaces, bool conversionOn, SetUnitsForE setUnitsFor)
        {
            ConversionOn = conversionOn;
            DecimalPlaces = decimalPlaces;
            UnitsName = name;
            UnitType = unitType;
            SetUnitsFor = setUnitsFor;
        }

        /// <summary>
        /// Range end converted to units. For example, MaxScale 10 with scale 2 and offset 1 gives
        /// 21.
        /// </summary>
        protected float GetMaxScaleWithUnits()
        {
            // Conversion off returns the raw stored MaxScale and does not consult BaseUnits, even
            // though GetScaleAndOffset would.
            if (ConversionOn == false)
            {
                return MaxScale;
            }

            float volts_scale;
            float units_offset;
            GetScaleAndOffset(out volts_scale, out units_offset);
            return ((MaxScale) * volts_scale + units_offset);
        }

        /// <summary>
        /// Mirrors GetMaxScaleWithUnits. For example, MinScale -10 with a scale of 2 and an offset
        /// of 1 gives -19.
        /// </summary>
        protected float GetMinScaleWithUnits()
        {
            if (ConversionOn == false)
            {
                    return MinScale;
            }

            float volts_scale;
            float units_offset;
            GetScaleAndOffset(out volts_scale, out units_offset);
            return ((MinScale) * volts_scale + units_offset);
        }

        /// <summary>
        /// Floats are compared exactly, so values that differ only by rounding count as different.
        /// UnitsName must not be null.
        /// </summary>
        public bool ComapreUnits(IHardwareUnits cmp)
        {
            // The cast selects the IUnitsBase overload, which checks the points, differences,
            // UnitType and SetUnitsFor. Neither overload compares ConversionOn or DecimalPlaces,
            // so units that differ only in those count as equal.
            bool retVal = ComapreUnits((IUnitsBase)cmp);
            retVal = retVal && (MaxScale == (cmp).MaxScale);
            retVal = retVal && (MinScale == (cmp).MinScale);
            retVal = retVal && (UnitsName.Equals((cmp).UnitsName));

            return retVal;
        }

        /// <summary>
        /// Checks only the calibration inputs and where the units apply. It ignores the name, the
        /// range and whether conversion is on.
        /// </summary>
        public bool ComapreUnits(IUnitsBase cmp)
        {
            bool retVal = true;
            retVal = retVal && (Point1 == (cmp).Point1);
            retVal = retVal && (Point2 == (cmp).Point2);
            retVal = retVal && (Diff1 == (cmp).Diff1);
            retVal = retVal && (Diff2 == (cmp).Diff2);
            retVal = retVal && (UnitType == (cmp).UnitType);
            retVal = retVal && (SetUnitsFor == (cmp).SetUnitsFor);
            return retVal;
        }

        /// <summary>
        /// With conversion off, the raw value comes back unchanged and BaseUnits is ignored. For
        /// example, with the two-point map that sends 0 to 32 and 1 to 212, a raw value of 0.5
        /// becomes 0.5*180 + 32 = 122.
        /// </summary>
        public float ApplyUnits2RawValue(float rawValue)
        {
            if (ConversionOn == false)
            {
                return rawValue;
            }

            float volts_scale;
            float units_offset;
            GetScaleAndOffset(out volts_scale, out units_offset);
            return ((rawValue) * volts_scale + units_offset);

        }
    }
}
