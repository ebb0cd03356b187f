/*
 * Returns the SHA-256 digest of a byte array as a lowercase hex string.
 */
using System.Security.Cryptography;
using System.Text;

namespace Ralreren.ATS.Patch
{
    public static class SecurityHelper
    {
        public static string GetSHA256Hash(byte[] data)
        {
            using (SHA256 sha256 = SHA256.Create())
            {
                StringBuilder sb = new StringBuilder();
                foreach (byte b in sha256.ComputeHash(data))
                {
                    // x2 zero-pads, so byte 0x0A becomes 0a and every byte takes exactly two
                    // characters.
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }
    }
}
