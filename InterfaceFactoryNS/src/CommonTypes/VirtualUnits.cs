/*
 * Adds a virtual scale layer over HardWareUnits: displayed limits can be taken relative to an
 * optional BaseUnits and pass through the unit conversion when ConversionOn is set. The MaxVScale
 * and MinVScale setters turn a displayed limit into the stored mMaxScale or mMinScale. The getters
 * combine those stored values with the base range. The MaxScaleWithUnits and MinScaleWithUnits
 * overrides make base-type callers see these virtual limits.
 */
using System;

namespace InterfaceFactoryNS.CommonTypes
{
    public class VirtualUnits : HardWareUnits, IVirtualUnits
    {

        /// <summary>
        /// Passes the stored MaxScale and MinScale, not the derived virtual limits, and gives the
        /// clone its own copy of the name string. BaseUnits is assigned as is, not cloned.
        /// </summary>
        public VirtualUnits CloneVMe()
        {
            VirtualUnits vu = new VirtualUnits(ConversionOn,
                DecimalPlaces,
                 string.Copy(UnitsName),
                UnitType,
                SetUnitsFor,
                Point1,
                Point2,
                Diff1,
                Diff2,
                MaxScale,
                MinScale);

            vu.BaseUnits = BaseUnits;
            return vu;
        }

        public VirtualUnits()
        {
            MaxScale = 1f;
            MinScale = 1f;
        }

        public void ResetVirtualMinMax()
        {
            MaxScale = 1f;
            MinScale = 1f;
        }

        /// <summary>
        /// With conversion off and a base present, the getter returns the base's name. The setter
        /// always writes this object's own UnitsName, so reading back may not return the value just
        /// set.
        /// </summary>
        public string UnitsVName
        {
            get
            {
                if ((ConversionOn == false) && (BaseUnits != null))
                    return (BaseUnits.UnitsName);

                return UnitsName; ;
            }
            set
            {
                UnitsName = value;
            }
        }

        public VirtualUnits(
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
            : base(conversionOn, decimalPlaces, name, unitType, setUnitsFor, point1,
            point2, diff1, diff2, maxScale, minScale)
        {
            
        }


        public float MaxVScaleWithUnits
        {
            get { return (MaxVScale); }
        }

        public float MinVScaleWithUnits
        {
            get { return (MinVScale); }
        }

        public float MaxVScale
        {
            get
            {
                if (BaseUnits!=null)
                    return (BaseUnits.MaxScaleWithUnits * GetMaxScaleWithUnits());
                return (GetMaxScaleWithUnits());
            }

            // Example: with a base max of 10 and conversion off, setting 20 stores 2. This is
            // float division, so a zero base max or zero volts_scale gives infinity or NaN instead
            // of throwing.
            set
            {
                float maxScale = value;

                if(BaseUnits!=null)
                {
                    maxScale = value / BaseUnits.MaxScaleWithUnits;
                }
                // Inverts the linear mapping value = stored * volts_scale + units_offset.
                if (ConversionOn == true)
                {
                    float volts_scale; float units_offset;
                    GetScaleAndOffset(out volts_scale, out units_offset);
                    maxScale = (maxScale - units_offset) / volts_scale;
                }

                mMaxScale.Value =  maxScale;
            }
        }

        public float MinVScale
        {
            get
            {
                // Without a base, the min is stored with its sign flipped and read back negated.
                // With a base, it is a plain ratio of the base's min.
                if(BaseUnits!=null)
                    return (BaseUnits.MinScaleWithUnits * GetMinScaleWithUnits());
                return (-GetMinScaleWithUnits());
            }

            set
            {
                float minScale = value;

                if (BaseUnits != null)
                {
                    minScale = value / BaseUnits.MinScaleWithUnits;
                }
                else
                {
                    // Example without a base or conversion: setting -5 stores 5. The sign flip
                    // happens before the conversion is inverted.
                    minScale = -value;
                }

                if (ConversionOn == true)
                {
                    float volts_scale; float units_offset;
                    GetScaleAndOffset(out volts_scale, out units_offset);
                    minScale = (minScale - units_offset) / volts_scale;
                }

                mMinScale.Value = minScale;
            }
        }


        public override float MaxScaleWithUnits
        {
            get
            {
                return (MaxVScale);
            }
        }

        public override float MinScaleWithUnits
        {
            get
            {
                return (MinVScale);
            }
        }

        /// <summary>
        /// Adds exact float equality on the virtual limits and string equality on the shown name to
        /// the base comparison.
        /// </summary>
        public bool ComapreUnits(IVirtualUnits cmp)
        {
            bool retVal = base.ComapreUnits((IUnitsBase)cmp);
            
            retVal = retVal && (MaxVScale == (cmp).MaxVScale);
            retVal = retVal && (MinVScale == (cmp).MinVScale);
            retVal = retVal && (UnitsVName.Equals((cmp).UnitsVName));

            return retVal;
        }

    }
}
