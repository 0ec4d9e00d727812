using System;
using System.Security.Cryptography;
using System.Text;

namespace MMO.Common.Utils
{
    public static class String
    {
        /// <summary>
        /// Lower-case hex MD5 of the UTF-8 bytes of the string.
        /// </summary>
        public static string Hash(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(str));
                return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
            }
        }
    }
}
