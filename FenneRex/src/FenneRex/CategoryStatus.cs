namespace FenneRex
{
	/// <summary>
	/// Used to indicate if an object's view state (its categorys)
	/// </summary>
	public enum CategoryStatus
	{
		/// <summary>
		/// Open is the default value (zero) for any unset CategoryStatus field.
		/// </summary>
		Open,
		Closed,
		Hidden
	};

}
