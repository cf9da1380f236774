using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Velmetor.SharedTools
{
    public static class Zip
    {
        /// <summary>
        /// GZip of the text's UTF-8 bytes, as Base64.
        /// </summary>
        public static string CompressString(string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            using (var output = new MemoryStream())
            {
                // The GZipStream must be disposed before ToArray, so its last block and footer are
                // flushed into output. Reading earlier gives truncated data.
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                    gzip.Write(bytes, 0, bytes.Length);
                return Convert.ToBase64String(output.ToArray());
            }
        }
    }
}
