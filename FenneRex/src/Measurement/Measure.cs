/*
 * Holds static lookup tables of measurement units, one Dictionary per physical quantity, with each
 * unit keyed by a display string. Each MeasureUnit records a Name, an Abbreviation, a Code string
 * and a Multiplier. The Multiplier is how many of that unit make one of the table's base unit,
 * which is the entry with Multiplier 1. The class has no methods, so callers do the lookups and
 * arithmetic themselves. A value in unit A is value / A.Multiplier base units. For example, 2 Feet
 * is 2 / 3.280839895 ≈ 0.6096 m, and multiplying by Inches 39.37007874 gives 24 in, so converting
 * needs both units from the same table.
 */
namespace Measurement;
using System.Collections.Generic;


/// <summary>
/// Every table is a public static field and not readonly, so all code shares the same dictionaries,
/// and any edit or replacement is seen everywhere. The collection initializers run when the type is
/// first used. A key written twice in one table makes Dictionary.Add throw, which surfaces as a
/// TypeInitializationException on first access. A key can repeat across tables, such as Minutes in
/// Angle and Time, because each dictionary is separate. Keys are case-sensitive under the default
/// string comparer, so "feet" does not find "Feet".
/// </summary>
public class Measure
{
    /// <summary>
    /// Length units per meter, the base unit. Feet 3.280839895 and Inches 39.37007874 keep the
    /// exact 0.3048 m foot to ten significant digits, so Inches is Feet * 12. Light years and
    /// Parsecs are kept to three significant figures, so astronomical results are precise to about
    /// that level.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Distance = new Dictionary<string, MeasureUnit>()
    {
        {
            "Meter",
            new MeasureUnit()
            {
                Name = "Meter",
                Abbreviation = "m",
                Code = "unit_m",
                Multiplier = 1,
            }
        },
        {
            "Feet",
            new MeasureUnit()
            {
                Name = "Feet",
                Abbreviation = "ft",
                Code = "unit_ft",
                Multiplier = 3.280839895,
            }
        },
        {
            "Furlongs",
            new MeasureUnit()
            {
                Name = "Furlongs",
                Abbreviation = "fur",
                Code = "unit_fur",
                Multiplier = 0.00497097,
            }
        },
        {
            "Inches",
            new MeasureUnit()
            {
                Name = "Inches",
                Abbreviation = "in",
                Code = "unit_in",
                Multiplier = 39.37007874,
            }
        },
        {
            "Light years",
            new MeasureUnit()
            {
                Name = "Light years",
                Abbreviation = "ly",
                Code = "unit_ly",
                Multiplier = 1.06E-16,
            }
        },
        {
            "Miles",
            new MeasureUnit()
            {
                Name = "Miles",
                Abbreviation = "mile",
                Code = "unit_mile",
                Multiplier = 0.000621371,
            }
        },
        {
            "Nautical Miles",
            new MeasureUnit()
            {
                Name = "Nautical Miles",
                Abbreviation = "nmile",
                Code = "unit_nmile",
                Multiplier = 0.000539957,
            }
        },
        {
            "Parsecs",
            new MeasureUnit()
            {
                Name = "Parsecs",
                Abbreviation = "psc",
                Code = "unit_psc",
                Multiplier = 3.24E-17,
            }
        },
        {
            "Yards",
            new MeasureUnit()
            {
                Name = "Yards",
                Abbreviation = "yd",
                Code = "unit_yd",
                Multiplier = 1.093613298,
            }
        }
    };

