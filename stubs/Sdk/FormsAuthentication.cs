// Stand-in for System.Web.Security.FormsAuthentication (absent from net10.0): real hashing, uppercase hex.
using System;
using System.Security.Cryptography;
using System.Text;

namespace System.Web.Security
{
    public static class FormsAuthentication
    {
        public static string HashPasswordForStoringInConfigFile(string password, string passwordFormat)
        {
            byte[] data = Encoding.UTF8.GetBytes(password);
            // A null passwordFormat throws NullReferenceException in this stub, where the .NET
            // Framework method throws ArgumentNullException.
            byte[] hash = passwordFormat.ToUpperInvariant() switch
            {
                "MD5" => MD5.HashData(data),
                "SHA1" => SHA1.HashData(data),
                _ => throw new ArgumentException("passwordFormat")
            };
            return Convert.ToHexString(hash);
        }
    }
}
