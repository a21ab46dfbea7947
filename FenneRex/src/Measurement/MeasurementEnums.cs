/*
 * Declares the unit choices for diameter, distance, pressure, velocity and flow. Each enum is tied
 * through TypeConverter to Measurement.UnitsConverter, so component-model conversions of these
 * values go through that converter instead of the default enum converter.
 */
using System.ComponentModel;

namespace Measurement
{
	#region Measurement Enums

	[TypeConverter(typeof(Measurement.UnitsConverter))]
	public enum DiameterUnits
	{
		Millimeter,
		Centimeter,
		Inch,
		Meter
	}

	[TypeConverter(typeof(Measurement.UnitsConverter))]
	public enum DistanceUnits
	{
		Meter,
		Feet,
		Kilometer
	}

	[TypeConverter(typeof(Measurement.UnitsConverter))]
	public enum PressureUnits
	{
		Bars,
		PSI,
		Pascal,
		KPascal,
		Kilograms_Meter2,
		Atmospheres,
		/// <summary>
		/// MetersWater and FeetWater give pressure as the height of a water column.
		/// </summary>
		MetersWater,
		FeetWater
	}

	[TypeConverter(typeof(Measurement.UnitsConverter))]
	public enum VelocityUnits
	{
		Meters_second,
		Feet_second,
		Meter_hour,
		Feet_hour
	}

	[TypeConverter(typeof(Measurement.UnitsConverter))]
	public enum FlowUnits
	{
		Meters3_hour,
		Meters3_second,
		Litres_second,
		Feet3_minute,
		Feet3_second,
		Gallons_hour,
		Gallons_minute,
		Gallons_second,
		MGallons_day
	}
	#endregion
}
