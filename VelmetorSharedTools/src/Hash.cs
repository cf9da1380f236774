using System.Security.Cryptography;
using System.Text;

namespace Velmetor.SharedTools
{
    public static class Hash
    {
        /// <summary>
        /// The SHA-256 digest of the text's UTF-8 bytes, as lowercase hex.
        /// </summary>
        public static string GetHashString(string text)
        {
            using (var sha256 = SHA256.Create())
            {
                var builder = new StringBuilder();
                // "x2" pads each byte to two lowercase digits, for example 0x0a becomes "0a", so
                // the result is always 64 characters. Null text throws.
                foreach (byte b in sha256.ComputeHash(Encoding.UTF8.GetBytes(text)))
                    builder.Append(b.ToString("x2"));
                return builder.ToString();
            }
        }
    }
}
