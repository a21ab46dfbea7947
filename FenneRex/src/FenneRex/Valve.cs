using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace FenneRex
{
    /// <summary>
    /// An air valve of the catalog with the diameters it comes in.
    /// </summary>
    [Serializable]
    public class Valve : Accessory
    {
        List<ValveDiameter> diameters = new List<ValveDiameter>();
        ValveDiameter selectedDiameter;
        bool isFromAnalysis;
        bool isSpecial;
        List<string> debug = new List<string>();

        [Browsable(false)]
        public List<ValveDiameter> Diameters
        {
            get { return diameters; }
        }

        [CustomerBrowsable()]
        [DisplayName("Diameter")]
        [TypeConverter(typeof(SelectedDiameterConverter))]
        public ValveDiameter SelectedDiameter
        {
            get { return selectedDiameter; }
            set { selectedDiameter = value; }
        }

        [CustomerBrowsable()]
        [ReadOnly(true)]
        [DisplayName("From analysis")]
        public bool IsFromAnalysis
        {
            get { return isFromAnalysis; }
            set { isFromAnalysis = value; }
        }

        [Browsable(false)]
        public bool IsSpecial
        {
            get { return isSpecial; }
            set { isSpecial = value; }
        }

        public void AddDebug(string s)
        {
            debug.Add(s);
        }

        [CustomerBrowsable()]
        [ReadOnly(true)]
        [DisplayName("Analysis details")]
        public string Debug
        {
            get { return String.Join("\n", debug.ToArray()); }
        }

        public override Accessory Clone()
        {
            Valve v = (Valve)base.Clone();
            v.debug = new List<string>(debug);
            return v;
        }

        /// <summary>
        /// Lets the property grid pick the selected diameter among the valve's own diameters.
        /// </summary>
        public class SelectedDiameterConverter : TypeConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context) { return true; }
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) { return true; }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                Valve v = context == null ? null : context.Instance as Valve;
                return new StandardValuesCollection(v == null ? new List<ValveDiameter>() : v.Diameters);
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                Valve v = context == null ? null : context.Instance as Valve;
                string s = value as string;
                if (s == null || v == null)
                    return base.ConvertFrom(context, culture, value);
                return v.Diameters.FirstOrDefault(d => d.Name == s);
            }
        }
    }

    /// <summary>
    /// One size of a valve with its performance curves.
    /// </summary>
    [Serializable]
    public class ValveDiameter
    {
        List<string> options = new List<string>();

        public string Name { get; set; }
        /// <summary>Intake air flow (m³/h) against pressure differential (bar).</summary>
        public PerformanceCurve KIF { get; set; }
        /// <summary>Discharge air flow (m³/h) against pressure differential (bar).</summary>
        public PerformanceCurve FKDF { get; set; }
        public double Cost { get; set; }
        /// <summary>In bar.</summary>
        public double PressureRating { get; set; }

        /// <summary>Option codes, such as "NS" for non-slam.</summary>
        public List<string> Options
        {
            get { return options; }
        }

        public bool HasOption(string option)
        {
            return options.Contains(option);
        }

        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// A curve through points, read by straight lines between them and flat past its ends.
    /// </summary>
    [Serializable]
    public class PerformanceCurve
    {
        readonly double[] xs;
        readonly double[] ys;

        /// <summary>
        /// Takes x, y pairs.
        /// </summary>
        public PerformanceCurve(params double[] pairs)
        {
            var points = Enumerable.Range(0, pairs.Length / 2).Select(i => new { X = pairs[2 * i], Y = pairs[2 * i + 1] }).OrderBy(p => p.X).ToArray();
            xs = points.Select(p => p.X).ToArray();
            ys = points.Select(p => p.Y).ToArray();
        }

        public double Evaluate(double x)
        {
            if (xs.Length == 0)
                return 0;
            if (x <= xs[0])
                return ys[0];
            for (int i = 1; i < xs.Length; i++)
            {
                if (x <= xs[i])
                    return ys[i - 1] + (ys[i] - ys[i - 1]) * (x - xs[i - 1]) / (xs[i] - xs[i - 1]);
            }
            return ys[ys.Length - 1];
        }
    }
}
