using System;

namespace Alvovio.Help
{
	/// <summary>
	/// Denotes that a debug value has not been changed (i.e. remains in default state).
	/// </summary>
	[Serializable]
	public class NoChangeValue
	{
		/// <summary>
		/// Marker written in place of a value that keeps its default state.
		/// </summary>
		public override string ToString()
		{
			return "<nc>";
		}
	}
}
