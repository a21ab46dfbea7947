namespace Measurement
{
    /// <summary>
    /// One unit of a Measure table: its names and how many of it make one base unit.
    /// </summary>
    public class MeasureUnit
    {
        public string Name { get; set; }
        public string Abbreviation { get; set; }
        public string Code { get; set; }
        public double Multiplier { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
