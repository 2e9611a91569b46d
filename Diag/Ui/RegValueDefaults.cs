namespace Alvovio.Diag.Ui
{
	/// <summary>
	/// RegValueDefaults class that is used to specify
	/// the default values for storing in reg value controls
	/// </summary>
	public class RegValueDefaults
	{
		/// <summary>
		/// The values written to the registry when an option is turned on or off.
		/// </summary>
		public object DefaultOn { get; set; }
		public object DefaultOff { get; set; }

		public RegValueDefaults( object defaultOn, object defaultOff )
		{
			DefaultOn = defaultOn;
			DefaultOff = defaultOff;
		}
	}
}
