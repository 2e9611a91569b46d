/*
 * Oracle connection fields typed per kind: integer port, secure-string password, long-string
 * connection string.
 */
namespace Alvovio.Diag
{
	public interface IOracleCredentialFields
	{
		CredFieldString Server { get; }
		CredFieldInt Port { get; }
		CredFieldString Database { get; }
		CredFieldString Username { get; }
		CredFieldSecureString Password { get; }
		CredFieldLongString UserConnString { get; }

	}
}