    /// <summary>
    /// Flow units per litre per second, the base unit. The time-based entries follow from the time
    /// factors. Litres/minute is 60 and Litres/hour is 3600 because one litre per second is 60
    /// litres per minute. Litres/day is 86400 = 24 * 3600. Meters3/second is 0.001 because a cubic
    /// meter holds 1000 litres, and Meters3/day is 0.001 * 86400 = 86.4. The same pattern holds for
    /// gallons and ounces. Gallons/minute 15.85032314 is Gallons/second 0.264172052 * 60. The US
    /// gallon and ounce per-second entries match Gallons (US) and Ounces (US) in Volume, so the two
    /// tables agree for a one-second interval.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Flow = new Dictionary<string, MeasureUnit>()
    {
        {
            "Litres/second",
            new MeasureUnit()
            {
                Name = "Litres/second",
                Abbreviation = "l/s",
                Code = "unit_l_s",
                Multiplier = 1,
            }
        },
        {
            "Feet3/hour",
            new MeasureUnit()
            {
                Name = "Feet3/hour",
                Abbreviation = "cu ft/hr",
                Code = "unit_ft3_hr",
                Multiplier = 127.1328002,
            }
        },
        {
            "Feet3/minute",
            new MeasureUnit()
            {
                Name = "Feet3/minute",
                Abbreviation = "cu ft/min",
                Code = "unit_ft3_min",
                Multiplier = 2.118880003,
            }
        },
        {
            "Feet3/second",
            new MeasureUnit()
            {
                Name = "Feet3/second",
                Abbreviation = "Cu ft/sec",
                Code = "unit_ft3_sec",
                Multiplier = 0.035314667,
            }
        },
        {
            "Gallons (UK)/day",
            new MeasureUnit()
            {
                Name = "Gallons (UK)/day",
                Abbreviation = "gal/da (UK)",
                Code = "unit_gal_da_uk",
                Multiplier = 19005.33469,
            }
        },
        {
            "Gallons (UK)/hour",
            new MeasureUnit()
            {
                Name = "Gallons (UK)/hour",
                Abbreviation = "gal/hr (UK)",
                Code = "unit_gal_hr_uk",
                Multiplier = 791.8889455,
            }
        },
        {
            "Gallons (UK)/minute",
            new MeasureUnit()
            {
                Name = "Gallons (UK)/minute",
                Abbreviation = "gal/min (UK)",
                Code = "unit_gal_min_uk",
                Multiplier = 13.19814909,
            }
        },
        {
            "Gallons (UK)/second",
            new MeasureUnit()
            {
                Name = "Gallons (UK)/second",
                Abbreviation = "gal/sec (UK)",
                Code = "unit_gal_sec_uk",
                Multiplier = 0.219969152,
            }
        },
        {
            "Gallons/day",
            new MeasureUnit()
            {
                Name = "Gallons/day",
                Abbreviation = "gal/da",
                Code = "unit_gal_da",
                Multiplier = 22824.46532,
            }
        },
        {
            "Gallons/hour",
            new MeasureUnit()
            {
                Name = "Gallons/hour",
                Abbreviation = "gal/hr",
                Code = "unit_gal_hr",
                Multiplier = 951.0193885,
            }
        },
        {
            "Gallons/minute",
            new MeasureUnit()
            {
                Name = "Gallons/minute",
                Abbreviation = "gal/min",
                Code = "unit_gal_min",
                Multiplier = 15.85032314,
            }
        },
        {
            "Gallons/second",
            new MeasureUnit()
            {
                Name = "Gallons/second",
                Abbreviation = "gal/sec",
                Code = "unit_gal_sec",
                Multiplier = 0.264172052,
            }
        },
        {
            "Litres/day",
            new MeasureUnit()
            {
                Name = "Litres/day",
                Abbreviation = "l/da",
                Code = "unit_l_da",
                Multiplier = 86400,
            }
        },
        {
            "Litres/hour",
            new MeasureUnit()
            {
                Name = "Litres/hour",
                Abbreviation = "l/hr",
                Code = "unit_l_hr",
                Multiplier = 3600,
            }
        },
        {
            "Litres/minute",
            new MeasureUnit()
            {
                Name = "Litres/minute",
                Abbreviation = "l/min",
                Code = "unit_l_min",
                Multiplier = 60,
            }
        },
        {
            "Meters3/day",
            new MeasureUnit()
            {
                Name = "Meters3/day",
                Abbreviation = "cu m/da",
                Code = "unit_m3_da",
                Multiplier = 86.4,
            }
        },
        {
            "Meters3/hour",
            new MeasureUnit()
            {
                Name = "Meters3/hour",
                Abbreviation = "cu m/hr",
                Code = "unit_m3_hr",
                Multiplier = 3.6,
            }
        },
        {
            "Meters3/minute",
            new MeasureUnit()
            {
                Name = "Meters3/minute",
                Abbreviation = "cu m/min",
                Code = "unit_m3_min",
                Multiplier = 0.06,
            }
        },
        {
            "Meters3/second",
            new MeasureUnit()
            {
                Name = "Meters3/second",
                Abbreviation = "cu m/sec",
                Code = "unit_m3_sec",
                Multiplier = 0.001,
            }
        },
        {
            "Ounces (UK)/hour",
            new MeasureUnit()
            {
                Name = "Ounces (UK)/hour",
                Abbreviation = "oz/hr (UK)",
                Code = "unit_oz_hr_uk",
                Multiplier = 126702.2313,
            }
        },
        {
            "Ounces (UK)/minute",
            new MeasureUnit()
            {
                Name = "Ounces (UK)/minute",
                Abbreviation = "oz/min (UK)",
                Code = "unit_oz_min_uk",
                Multiplier = 2111.703855,
            }
        },
        {
            "Ounces (UK)/second",
            new MeasureUnit()
            {
                Name = "Ounces (UK)/second",
                Abbreviation = "oz/sec (UK)",
                Code = "unit_oz_sec_uk",
                Multiplier = 35.19506424,
            }
        },
        {
            "Ounces/hour",
            new MeasureUnit()
            {
                Name = "Ounces/hour",
                Abbreviation = "oz/hr",
                Code = "unit_oz_hr",
                Multiplier = 121730.4817,
            }
        },
        {
            "Ounces/minute",
            new MeasureUnit()
            {
                Name = "Ounces/minute",
                Abbreviation = "oz/min",
                Code = "unit_oz_min",
                Multiplier = 2028.841362,
            }
        },
        {
            "Ounces/second",
            new MeasureUnit()
            {
                Name = "Ounces/second",
                Abbreviation = "oz/sec",
                Code = "unit_oz_sec",
                Multiplier = 33.8140227,
            }
        },
        {
            "Yards3/hour",
            new MeasureUnit()
            {
                Name = "Yards3/hour",
                Abbreviation = "cu yd/hr",
                Code = "unit_yd3_hr",
                Multiplier = 4.70862223,
            }
        },
        {
            "Yards3/minute",
            new MeasureUnit()
            {
                Name = "Yards3/minute",
                Abbreviation = "cu yd/min",
                Code = "unit_yd3_min",
                Multiplier = 0.078477037,
            }
        },
        {
            "Yards3/second",
            new MeasureUnit()
            {
                Name = "Yards3/second",
                Abbreviation = "cu yd/sec",
                Code = "unit_yd3_sec",
                Multiplier = 0.001307951,
            }
        }
    };

