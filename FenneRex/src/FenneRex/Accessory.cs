using System;
using System.ComponentModel;
using System.Drawing;

namespace FenneRex
{
    /// <summary>
    /// A catalog item that can be placed on a station.
    /// </summary>
    [Serializable]
    public class Accessory
    {
        string name = "";
        string libid = "";
        byte[] drawing;
        Icon icon;

        [CustomerBrowsable()]
        [Category("\tGeneral")]
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The text shown for the accessory in lists.
        /// </summary>
        [Browsable(false)]
        public string DisplayText
        {
            get { return String.IsNullOrEmpty(libid) ? name : String.Format("{0} [{1}]", name, libid); }
        }

        [Category("\tGeneral")]
        public string LIBID
        {
            get { return libid; }
            set { libid = value; }
        }

        /// <summary>
        /// The block drawing of the accessory, as a drawing file's bytes.
        /// </summary>
        [Browsable(false)]
        public byte[] Drawing
        {
            get { return drawing; }
            set { drawing = value; }
        }

        [Browsable(false)]
        public Icon Icon
        {
            get { return icon; }
            set { icon = value; }
        }

        public virtual Accessory Clone()
        {
            return (Accessory)MemberwiseClone();
        }

        public override string ToString()
        {
            return name;
        }
    }

    /// <summary>
    /// An accessory that loses head by its coefficient times the velocity head.
    /// </summary>
    [Serializable]
    public class InlineAccessory : Accessory
    {
        double headLossCoefficient;

        [CustomerBrowsable()]
        [DisplayName("Head loss coefficient")]
        public double HeadLossCoefficient
        {
            get { return headLossCoefficient; }
            set { headLossCoefficient = value; }
        }
    }

    [Serializable]
    public class IsolatingValve : InlineAccessory
    {
    }

    [Serializable]
    public class CheckValve : InlineAccessory
    {
    }

    [Serializable]
    public class DrainageValve : Accessory
    {
        double diameter;

        /// <summary>
        /// In the project's diameter units.
        /// </summary>
        [CustomerBrowsable()]
        public double Diameter
        {
            get { return diameter; }
            set { diameter = value; }
        }
    }

    /// <summary>
    /// Adds its flow rate to the pipe and its pressure to the head.
    /// </summary>
    [Serializable]
    public class Pump : Accessory, FlowAffectingAccessory, HeadAffectingAccessory
    {
        double flowRate;
        double pressure;

        [CustomerBrowsable()]
        [DisplayName("Added flow rate")]
        public double FlowRate
        {
            get { return flowRate; }
            set { flowRate = value; }
        }

        [CustomerBrowsable()]
        public double Pressure
        {
            get { return pressure; }
            set { pressure = value; }
        }

        [Browsable(false)]
        public double WaterLevel { get; set; }

        public double FlowRateChange(double q, double q_self)
        {
            return q + q_self;
        }

        public double HeadChange(double h, double e, double p_self, double h_self)
        {
            return h + p_self;
        }
    }

    /// <summary>
    /// Sets the head from its water level above the station's elevation.
    /// </summary>
    [Serializable]
    public class WaterTower : Accessory, HeadAffectingAccessory
    {
        double waterLevel;

        [Browsable(false)]
        public double Pressure { get; set; }

        /// <summary>
        /// An elevation, in the project's elevation units.
        /// </summary>
        [CustomerBrowsable()]
        [DisplayName("Water level")]
        public double WaterLevel
        {
            get { return waterLevel; }
            set { waterLevel = value; }
        }

        public double HeadChange(double h, double e, double p_self, double h_self)
        {
            return h_self - e;
        }
    }
}
