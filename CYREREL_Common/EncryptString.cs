/*
 * Turns text into Base64 AES ciphertext and back using a key and IV derived only from a key
 * string, then uses that ciphertext as a cookie value to mark and check a login. CookieEncrypt
 * writes the encrypted cookie and LoginValidate reads it, and both use passKey. A cookie written
 * by SetEncryptedCookie therefore decrypts in GetLoginKey only while passKey stays unchanged.
 * NotLoginBack and LoginExist finish by redirecting, and every web method here needs a current
 * HttpContext.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace CYREREL_Common
{
    /// <summary>
    /// 字符串加密：AES，固定密钥，同一明文总得到同一密文(登录时比较存储的和新加密的密码)
    /// </summary>
    public static class EncryptString
    {
        /// <summary>
        /// 默认密钥
        /// </summary>
        public static readonly string passKey = "N25175_CYREREL_passKey";

        private static SymmetricAlgorithm Create(string key)
        {
            // The key and IV both come from the key string alone. SHA-256 gives 32 bytes, an
            // AES-256 key, and MD5 gives 16 bytes, the AES block size needed for the IV. Because
            // nothing varies per call, the same text and key always give the same ciphertext, and
            // the password comparison in N25175_Admin_DAL.Login depends on that.
            Aes aes = Aes.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(key);
            using (SHA256 sha = SHA256.Create()) aes.Key = sha.ComputeHash(bytes);
            using (MD5 md5 = MD5.Create()) aes.IV = md5.ComputeHash(bytes);
            return aes;
        }

        /// <summary>
        /// 加密，返回Base64密文
        /// </summary>
        public static string Encrypt(string text, string key)
        {
            // Null text is encrypted as an empty string. With the default PKCS7 padding that still
            // produces one 16-byte block, which is 24 Base64 characters.
            byte[] data = Encoding.UTF8.GetBytes(text ?? string.Empty);
            using (SymmetricAlgorithm aes = Create(key))
            using (ICryptoTransform t = aes.CreateEncryptor())
                return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
        }

        /// <summary>
        /// 解密Base64密文
        /// </summary>
        public static string Decrypt(string text, string key)
        {
            // Malformed Base64 throws FormatException here. A wrong key or damaged data usually
            // fails on the padding check in TransformFinalBlock with CryptographicException.
            // GetLoginKey catches both exceptions.
            byte[] data = Convert.FromBase64String(text);
            using (SymmetricAlgorithm aes = Create(key))
            using (ICryptoTransform t = aes.CreateDecryptor())
                return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
        }
    }

    /// <summary>
    /// 加密Cookie
    /// </summary>
    public static class CookieEncrypt
    {
        /// <summary>
        /// 写入加密的Cookie
        /// </summary>
        public static void SetEncryptedCookie(string name, string value)
        {
            // The path "/" makes the browser send the cookie for every path of the site. Set
            // replaces a response cookie of the same name that was already added in this request.
            System.Web.HttpCookie cookie = new System.Web.HttpCookie(name, EncryptString.Encrypt(value, EncryptString.passKey));
            cookie.Path = "/";
            System.Web.HttpContext.Current.Response.Cookies.Set(cookie);
        }
    }

    /// <summary>
    /// 登录验证(读取加密Cookie)
    /// </summary>
    public class LoginValidate
    {
        /// <summary>
        /// 取得登录值，没有或无法解密时返回null
        /// </summary>
        public string GetLoginKey(string name)
        {
            System.Web.HttpCookie cookie = System.Web.HttpContext.Current.Request.Cookies[name];
            // An absent or empty cookie returns null before decryption, so an empty value never
            // reaches Convert.FromBase64String.
            if (cookie == null || string.IsNullOrEmpty(cookie.Value)) return null;
            try
            {
                return EncryptString.Decrypt(cookie.Value, EncryptString.passKey);
            }
            catch (FormatException) { return null; }
            catch (CryptographicException) { return null; }
        }

        /// <summary>
        /// 没有登录跳转到backUrl
        /// </summary>
        public void NotLoginBack(string name, string backUrl)
        {
            // Null covers both a missing cookie and one that would not decrypt. Passing true ends
            // the response, so code after this call in the page does not run.
            if (GetLoginKey(name) == null)
                System.Web.HttpContext.Current.Response.Redirect(backUrl, true);
        }

        /// <summary>
        /// 退出：清除Cookie并跳转到backUrl
        /// </summary>
        public void LoginExist(string name, string backUrl)
        {
            // Overwriting with an empty value and an expiry one day in the past makes the browser
            // drop the cookie. The path must be the same "/" used in SetEncryptedCookie, or the
            // browser would treat it as a different cookie.
            System.Web.HttpCookie cookie = new System.Web.HttpCookie(name, string.Empty);
            cookie.Path = "/";
            cookie.Expires = DateTime.Now.AddDays(-1);
            System.Web.HttpContext.Current.Response.Cookies.Set(cookie);
            System.Web.HttpContext.Current.Response.Redirect(backUrl, true);
        }
    }
}
