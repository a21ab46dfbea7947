/*
 * Shows doubles in a property grid as a two-decimal number followed by a unit chosen by property
 * name, and parses such text back by dropping everything after the first space. The distance and
 * velocity units come from the Project being edited.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using FenneRex;

namespace FenneRex
{
    /// <summary>
    /// This custom type converter allows my doubles in properties grid to be displayed in form Value [Units]
    /// </summary>
    public class NumberWithUnitsConverter : DoubleConverter
    {
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
                string s=(string)value;
                string[] strs=s.Split(' ');
                // Keeps only the text before the first space, so "12.50 m" parses as 12.50; text
                // with no space passes through whole.
                value=strs[0];
			}
			return base.ConvertFrom(context, culture, value);
		}

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string converted = (string)base.ConvertTo(context, culture, value, destinationType);
			if (destinationType == typeof(string))
            {
                // For string output the base text is replaced by a fixed two-decimal form, so
                // 3.14159 becomes "3.14".
                converted = String.Format("{0:F2}", value);
            }
            switch (context.PropertyDescriptor.Name)
            {    
                // Elevation, and any property not listed here, keeps the bare number.
                case "Elevation":
                    break;
                case "MaxSpacing":
                    // Casts context.Instance to Project.
                    converted += " " + ((Project)context.Instance).DistanceUnits.UnitToString();
                    break;
                case "FillRate":
                    converted += " " + ((Project)context.Instance).VelocityUnits.UnitToString();
                    break;
                case "BurstRatio":
                case "RuptureRatio":
                    converted += " %";
                    break;
            }

            return converted;
        }

    }
}
