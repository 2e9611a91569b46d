/*
 * Checks text that carries its own signature on its last line. Everything before the last newline
 * is the signed content, and the last line is a Base64 RSA signature. That signature is checked
 * against an embedded public key, using SHA-1 over the content's UTF-8 bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Alvovio.Diag.Framework
{
    public class SdSigCheck
    {
        private const string PUBLIC_KEY = "<RSAKeyValue><Modulus>wtnKg8c4LWsDMiFj7FUU11IfFuMhqICwDFm+kWau2dur2DwPGariNq1t0/HO7hNNAWpS14JzLmICVe6zkesWxgs0Vg9uPBMRdYp9SbNRStePvY2UiFI5eegayJAl9fzJuiMgw/H5H4wcvph3GK20PZ5Gejwun9EhwUYM7ZHhycoDWx0Tlfziqwz/MMWsZ/1AiLEfprR54klQSurGs16VeAdtI7B/U9Td54/ldejftjNUhegoFJcjtoV4dJHfLuYJRWpLT8L2pUspWdDzJSyZb/2H3KrJLf7pEQop1ZORD8tSysYjsxWSXLMjyHFjjURUO2u3SuaOHIjuL8+bK0ek6b32n3DQ3cOLPDX66yPrINcxyjAAh88J9VGSShJRAjPMcA68SzFOUI1FWQ3hpxsQOObeiNdCGKng7V1lVmsuoT4rIHlIgR9KeH+on4/08IrfQ8yBlepEB9Ocz1T650Ga1nqKF9yn3YQFR1RpNHd0/VWFM4kcVpHeWgkmktGMDg87+qf4ITJhTNN93mstJ7W3/I16sB6SKUwqkNmVZ1ih4/UQwI+ed+X/myRKINgm5BH1movn2BdsSCFkHmuqdUDEMdFayc7XVBMer717xAFubsjjUPwJEU3E/+F8jumVE/RQih/i62K9lTKhxB9qpxIa6tHWwvMLQMM7xWTaRJEUv1c=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        public static bool VerifySignature(string data, Encoding encoding)
        {
            if (null == data)
            {
                return false;
            }

            // last line contains signature data
            //
            int idx = data.LastIndexOf('\n');
            // Text with no newline has no signature line and fails. With CRLF line endings, the
            // carriage return before the last newline stays part of the signed content.
            if (idx < 0)
            {
                return false;
            }


            return CheckSig(data.Substring(0, idx), data.Substring(idx + 1));
        }

        private static bool CheckSig(string data, string cipherhash)
        {
            // A signature line that is not valid Base64 makes FromBase64String throw a
            // FormatException to the caller, rather than returning false.
            return CheckSig(data, Convert.FromBase64String(cipherhash));
        }

        private static bool CheckSig(string data, byte[] cipherhash)
        {
            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(PUBLIC_KEY);
                // RSACryptoServiceProvider.VerifyData checks a PKCS#1 v1.5 signature, so the
                // signer must have used the same padding and SHA-1.
                return rsa.VerifyData(Encoding.UTF8.GetBytes(data), new SHA1CryptoServiceProvider(), cipherhash);
            }
        }
    }
}
