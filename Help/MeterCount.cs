using Alvovio.Diag.Framework;

namespace Alvovio.Help
{
	/// <summary>
	/// How many of one metered license type (users, devices ...) are in use.
	/// </summary>
	public class MeterCount
	{
		public string MeterType { get; set; }
		public string ActiveCount { get; set; }

		public MeterCount() { }
		public MeterCount(string meterType, string activeCount) { MeterType = meterType; ActiveCount = activeCount; }

		/// <summary>
		/// "MeterType: count", the meter type translated through its _LT id.
		/// </summary>
		public string ToLTID()
		{
			return LtString.Format("{1}: {2}", MeterType + "_LT", ActiveCount);
		}
	}
}