    /// <summary>
    /// Density units per gram per cubic meter, the base unit. With such a small base, the other
    /// multipliers are tiny, such as Pounds/Inch3 at 3.61E-08. They hold only about three
    /// significant figures.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Density = new Dictionary<string, MeasureUnit>()
    {
        {
            "Grams/Meter3",
            new MeasureUnit()
            {
                Name = "Grams/Meter3",
                Abbreviation = "g/cu m",
                Code = "unit_g_m3",
                Multiplier = 1,
            }
        },
        {
            "Ounces/Gallon",
            new MeasureUnit()
            {
                Name = "Ounces/Gallon",
                Abbreviation = "Oz/gal",
                Code = "unit_Oz_gal",
                Multiplier = 0.000133526,
            }
        },
        {
            "Pounds/Foot3",
            new MeasureUnit()
            {
                Name = "Pounds/Foot3",
                Abbreviation = "lb/cu ft",
                Code = "unit_lb_ft3",
                Multiplier = 6.24E-05,
            }
        },
        {
            "Pounds/Inch3",
            new MeasureUnit()
            {
                Name = "Pounds/Inch3",
                Abbreviation = "lb/cu in",
                Code = "unit_lb_in3",
                Multiplier = 3.61E-08,
            }
        },
        {
            "Tons/Yard3",
            new MeasureUnit()
            {
                Name = "Tons/Yard3",
                Abbreviation = "T/cu yd",
                Code = "unit_T_yd3",
                Multiplier = 1.44E-06,
            }
        }
    };

    /// <summary>
    /// Area units per square meter, the base unit. Squared length units are the square of the
    /// Distance factor. For example, Feet2 ≈ 3.280839895² = 10.7639 and Inches2 ≈ 39.37007874² =
    /// 1550.0031. Hectares is 0.0001 because a hectare is 10000 m².
    /// </summary>
    public static Dictionary<string, MeasureUnit> Area = new Dictionary<string, MeasureUnit>()
    {
        {
            "Meters2",
            new MeasureUnit()
            {
                Name = "Meters2",
                Abbreviation = "sq m",
                Code = "unit_m2",
                Multiplier = 1,
            }
        },
        {
            "Acres",
            new MeasureUnit()
            {
                Name = "Acres",
                Abbreviation = "a",
                Code = "unit_a",
                Multiplier = 0.000247104,
            }
        },
        {
            "Feet2",
            new MeasureUnit()
            {
                Name = "Feet2",
                Abbreviation = "sq ft",
                Code = "unit_ft2",
                Multiplier = 10.76391042,
            }
        },
        {
            "Hectares",
            new MeasureUnit()
            {
                Name = "Hectares",
                Abbreviation = "ha",
                Code = "unit_ha",
                Multiplier = 0.0001,
            }
        },
        {
            "Inches2",
            new MeasureUnit()
            {
                Name = "Inches2",
                Abbreviation = "sq in",
                Code = "unit_in2",
                Multiplier = 1550.0031,
            }
        },
        {
            "Miles2",
            new MeasureUnit()
            {
                Name = "Miles2",
                Abbreviation = "sq mi",
                Code = "unit_mi2",
                Multiplier = 3.86E-07,
            }
        },
        {
            "Yards2",
            new MeasureUnit()
            {
                Name = "Yards2",
                Abbreviation = "sq yd",
                Code = "unit_yd2",
                Multiplier = 1.195990046,
            }
        }
    };

    /// <summary>
    /// Angle units per radian, the base unit. Circles, Revolutions and Turns all carry 0.159154943,
    /// which is 1 / (2π), so converting between any two of them gives the same number back. Degrees
    /// is 180 / π = 57.29577951, Minutes is that times 60, and Seconds is that times 3600.
    /// Quadrants is 4 times the turn value and Octants is 8 times, for example 8 * 0.159154943 =
    /// 1.273239545. The angle Minutes and Seconds keys share their names with Time units. They are
    /// told apart only by the table they live in and by the Codes "unit_min_angle" and
    /// "unit_sec_angle".
    /// </summary>
    public static Dictionary<string, MeasureUnit> Angle = new Dictionary<string, MeasureUnit>()
    {
        {
            "Radians",
            new MeasureUnit()
            {
                Name = "Radians",
                Abbreviation = "rad",
                Code = "unit_rad",
                Multiplier = 1,
            }
        },
        {
            "Circles",
            new MeasureUnit()
            {
                Name = "Circles",
                Abbreviation = "cir",
                Code = "unit_cir",
                Multiplier = 0.159154943,
            }
        },
        {
            "Degrees",
            new MeasureUnit()
            {
                Name = "Degrees",
                Abbreviation = "deg",
                Code = "unit_deg",
                Multiplier = 57.29577951,
            }
        },
        {
            "Grades",
            new MeasureUnit()
            {
                Name = "Grades",
                Abbreviation = "grd",
                Code = "unit_grd",
                Multiplier = 63.66197724,
            }
        },
        {
            "Minutes",
            new MeasureUnit()
            {
                Name = "Minutes",
                Abbreviation = "min (angle)",
                Code = "unit_min_angle",
                Multiplier = 3437.746771,
            }
        },
        {
            "Octants",
            new MeasureUnit()
            {
                Name = "Octants",
                Abbreviation = "octant",
                Code = "unit_octant",
                Multiplier = 1.273239545,
            }
        },
        {
            "Revolutions",
            new MeasureUnit()
            {
                Name = "Revolutions",
                Abbreviation = "rev",
                Code = "unit_rev",
                Multiplier = 0.159154943,
            }
        },
        {
            "Seconds",
            new MeasureUnit()
            {
                Name = "Seconds",
                Abbreviation = "sec",
                Code = "unit_sec_angle",
                Multiplier = 206264.8062,
            }
        },
        {
            "Turns",
            new MeasureUnit()
            {
                Name = "Turns",
                Abbreviation = "trn",
                Code = "unit_trn",
                Multiplier = 0.159154943,
            }
        },
        {
            "Quadrants",
            new MeasureUnit()
            {
                Name = "Quadrants",
                Abbreviation = "quad",
                Code = "unit_quad",
                Multiplier = 0.636619772,
            }
        }
    };

