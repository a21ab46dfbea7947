namespace FenneRex
{
	/// <summary>
	/// Define constants used by the Analysis methods
	/// </summary>
	public struct AnalysisConstants
	{
		/// <summary>
		/// CQD is a compile-time const, so callers embed its value and must be rebuilt if it
		/// changes.
		/// </summary>
		public const double CQD = 2.086971255;
	}
}
