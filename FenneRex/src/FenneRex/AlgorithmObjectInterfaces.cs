using System.ComponentModel;

namespace FenneRex
{
	/// <summary>
	/// Interface supported by accessories that affect flow rate.
	/// </summary>
	public interface FlowAffectingAccessory
	{
		[CustomerBrowsable()]
		[DisplayName("Added flow rate")]
		double FlowRate { get; set; }
		/// <summary>
		/// Returns the flow after this accessory, given incoming flow q and the accessory's own
		/// flow q_self.
		/// </summary>
		double FlowRateChange(double q, double q_self);
	}


	public interface HeadAffectingAccessory
	{
		double Pressure { get; set; }
		double WaterLevel { get; set; }
		/// <summary>
		/// Returns the head after this accessory from incoming head h, elevation-like e, and its
		/// own pressure and head.
		/// </summary>
		double HeadChange(double h, double e, double p_self, double h_self);
	}
}
