/*
 * Adds Driver, Java, Jars and Url string fields to the Oracle fields.
 */
namespace Alvovio.Diag
{
	public interface IJavaOracleCredentialFields : IOracleCredentialFields
	{
		CredFieldString Driver { get; }
		CredFieldString Java { get; }
		CredFieldString Jars { get; }
		CredFieldString Url { get; }

	}
}