    /// <summary>
    /// Acceleration units per meter per second squared, the base unit. Feet/sec2 and Inches/sec2
    /// reuse the Feet and Inches factors from Distance, because the seconds-squared part is the
    /// same on both sides.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Acceleration = new Dictionary<string, MeasureUnit>()
    {
        {
            "Meters/sec2",
            new MeasureUnit()
            {
                Name = "Meters/sec2",
                Abbreviation = "m/sq sec",
                Code = "unit_m_sec2",
                Multiplier = 1,
            }
        },
        {
            "Feet/sec2",
            new MeasureUnit()
            {
                Name = "Feet/sec2",
                Abbreviation = "ft/sq sec",
                Code = "unit_ft_sec2",
                Multiplier = 3.280839895,
            }
        },
        {
            "Free fall (g)",
            new MeasureUnit()
            {
                Name = "Free fall (g)",
                Abbreviation = "g (grav)",
                Code = "unit_grav",
                Multiplier = 0.101971621,
            }
        },
        {
            "Inches/sec2",
            new MeasureUnit()
            {
                Name = "Inches/sec2",
                Abbreviation = "in/sq sec",
                Code = "unit_in_sec2",
                Multiplier = 39.37007874,
            }
        }
    };

    /// <summary>
    /// Speed units per meter per second, the base unit. The per-minute and per-hour entries
    /// multiply the per-second factor by 60 and 3600. For example, Feet/minute is 3.280839895 * 60
    /// = 196.8503937, and Miles/hour is 0.000621371 * 3600 ≈ 2.2369. Feet/second and Miles/second
    /// reuse the Distance multipliers, so both tables must change together to stay consistent.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Speed = new Dictionary<string, MeasureUnit>()
    {
        {
            "Meters/second",
            new MeasureUnit()
            {
                Name = "Meters/second",
                Abbreviation = "m/sec",
                Code = "unit_m_sec",
                Multiplier = 1,
            }
        },
        {
            "Meters/minute",
            new MeasureUnit()
            {
                Name = "Meters/minute",
                Abbreviation = "m/min",
                Code = "unit_m_min",
                Multiplier = 60,
            }
        },
        {
            "Meters/hour",
            new MeasureUnit()
            {
                Name = "Meters/hour",
                Abbreviation = "m/hr",
                Code = "unit_m_hr",
                Multiplier = 3600,
            }
        },
        {
            "Feet/second",
            new MeasureUnit()
            {
                Name = "Feet/second",
                Abbreviation = "ft/sec",
                Code = "unit_ft_sec",
                Multiplier = 3.280839895,
            }
        },
        {
            "Feet/minute",
            new MeasureUnit()
            {
                Name = "Feet/minute",
                Abbreviation = "ft/min",
                Code = "unit_ft_min",
                Multiplier = 196.8503937,
            }
        },
        {
            "Feet/hour",
            new MeasureUnit()
            {
                Name = "Feet/hour",
                Abbreviation = "ft/hr",
                Code = "unit_ft_hr",
                Multiplier = 11811.02362,
            }
        },
        {
            "Knots",
            new MeasureUnit()
            {
                Name = "Knots",
                Abbreviation = "kt",
                Code = "unit_kt",
                Multiplier = 1.943844492,
            }
        },
        {
            "Mach",
            new MeasureUnit()
            {
                Name = "Mach",
                Abbreviation = "Ma",
                Code = "unit_Ma",
                Multiplier = 0.003016955,
            }
        },
        {
            "Miles/second",
            new MeasureUnit()
            {
                Name = "Miles/second",
                Abbreviation = "mi/sec",
                Code = "unit_mi_sec",
                Multiplier = 0.000621371,
            }
        },
        {
            "Miles/minute",
            new MeasureUnit()
            {
                Name = "Miles/minute",
                Abbreviation = "mi/min",
                Code = "unit_mi_min",
                Multiplier = 0.037282272,
            }
        },
        {
            "Miles/hour",
            new MeasureUnit()
            {
                Name = "Miles/hour",
                Abbreviation = "mph",
                Code = "unit_mph",
                Multiplier = 2.236936292,
            }
        }
    };

