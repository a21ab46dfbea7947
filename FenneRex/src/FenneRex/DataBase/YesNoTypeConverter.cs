using System;
using System.ComponentModel;
using System.Globalization;

namespace FenneRex.DataBase
{
    /// <summary>
    /// Shows a bool as Yes/No in the property grid and reads Yes/No back.
    /// </summary>
    public class YesNoTypeConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is bool)
                return (bool)value ? "Yes" : "No";
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s != null)
            {
                if (String.Equals(s.Trim(), "Yes", StringComparison.OrdinalIgnoreCase))
                    return true;
                if (String.Equals(s.Trim(), "No", StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return base.ConvertFrom(context, culture, value);
        }
    }
}
