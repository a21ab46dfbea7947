using System;
using System.Linq;

namespace FenneRex
{
    /// <summary>
    /// The flows (m³/s) a section needs for each analysed case: FillRate is the air discharged while
    /// filling, the others are intake.
    /// </summary>
    public class AnalysisResult
    {
        public double FillRate;
        public double Burst;
        public double WaterColumnSeparation;
        public double Drainage;
        public double Rupture;

        /// <summary>
        /// The governing intake flow.
        /// </summary>
        public double Max()
        {
            return new[] { Burst, WaterColumnSeparation, Drainage, Rupture }.Max();
        }

        /// <summary>
        /// Names the governing case and its flow in m³/h; the fill rate when no intake is needed.
        /// </summary>
        public override string ToString()
        {
            double max = Max();
            if (max == 0)
                return FillRate == 0 ? "None" : String.Format("FillRate: {0:N3} m³/h", FillRate * 3600);
            string name = Burst == max ? "Burst" : WaterColumnSeparation == max ? "WaterColumnSeparation" : Drainage == max ? "Drainage" : "Rupture";
            return String.Format("{0}: {1:N3} m³/h", name, max * 3600);
        }
    }
}