    /// <summary>
    /// Pressure units per pascal, the base unit. Bars is 0.00001 because 1 bar is 100000 Pa, and
    /// Dynes/Centimeter2 is 10 because 1 Pa is 10 dyn/cm². The key "Torrs" differs from the display
    /// Name "Torr", so a lookup that uses Name as the key will not find this entry. Keys and Names
    /// must be treated as separate strings for this unit. Kilograms/Meter2 has the same multiplier
    /// as Gram Force in Force divided by 1000, 0.101971621, because both scale by standard gravity.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Pressure = new Dictionary<string, MeasureUnit>()
    {
        {
            "Pascals",
            new MeasureUnit()
            {
                Name = "Pascals",
                Abbreviation = "Pa",
                Code = "unit_Pa",
                Multiplier = 1,
            }
        },
        {
            "Atmospheres",
            new MeasureUnit()
            {
                Name = "Atmospheres",
                Abbreviation = "atm",
                Code = "unit_atm",
                Multiplier = 9.87E-06,
            }
        },
        {
            "Bars",
            new MeasureUnit()
            {
                Name = "Bars",
                Abbreviation = "bar",
                Code = "unit_bar",
                Multiplier = 0.00001,
            }
        },
        {
            "Cm of Mercury",
            new MeasureUnit()
            {
                Name = "Cm of Mercury",
                Abbreviation = "cmHg",
                Code = "unit_cmHg",
                Multiplier = 0.000750062,
            }
        },
        {
            "Dynes/Centimeter2",
            new MeasureUnit()
            {
                Name = "Dynes/Centimeter2",
                Abbreviation = "dyn/sq cm",
                Code = "unit_dyn_cm2",
                Multiplier = 10,
            }
        },
        {
            "Inches of Mercury",
            new MeasureUnit()
            {
                Name = "Inches of Mercury",
                Abbreviation = "in Hg",
                Code = "unit_inHg",
                Multiplier = 0.0002953,
            }
        },
        {
            "Pounds/Foot2",
            new MeasureUnit()
            {
                Name = "Pounds/Foot2",
                Abbreviation = "lb/sq ft",
                Code = "unit_lb_ft2",
                Multiplier = 0.020885434,
            }
        },
        {
            "Pounds/Inch2",
            new MeasureUnit()
            {
                Name = "Pounds/Inch2",
                Abbreviation = "PSI",
                Code = "unit_PSI",
                Multiplier = 0.000145038,
            }
        },
        {
            "Tons/Foot2",
            new MeasureUnit()
            {
                Name = "Tons/Foot2",
                Abbreviation = "T/sq ft",
                Code = "unit_T_ft2",
                Multiplier = 0.0000104,
            }
        },
        {
            "Tons/Inch2",
            new MeasureUnit()
            {
                Name = "Tons/Inch2",
                Abbreviation = "T/sq in",
                Code = "unit_T_in2",
                Multiplier = 0.0000000725,
            }
        },
        {
            "Torrs",
            new MeasureUnit()
            {
                Name = "Torr",
                Abbreviation = "torr",
                Code = "unit_Torr",
                Multiplier = 0.007500617,
            }
        },
        {
            "Kilograms/Meter2",
            new MeasureUnit()
            {
                Name = "Kilograms/Meter2",
                Abbreviation = "kg/sq m",
                Code = "unit_kg_m2",
                Multiplier = 0.101971621,
            }
        }
    };

    /// <summary>
    /// Power units per watt, the base unit. The BTU entries step down by 60 from hour to minute to
    /// second. For example, 3.415179027 / 60 ≈ 0.05691965. Pound feet/minute is likewise Pound
    /// feet/second * 60.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Power = new Dictionary<string, MeasureUnit>()
    {
        {
            "Watts",
            new MeasureUnit()
            {
                Name = "Watts",
                Abbreviation = "W",
                Code = "unit_W",
                Multiplier = 1,
            }
        },
        {
            "British Thermal Unit/hour",
            new MeasureUnit()
            {
                Name = "British Thermal Unit/hour",
                Abbreviation = "BTU/hr",
                Code = "unit_BTU_hr",
                Multiplier = 3.415179027,
            }
        },
        {
            "British Thermal Unit/minute",
            new MeasureUnit()
            {
                Name = "British Thermal Unit/minute",
                Abbreviation = "BTU/min",
                Code = "unit_BTU_min",
                Multiplier = 0.05691965,
            }
        },
        {
            "British Thermal Unit/second",
            new MeasureUnit()
            {
                Name = "British Thermal Unit/second",
                Abbreviation = "BTU/sec",
                Code = "unit_BTU_sec",
                Multiplier = 0.000948661,
            }
        },
        {
            "Calories/second",
            new MeasureUnit()
            {
                Name = "Calories/second",
                Abbreviation = "cal/sec",
                Code = "unit_cal_sec",
                Multiplier = 0.239058511,
            }
        },
        {
            "Horsepower",
            new MeasureUnit()
            {
                Name = "Horsepower",
                Abbreviation = "hp",
                Code = "unit_hp",
                Multiplier = 0.001341022,
            }
        },
        {
            "Pound feet/minute",
            new MeasureUnit()
            {
                Name = "Pound feet/minute",
                Abbreviation = "lb.ft/min",
                Code = "unit_lb_ft_min",
                Multiplier = 44.25372896,
            }
        },
        {
            "Pound feet/second",
            new MeasureUnit()
            {
                Name = "Pound feet/second",
                Abbreviation = "lb ft/sec",
                Code = "unit_lb_ft_sec",
                Multiplier = 0.737562149,
            }
        }
    };

