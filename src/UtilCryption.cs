/*
 * Encrypt turns UTF-8 bytes into AES-CBC cipher text with PKCS7 padding and then Base64, and
 * Decrypt undoes those steps in reverse order. Each call builds and disposes its own Aes from the
 * shared key and IV.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES-256-CBC (PKCS7) with a key and IV fixed in the code; the cipher text is Base64.
/// </summary>
public static class UtilCryption
{
    private static readonly byte[] s_Key = Encoding.UTF8.GetBytes("Bw7$kQ2!pL9#xR4mZt6&Vc1^Hn8*Ye3s");
    private static readonly byte[] s_IV = Encoding.UTF8.GetBytes("aJ5@rT0%uW3!qE7#");

    //-----------------------------------------------------------------------
    public static string Encrypt(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = s_Key;
            return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(text), s_IV));
        }
    }

    //-----------------------------------------------------------------------
    public static string Decrypt(string text)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = s_Key;
            // Input that is not Base64 throws FormatException. Cipher text made with another key
            // or IV usually fails the PKCS7 padding check with a CryptographicException.
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(text), s_IV));
        }
    }
}
