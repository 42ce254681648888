/*
 * Encrypts a text as UTF-8 for the current Windows user with DPAPI and decrypts it back; only that
 * same user can unprotect the bytes.
 */
using System.Security.Cryptography;
using System.Text;

namespace VideoDownloader.Tools
{
    /// <summary>
    /// Protects texts for the current user with DPAPI
    /// </summary>
    public static class DpapiExtensions
    {
        public static byte[] ProtectByDPAPI(this string text)
        {
            // A null text is protected as an empty string, so unprotecting it returns an empty
            // string, not null.
            return ProtectedData.Protect(Encoding.UTF8.GetBytes(text ?? string.Empty), null, DataProtectionScope.CurrentUser);
        }

        public static string UnprotectByDPAPI(this byte[] data)
        {
            return Encoding.UTF8.GetString(ProtectedData.Unprotect(data, null, DataProtectionScope.CurrentUser));
        }
    }
}
