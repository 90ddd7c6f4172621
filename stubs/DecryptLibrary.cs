// Stand-in for the vendor's DecryptLibrary: Base64 text, AES-256-CBC with a zero IV under a fixed key.
using System;
using System.Security.Cryptography;
using System.Text;

namespace DecryptLibrary
{
    public class DecryptLibrary
    {
        public static string DecryptData(string strEncrypted)
        {
            Aes aes = Aes.Create();
            aes.Key = Encoding.ASCII.GetBytes("CSLoader-DecryptLibrary-stand-in");
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(strEncrypted), new byte[16]));
        }
    }
}
