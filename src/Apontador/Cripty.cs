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
                stringBuilder.Append(hash[i].ToString("x2"));
            }

            return stringBuilder.ToString();
        }
        public static string Crip(string st_Original)
        {
            string networkString;
            var encodedBytes = Encoding.ASCII.GetBytes(st_Original);
            networkString = System.Convert.ToBase64String(encodedBytes);
            return networkString;
        }

        public static string DeCrip(string st_Original)
        {
            string DecodedtString;
            var dedcodedBytes = System.Convert.FromBase64String(st_Original);
            DecodedtString = Encoding.ASCII.GetString(dedcodedBytes);
            return DecodedtString;
        }
    }
}
