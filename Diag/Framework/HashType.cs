/*
 * Hash algorithm choice, MD5 0 to SHA256 2, with mixed-case aliases.
 */
using System.Security.Cryptography;

namespace Alvovio.Diag.Framework
{
	public enum HashType
	{
		MD5       = 0,
		SHA1      = 1,
		SHA256    = 2,

		// Other names callers use.
		Md5 = MD5, Sha1 = SHA1, Sha256 = SHA256,
	}
}
