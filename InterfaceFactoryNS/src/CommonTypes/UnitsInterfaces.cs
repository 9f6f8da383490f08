/*
 * Declares the calibration that turns volts into units, in three layers. IUnitsBase holds the two
 * points and their differences. IHardwareUnits adds a conversion switch, a units name and scale
 * limits with and without units. IVirtualUnits extends that with its own name, scale limits and
 * decimal places.
 */
namespace InterfaceFactoryNS.CommonTypes
{
    public enum UnitTypeE
    {
        PointAndDifferenceE,
        TwoPointCalibrationE,
        UtByXY
    }

    public enum SetUnitsForE
    {
        AllAndNewPagesE,
        DeviceChannel
    }

    /// <summary>
    /// The calibration that turns volts into units: two points and their differences.
    /// </summary>
    public interface IUnitsBase
    {
        float Point1 { get; }
        float Point2 { get; }
        float Diff1 { get; }
        float Diff2 { get; }
        UnitTypeE UnitType { get; }
        SetUnitsForE SetUnitsFor { get; }
    }

    public interface IHardwareUnits : IUnitsBase
    {
        bool ConversionOn { get; }
        string UnitsName { get; }
        float MaxScale { get; }
        float MinScale { get; }
        float MaxScaleWithUnits { get; }
        float MinScaleWithUnits { get; }
        /// <summary>
        /// Returns both values through out parameters instead of a return value.
        /// </summary>
        void GetScaleAndOffset(out float volts_scale, out float units_offset);
    }

    /// <summary>
    /// Every IVirtualUnits is also an IHardwareUnits and an IUnitsBase, so code taking either base
    /// interface accepts it.
    /// </summary>
    public interface IVirtualUnits : IHardwareUnits
    {
        short DecimalPlaces { get; }
        string UnitsVName { get; }
        float MaxVScale { get; }
        float MinVScale { get; }
    }
}
