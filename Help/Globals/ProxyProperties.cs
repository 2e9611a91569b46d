namespace Alvovio.Help.Globals
{
	/// <summary>
	/// Proxy credentials given on the command line or in the UI, shared by every web request.
	/// </summary>
	public class ProxyProperties
	{
		public static ProxyProperties Current { get; } = new ProxyProperties();

		public SdSecureStringBase UserName { get; set; }
		public SdSecureStringBase Password { get; set; }
	}
}
