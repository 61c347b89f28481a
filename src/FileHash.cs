/*
 * Computes a file's MD5 by streaming it through MD5.ComputeHash and returns lowercase hex, two
 * characters per byte, for comparison with the server's md5 value.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace Launcher
{
    class FileHash
    {
        public static string CalcMD5(string filePath)
        {
            using (var md5 = MD5.Create())
            {
                byte[] hash;
                using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    hash = md5.ComputeHash(fs);
                }

                var sb = new System.Text.StringBuilder();
                foreach (var b in hash)
                {
                    // A fixed culture keeps the hex output independent of the user's locale; for
                    // example, byte 0x0A becomes "0a".
                    sb.Append(b.ToString("x2", System.Globalization.CultureInfo.GetCultureInfo("en-US")));
                }
                return sb.ToString();
            }
        }
    }
}
