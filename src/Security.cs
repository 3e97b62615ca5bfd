/*
 * Converts text to and from DES-encrypted uppercase hex, and signs text with HMAC-SHA1 returned as
 * Base64. Each operation has one overload that takes an explicit key and one that uses the class's
 * private default key. LoginAuthorise uses DESEncrypt to wrap login credentials and HmacSha1EnCryp
 * to sign the constant digest sent with its remote calls. DESDecrypt reverses DESEncrypt only when
 * both use the same key, since both derive the key and IV the same way.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using System.Web.Security;

namespace LoginServiceLib
{
    public class Security
    {
        /// <summary>
        /// 默认密钥
        /// </summary>
        private static string key = "<DEFAULT_SECRET_KEY>";

        /// <summary>
        /// DES加密默认密钥
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static string DESEncrypt(string Text)
        {
            return DESEncrypt(Text, key);
        }
        /// <summary>
        /// DES加密
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string DESEncrypt(string Text, string sKey)
        {
            //用DES加密 将二进制数据写入内存  转成16进制字符串输出
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            // Text is encoded with the platform default code page, and DESDecrypt decodes with the
            // same one, so a round trip depends on both sides sharing that setting.
            byte[] inputByteArray = Encoding.Default.GetBytes(Text);

            // The DES key is the first 8 characters of the uppercase hex MD5 of sKey, taken as
            // ASCII bytes, which gives the 8 bytes DES needs; the IV on the next line is derived
            // identically, so key and IV are equal.
            des.Key = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));

            des.IV = ASCIIEncoding.ASCII.GetBytes(FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock writes the padded last block, so the output is a whole number of
            // 8-byte blocks; for example, 10 input bytes give 16 bytes, or 32 hex characters.
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            foreach (byte b in ms.ToArray())
            {
                // Each byte becomes two uppercase hex digits, so 0x0A becomes "0A".
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }
        /// <summary>
        /// DES解密默认密钥
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static string DESDecrypt(string Text)
        {
            return DESDecrypt(Text, key);
        }
        /// <summary>
        /// DES解密
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string DESDecrypt(string Text, string sKey)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            int len;
            // Each byte takes two hex characters, so an odd trailing character is dropped, and a
            // non-hex pair makes Convert.ToInt32 throw FormatException.
            len = Text.Length / 2;
            byte[] inputByteArray = new byte[len];
            int x, i;
            for (x = 0; x < len; x++)
            {
                i = Convert.ToInt32(Text.Substring(x * 2, 2), 16);
                inputByteArray[x] = (byte)i;
            }
            des.Key = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            des.IV = ASCIIEncoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            return Encoding.Default.GetString(ms.ToArray());
        }


        /// <summary>
        /// HmacSha1加密默认密钥
        /// </summary>
        /// <param name="Text"></param>
        /// <returns></returns>
        public static string HmacSha1EnCryp(string Text)
        {
            return HmacSha1EnCryp(Text, key);
        }
        /// <summary>
        ///  HmacSha1加密
        /// </summary>
        /// <param name="content"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string HmacSha1EnCryp(string content, String key)
        {
            Encoding encoding = Encoding.GetEncoding("utf-8");

            Byte[] contentBytes = encoding.GetBytes(content);
            Byte[] keyBytes = encoding.GetBytes(key);
            HMACSHA1 hmacsha1 = new HMACSHA1(keyBytes);
            CryptoStream cs = new CryptoStream(Stream.Null, hmacsha1, CryptoStreamMode.Write);
            cs.Write(contentBytes, 0, contentBytes.Length);
            // Close completes the transform, and only then is hmacsha1.Hash filled.
            cs.Close();
            // HMAC-SHA1 yields 20 bytes, so the Base64 result is always 28 characters.
            return Convert.ToBase64String(hmacsha1.Hash);
        }
    }
}
