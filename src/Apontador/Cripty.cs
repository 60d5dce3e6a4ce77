/*
 * Turns strings into a lowercase MD5 hex digest, or into Base64 over ASCII bytes, with DeCrip
 * undoing Crip.
 */
using System.Security.Cryptography;
using System.Text;

namespace Apontador
{
    internal class Cripty
    {
        public static string Criptystr(string input)
        {
            MD5 md5 = MD5.Create();

            byte[] hash = md5.ComputeHash(Encoding.Default.GetBytes(input));
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < hash.Length; i++)
            {
                // Each of the 16 digest bytes becomes two lowercase hex digits, giving a
                // 32-character string.
                stringBuilder.Append(hash[i].ToString("x2"));
            }

            return stringBuilder.ToString();
        }
        public static string Crip(string st_Original)
        {
            // ASCII encoding turns non-ASCII characters into '?', so DeCrip gives back '?' in
            // their place.
            var encodedBytes = Encoding.ASCII.GetBytes(st_Original);
            return System.Convert.ToBase64String(encodedBytes);
        }

        public static string DeCrip(string st_Original)
        {
            var decodedBytes = System.Convert.FromBase64String(st_Original);
            return Encoding.ASCII.GetString(decodedBytes);
        }
    }
}
