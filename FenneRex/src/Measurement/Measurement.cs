/*
 * Holds the unit factors used to convert stored values into display units, and a property-grid
 * converter that shows unit enum names with slashes and superscripts. Each factor says how many of
 * that unit make one base unit, the unit whose factor is 1.0 in its group: meter for distance and
 * diameter, cubic meters per second for flow, meters of water for pressure, and meters per second
 * for velocity. The Extensions methods multiply by a factor to display a value and divide by it to
 * store one. UnitsConverter rewrites the enum text on the way out and undoes the same rewrite
 * before parsing on the way in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ComponentModel;

namespace Measurement
{
    /// <summary>
    /// Keys are boxed enum values, which compare by enum type as well as value, so
    /// DistanceUnits.Meter and DiameterUnits.Meter are separate entries. Every unit passed to
    /// ToMeasureUnit or FromMeasureUnit must have an entry here.
    /// </summary>
    public class MeasureConvert
    {
        /// <summary>
        /// Sets the Measure Unit for a given Enumeration, where this unit divides value.
        /// i.e.
        /// 2*Units[DistanceUnits.Meters] is 2.0000 meters
        /// where Units[globals.measure] will change to measure units every time it's called.
        /// </summary>
        public static Dictionary<Enum, double> Units = new Dictionary<Enum, double>()
        {
            {DistanceUnits.Meter, 1.0},
            {DistanceUnits.Feet, 3.280839895},
            {DistanceUnits.Kilometer, 0.001},
            {DiameterUnits.Millimeter, 1000.0},
            {DiameterUnits.Centimeter, 100.0},
            {DiameterUnits.Meter, 1.0},
            {DiameterUnits.Inch, 39.37007874},
            {FlowUnits.Litres_second, 1000.0},
            {FlowUnits.Meters3_hour, 3600.0},
            {FlowUnits.Meters3_second, 1.0},
            {FlowUnits.Feet3_minute, 2118.880003},
            {FlowUnits.Feet3_second, 35.31466672},
            {FlowUnits.Gallons_hour, 951019.3885},
            {FlowUnits.Gallons_minute, 15850.32314},
            {FlowUnits.Gallons_second, 264.172052 },
            {FlowUnits.MGallons_day, 22.82446532},
            {PressureUnits.MetersWater, 1.0},
            {PressureUnits.Bars, 0.0980665},
            {PressureUnits.PSI, 1.422334331},
            {PressureUnits.Pascal, 9806.65},
            {PressureUnits.KPascal, 9.80665},
            {PressureUnits.Kilograms_Meter2, 1000.0},
            {PressureUnits.Atmospheres, 0.09678411054},
            {PressureUnits.FeetWater, 3.284121658},
            {VelocityUnits.Meters_second, 1.0},
            {VelocityUnits.Meter_hour, 3600.0},
            {VelocityUnits.Feet_second, 3.280839895},
            {VelocityUnits.Feet_hour, 11811.02362},
        };

    }

    /// <summary>
    /// Custom Type Converter that allows us to place the mathematical unique symbols during toString
    /// AND attempt to parse them back on fromString.
    /// </summary>
    public class UnitsConverter : EnumConverter
    {
        public UnitsConverter(Type t)
            : base(t)
        { }

        /// <summary>
        /// Converts to string, and replaces certain characters with specialized math characters.
        /// underscore => Slash and 2/3 => Superscripts.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <param name="destinationType"></param>
        /// <returns></returns>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
            // The base converter produces the plain member name first; only string output is then
            // rewritten.
            object s = base.ConvertTo(context, culture, value, destinationType);
            if (destinationType == typeof(string))
            {
                // Example: FlowUnits.Feet3_second becomes "Feet³/second". This applies the same
                // rewrite as UnitToString.
                s = s.ToString().Replace('_', '/').Replace('2', '²').Replace('3','³');
            }
            return s;
		}

        /// <summary>
        /// Converts from the "shortend" texts to the original texts.
        /// + in special cases where no "shortend" characters found, it just passes on to base.ConvertFrom().
        /// </summary>
        /// <param name="context"></param>
        /// <param name="culture"></param>
        /// <param name="value"></param>
        /// <returns></returns>
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
                // Reverses the display rewrite so the base converter sees a real member name.
                // Example: "Meters³/hour" becomes "Meters3_hour", which parses to
                // FlowUnits.Meters3_hour.
                value = value.ToString().Replace('/', '_').Replace('²', '2').Replace('³', '3');
			}
			
			// Values that are not strings, and strings without special characters, go to the base
			// converter unchanged.
			return base.ConvertFrom(context, culture, value);
		}
    }

 }