    /// <summary>
    /// Mass units per gram, the base unit. Carats is 5 because a metric carat is 0.2 g. Tons
    /// (metric) is 0.000001 because a metric ton is 1,000,000 g. Pounds (Troy) is Ounces (Troy) /
    /// 12, so 0.032150748 / 12 = 0.002679229. Pennyweights is Ounces (Troy) * 20.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Mass = new Dictionary<string, MeasureUnit>()
    {
        {
            "Grams",
            new MeasureUnit()
            {
                Name = "Grams",
                Abbreviation = "g",
                Code = "unit_g",
                Multiplier = 1,
            }
        },
        {
            "Carats",
            new MeasureUnit()
            {
                Name = "Carats",
                Abbreviation = "ct",
                Code = "unit_ct",
                Multiplier = 5,
            }
        },
        {
            "Grains",
            new MeasureUnit()
            {
                Name = "Grains",
                Abbreviation = "gr",
                Code = "unit_gr",
                Multiplier = 15.43235835,
            }
        },
        {
            "Ounces",
            new MeasureUnit()
            {
                Name = "Ounces",
                Abbreviation = "oz",
                Code = "unit_oz",
                Multiplier = 0.035273962,
            }
        },
        {
            "Ounces (Troy)",
            new MeasureUnit()
            {
                Name = "Ounces (Troy)",
                Abbreviation = "oz t",
                Code = "unit_oz_t",
                Multiplier = 0.032150748,
            }
        },
        {
            "Pennyweights",
            new MeasureUnit()
            {
                Name = "Pennyweights",
                Abbreviation = "dwt",
                Code = "unit_dwt",
                Multiplier = 0.643014931,
            }
        },
        {
            "Pounds",
            new MeasureUnit()
            {
                Name = "Pounds",
                Abbreviation = "lb",
                Code = "unit_lb",
                Multiplier = 0.002204623,
            }
        },
        {
            "Pounds (Troy)",
            new MeasureUnit()
            {
                Name = "Pounds (Troy)",
                Abbreviation = "lb t",
                Code = "unit_lb_t",
                Multiplier = 0.002679229,
            }
        },
        {
            "Stones",
            new MeasureUnit()
            {
                Name = "Stones",
                Abbreviation = "St",
                Code = "unit_St",
                Multiplier = 0.000157473,
            }
        },
        {
            "Tons (metric)",
            new MeasureUnit()
            {
                Name = "Tons (metric)",
                Abbreviation = "T (metric)",
                Code = "unit_T_met",
                Multiplier = 0.000001,
            }
        },
        {
            "Tons (imperial)",
            new MeasureUnit()
            {
                Name = "Tons (imperial)",
                Abbreviation = "T (imperial)",
                Code = "unit_T_imp",
                Multiplier = 0.0000011,
            }
        }
    };

    /// <summary>
    /// Illuminance units per lux, the base unit. Meter candles has Multiplier 1, the same as Lux,
    /// so a conversion between the two returns the input unchanged. Footcandles 0.09290304 is the
    /// number of square meters in one square foot. Flames is a quarter of that, 0.02322576.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Light = new Dictionary<string, MeasureUnit>()
    {
        {
            "Lux",
            new MeasureUnit()
            {
                Name = "Lux",
                Abbreviation = "lx",
                Code = "unit_lx",
                Multiplier = 1,
            }
        },
        {
            "Flames",
            new MeasureUnit()
            {
                Name = "Flames",
                Abbreviation = "fl",
                Code = "unit_fl",
                Multiplier = 0.02322576,
            }
        },
        {
            "Footcandles",
            new MeasureUnit()
            {
                Name = "Footcandles",
                Abbreviation = "fc",
                Code = "unit_fc",
                Multiplier = 0.09290304,
            }
        },
        {
            "Meter candles",
            new MeasureUnit()
            {
                Name = "Meter candles",
                Abbreviation = "mc",
                Code = "unit_mc",
                Multiplier = 1,
            }
        }
    };

