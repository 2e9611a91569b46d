namespace Alvovio.Help
{
	/// <summary>
	/// Background fix run in safe mode, identified by AutofixId.
	/// </summary>
	public interface IAutofixInSafemode : IAutofixHandlerBackground
	{
		string AutofixId { get; set; }
		void SetFixData(object fixData);	// to avoid end user development seeing int?
	}
}
