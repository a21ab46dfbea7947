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
                value=(string)strs[0];
			}
			return base.ConvertFrom(context, culture, value);
		}

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string converted = (string)base.ConvertTo(context, culture, value, destinationType);
			if (destinationType == typeof(string))
            {
                converted = String.Format("{0:F2}", value);
            }
            switch (context.PropertyDescriptor.Name)
            {    
                case "Elevation":
                    break;
                case "MaxSpacing":
                    Project p1 = (Project)(context.Instance);
                    converted += " " + p1.DistanceUnits.UnitToString() + "";
                    break;
                case "FillRate":
                    Project p2 = (Project)(context.Instance);
                    converted += " " + p2.VelocityUnits.UnitToString();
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