    /// <summary>
    /// Force units per newton, the base unit. Joules/Meter also has Multiplier 1, because a joule
    /// per meter is a newton. Joules/Centimeter is 0.01, because a newton is 0.01 J/cm. Gram Force
    /// 101.9716213 is 1000 times Free fall (g) in Acceleration, because both divide by standard
    /// gravity.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Force = new Dictionary<string, MeasureUnit>()
    {
        {
            "Newtons",
            new MeasureUnit()
            {
                Name = "Newtons",
                Abbreviation = "N",
                Code = "unit_N",
                Multiplier = 1,
            }
        },
        {
            "Gram Force",
            new MeasureUnit()
            {
                Name = "Gram Force",
                Abbreviation = "gf",
                Code = "unit_gf",
                Multiplier = 101.9716213,
            }
        },
        {
            "Joules/Centimeter",
            new MeasureUnit()
            {
                Name = "Joules/Centimeter",
                Abbreviation = "J/cm",
                Code = "unit_J_cm",
                Multiplier = 0.01,
            }
        },
        {
            "Joules/Meter",
            new MeasureUnit()
            {
                Name = "Joules/Meter",
                Abbreviation = "J/m",
                Code = "unit_J_m",
                Multiplier = 1,
            }
        },
        {
            "Ounce Force",
            new MeasureUnit()
            {
                Name = "Ounce Force",
                Abbreviation = "ozf",
                Code = "unit_ozf",
                Multiplier = 3.59694309,
            }
        },
        {
            "Pound Force",
            new MeasureUnit()
            {
                Name = "Pound Force",
                Abbreviation = "lbf",
                Code = "unit_lbf",
                Multiplier = 0.224808943,
            }
        }
    };

    /// <summary>
    /// Temperature multipliers give only the size of one degree relative to a Celsius degree, with
    /// no offset. A change of 10 C is a change of 10 * 1.8 = 18 F, and a change of 10 K is also 10
    /// because Kelvin has Multiplier 1. Scaling by these values alone maps 0 C to 0 F and 0 K, so
    /// absolute readings need more than a multiplication.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Temperature = new Dictionary<string, MeasureUnit>()
    {
        {
            "Celsius",
            new MeasureUnit()
            {
                Name = "Celsius",
                Abbreviation = "C",
                Code = "unit_C",
                Multiplier = 1,
            }
        },
        {
            "Fahrenheit",
            new MeasureUnit()
            {
                Name = "Fahrenheit",
                Abbreviation = "F",
                Code = "unit_F",
                Multiplier = 1.8,
            }
        },
        {
            "Kelvin",
            new MeasureUnit()
            {
                Name = "Kelvin",
                Abbreviation = "K",
                Code = "unit_K",
                Multiplier = 1,
            }
        }
    };

    /// <summary>
    /// Time units per second, the base unit. Most values are rounded to three significant figures,
    /// so a round trip through a small multiplier loses precision. For example, 1 day through Days
    /// 0.0000116 gives 86400 * 0.0000116 = 1.00224 rather than 1. Minutes is 1/60 and Hours is
    /// 1/3600, each rounded to nine decimals. Months (30 days) is one month's multiplier under the
    /// 30-day assumption in its name, not a calendar month.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Time = new Dictionary<string, MeasureUnit>()
    {
        {
            "Seconds",
            new MeasureUnit()
            {
                Name = "Seconds",
                Abbreviation = "sec",
                Code = "unit_sec",
                Multiplier = 1,
            }
        },
        {
            "Centuries",
            new MeasureUnit()
            {
                Name = "Centuries",
                Abbreviation = "century",
                Code = "unit_century",
                Multiplier = 3.17E-10,
            }
        },
        {
            "Days",
            new MeasureUnit()
            {
                Name = "Days",
                Abbreviation = "da",
                Code = "unit_da",
                Multiplier = 0.0000116,
            }
        },
        {
            "Decades",
            new MeasureUnit()
            {
                Name = "Decades",
                Abbreviation = "decade",
                Code = "unit_decade",
                Multiplier = 3.17E-09,
            }
        },
        {
            "Fortnights",
            new MeasureUnit()
            {
                Name = "Fortnights",
                Abbreviation = "fortnight",
                Code = "unit_fortnight",
                Multiplier = 8.27E-07,
            }
        },
        {
            "Hours",
            new MeasureUnit()
            {
                Name = "Hours",
                Abbreviation = "hr",
                Code = "unit_hr",
                Multiplier = 0.000277778,
            }
        },
        {
            "Leap years",
            new MeasureUnit()
            {
                Name = "Leap years",
                Abbreviation = "leap yr",
                Code = "unit_leap_yr",
                Multiplier = 3.16E-08,
            }
        },
        {
            "Millenniums",
            new MeasureUnit()
            {
                Name = "Millenniums",
                Abbreviation = "millennium",
                Code = "unit_millennium",
                Multiplier = 3.17E-11,
            }
        },
        {
            "Minutes",
            new MeasureUnit()
            {
                Name = "Minutes",
                Abbreviation = "min",
                Code = "unit_min",
                Multiplier = 0.016666667,
            }
        },
        {
            "Months (30 days)",
            new MeasureUnit()
            {
                Name = "Months (30 days)",
                Abbreviation = "mon",
                Code = "unit_mon",
                Multiplier = 0.000000386,
            }
        },
        {
            "Weeks",
            new MeasureUnit()
            {
                Name = "Weeks",
                Abbreviation = "wk",
                Code = "unit_wk",
                Multiplier = 0.00000165,
            }
        },
        {
            "Years",
            new MeasureUnit()
            {
                Name = "Years",
                Abbreviation = "yr",
                Code = "unit_yr",
                Multiplier = 3.17E-08,
            }
        }
    };

