/*
 * Encrypts and decrypts text with AES, using a key that is the MD5 of a fixed passphrase. The
 * output is the random IV followed by the ciphertext, written as hex, and decryption reads the IV
 * back from the first 16 bytes.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// TopUp.data 文件的加密格式：AES-128-CBC，密钥为口令的 MD5，随机 IV 放在密文前，整体写成十六进制。
/// </summary>
public static class MD5Helper
{
    private const string Passphrase = "KinectChuangGuan/TopUp";

    /// <summary>
    /// The key is recomputed on each call; the 16-byte MD5 digest is what makes it an AES-128 key.
    /// </summary>
    private static byte[] Key()
    {
        using (MD5 md5 = MD5.Create())
        {
            return md5.ComputeHash(Encoding.UTF8.GetBytes(Passphrase));
        }
    }

    /// <summary>
    /// 加密文本，失败时返回 null
    /// </summary>
    public static string MD5Encrypt(string text)
    {
        if (text == null)
        {
            return null;
        }
        using (Aes aes = Aes.Create())
        {
            aes.Key = Key();
            aes.GenerateIV();
            byte[] plain = Encoding.UTF8.GetBytes(text);
            byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
            byte[] all = new byte[aes.IV.Length + cipher.Length];
            Buffer.BlockCopy(aes.IV, 0, all, 0, aes.IV.Length);
            Buffer.BlockCopy(cipher, 0, all, aes.IV.Length, cipher.Length);
            // The hex is upper-case. For example, a 3-byte text pads to one 16-byte block, so
            // together with the IV it gives 32 bytes, or 64 hex characters.
            return Convert.ToHexString(all);
        }
    }

    /// <summary>
    /// 解密文本；不是本格式（不是十六进制、长度不对、密钥不符、不是 UTF-8 文本）时返回 null
    /// </summary>
    public static string MD5Decrypt(string text)
    {
        if (string.IsNullOrWhiteSpace(text))
        {
            return null;
        }
        try
        {
            byte[] all = Convert.FromHexString(text.Trim());
            // Anything shorter than the IV plus one block, or not a whole number of 16-byte
            // blocks, cannot be in this format.
            if (all.Length < 32 || all.Length % 16 != 0)
            {
                return null;
            }
            using (Aes aes = Aes.Create())
            {
                aes.Key = Key();
                byte[] iv = new byte[16];
                Buffer.BlockCopy(all, 0, iv, 0, 16);
                aes.IV = iv;
                byte[] plain = aes.CreateDecryptor().TransformFinalBlock(all, 16, all.Length - 16);
                // The throwing UTF8Encoding turns invalid bytes into an ArgumentException, which
                // is caught below and gives null.
                return new UTF8Encoding(false, true).GetString(plain);
            }
        }
        catch (FormatException)
        {
            return null;
        }
        catch (CryptographicException)
        {
            return null;
        }
        catch (ArgumentException)
        {
            return null;
        }
    }
}