    /// <summary>
    /// Liquid volume units per litre, the base unit. Meters3 is 0.001 because a cubic meter holds
    /// 1000 litres. The US kitchen units chain by exact ratios. Quarts 1.056688209 is half of Pints
    /// 2.113376419. Cups is 2 * Pints, Tablespoons is 16 * Cups, and Teaspoons is 3 * Tablespoons,
    /// which gives 3 * 67.6280454 = 202.8841362. Gallons (US) 0.264172052 is Quarts / 4.
    /// </summary>
    public static Dictionary<string, MeasureUnit> Volume = new Dictionary<string, MeasureUnit>()
    {
        {
            "Litres",
            new MeasureUnit()
            {
                Name = "Litres",
                Abbreviation = "l",
                Code = "unit_l",
                Multiplier = 1,
            }
        },
        {
            "Inches3",
            new MeasureUnit()
            {
                Name = "Inches3",
                Abbreviation = "cu in",
                Code = "unit_in3",
                Multiplier = 61.02374409,
            }
        },
        {
            "Feet3",
            new MeasureUnit()
            {
                Name = "Feet3",
                Abbreviation = "cu ft",
                Code = "unit_ft3",
                Multiplier = 0.035314667,
            }
        },
        {
            "Yards3",
            new MeasureUnit()
            {
                Name = "Yards3",
                Abbreviation = "cu yd",
                Code = "unit_yd3",
                Multiplier = 0.001307951,
            }
        },
        {
            "Cups",
            new MeasureUnit()
            {
                Name = "Cups",
                Abbreviation = "c",
                Code = "unit_c",
                Multiplier = 4.226752838,
            }
        },
        {
            "Gallons (US)",
            new MeasureUnit()
            {
                Name = "Gallons (US)",
                Abbreviation = "gal (US)",
                Code = "unit_gal_us",
                Multiplier = 0.264172052,
            }
        },
        {
            "Gallons (UK)",
            new MeasureUnit()
            {
                Name = "Gallons (UK)",
                Abbreviation = "gal (UK)",
                Code = "unit_gal_uk",
                Multiplier = 0.219969152,
            }
        },
        {
            "Meters3",
            new MeasureUnit()
            {
                Name = "Meters3",
                Abbreviation = "cu m",
                Code = "unit_m3",
                Multiplier = 0.001,
            }
        },
        {
            "Ounces (US)",
            new MeasureUnit()
            {
                Name = "Ounces (US)",
                Abbreviation = "fl oz (US)",
                Code = "unit_fl_oz_us",
                Multiplier = 33.8140227,
            }
        },
        {
            "Ounces (UK)",
            new MeasureUnit()
            {
                Name = "Ounces (UK)",
                Abbreviation = "fl oz (UK)",
                Code = "unit_fl_oz_uk",
                Multiplier = 35.19506424,
            }
        },
        {
            "Pints",
            new MeasureUnit()
            {
                Name = "Pints",
                Abbreviation = "pt",
                Code = "unit_pt",
                Multiplier = 2.113376419,
            }
        },
        {
            "Quarts",
            new MeasureUnit()
            {
                Name = "Quarts",
                Abbreviation = "qt",
                Code = "unit_qt",
                Multiplier = 1.056688209,
            }
        },
        {
            "Tablespoons",
            new MeasureUnit()
            {
                Name = "Tablespoons",
                Abbreviation = "tbsp",
                Code = "unit_tbsp",
                Multiplier = 67.6280454,
            }
        },
        {
            "Teaspoons",
            new MeasureUnit()
            {
                Name = "Teaspoons",
                Abbreviation = "tsp",
                Code = "unit_tsp",
                Multiplier = 202.8841362,
            }
        }
    };

    /// <summary>
    /// Dry volume units per dry litre, a base unit kept apart from the liquid Litres in Volume.
    /// Values are not shared between the two tables. Quarts (Dry) 0.90808294 is half of Pints (Dry)
    /// 1.81616588. Bushels (Dry) 0.028377592 is Pecks 0.113510368 / 4.
    /// </summary>
    public static Dictionary<string, MeasureUnit> VolumeDry = new Dictionary<string, MeasureUnit>()
    {
        {
            "Litres (Dry)",
            new MeasureUnit()
            {
                Name = "Litres (Dry)",
                Abbreviation = "l (Dry)",
                Code = "unit_l_dry",
                Multiplier = 1,
            }
        },
        {
            "Barrels",
            new MeasureUnit()
            {
                Name = "Barrels",
                Abbreviation = "bbl",
                Code = "unit_bbl",
                Multiplier = 0.008648489,
            }
        },
        {
            "Bushels (Dry)",
            new MeasureUnit()
            {
                Name = "Bushels (Dry)",
                Abbreviation = "bu",
                Code = "unit_bu",
                Multiplier = 0.028377592,
            }
        },
        {
            "Pecks",
            new MeasureUnit()
            {
                Name = "Pecks",
                Abbreviation = "pk",
                Code = "unit_pk",
                Multiplier = 0.113510368,
            }
        },
        {
            "Pints (Dry)",
            new MeasureUnit()
            {
                Name = "Pints (Dry)",
                Abbreviation = "pt (Dry)",
                Code = "unit_pt_dry",
                Multiplier = 1.81616588,
            }
        },
        {
            "Quarts (Dry)",
            new MeasureUnit()
            {
                Name = "Quarts (Dry)",
                Abbreviation = "qt (Dry)",
                Code = "unit_qt_dry",
                Multiplier = 0.90808294,
            }
        }
    };
}
