/*
 * AES-CBC helpers that build the key from the UTF-8 bytes of a string and put a random 16-byte IV
 * in front of each ciphertext. AESEncrypt returns Base64 text, and AesEncrypt2 returns the UTF-8
 * bytes of that Base64 text. All three decrypt methods expect that byte form: they turn the bytes
 * back into Base64 text, decode it, then split off the IV. The stream-based methods log and return
 * null when the cipher work throws, while the Aes-based pair lets exceptions escape.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// AES加密解密算法
/// </summary>
public class AESUtils
{
    // 加密模式 CBC
    private const CipherMode cipherMode = CipherMode.CBC;

    /// <summary>
    /// AES加密
    /// </summary>
    /// <param name="encryptKey">加密key</param>
    /// <param name="plainText">加密文字</param>
    /// <returns></returns>
    public static string AESEncrypt(string encryptKey, string plainText)
    {
        // The string overload only converts to UTF-8 and hands off to the byte overload, so both
        // produce the same IV-prefixed Base64 format.
        byte[] byteArray = Encoding.UTF8.GetBytes(plainText);
        return AESEncrypt(encryptKey, byteArray);
    }


    public static string AESEncrypt(string encryptKey, byte[] byteArray)
    {
        // The key must encode to 16, 24 or 32 UTF-8 bytes; otherwise CreateEncryptor throws inside
        // the try and the method returns null.
        byte[] key = Encoding.UTF8.GetBytes(encryptKey);
        byte[] encryptedBytes = null;
        Rijndael aes = Rijndael.Create();
        // A fresh IV on every call means the same text encrypts to different output each time.
        // Padding stays at the Rijndael default, PKCS7, which AESDecryptBytes expects.
        aes.GenerateIV();
        aes.Mode = cipherMode;
        try
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, aes.CreateEncryptor(key, aes.IV), CryptoStreamMode.Write))
                {
                    // The IV goes ahead of the ciphertext as it is, for the decrypt to read it back.
                    mStream.Write(aes.IV, 0, aes.IV.Length);

                    cStream.Write(byteArray, 0, byteArray.Length);

                    // FlushFinalBlock writes the padded last block into mStream, so ToArray must
                    // come after it or the final block is missing.
                    cStream.FlushFinalBlock();

                    encryptedBytes = mStream.ToArray();
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            return null;
        }
        finally
        {
            aes.Clear();
        }
        return Convert.ToBase64String(encryptedBytes);
    }

    /// <summary>
    /// AES解密
    /// </summary>
    /// <param name="encryptKey"></param>
    /// <param name="encryptedBytes"></param>
    /// <returns></returns>
    public static byte[] AESDecryptBytes(string encryptKey, byte[] encryptedBytes)
    {
        // This decode and the Array.Copy below run before the try block. Bad Base64, or decoded
        // input shorter than 16 bytes, throws instead of returning null.
        byte[] encryptedBytesWithIV = Convert.FromBase64String(Encoding.UTF8.GetString(encryptedBytes));
        byte[] key = Encoding.UTF8.GetBytes(encryptKey);
        byte[] IV = new byte[16];
        Array.Copy(encryptedBytesWithIV, 0, IV, 0, IV.Length);

        byte[] decryptedBytes = null;
        Rijndael aes = Rijndael.Create();
        aes.Mode = cipherMode;
        aes.Padding = PaddingMode.PKCS7;
        try
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, aes.CreateDecryptor(key, IV), CryptoStreamMode.Write))
                {
                    // Skips the 16-byte IV prefix and decrypts the rest; the PKCS7 decryptor
                    // strips the padding itself.
                    cStream.Write(encryptedBytesWithIV, IV.Length, encryptedBytesWithIV.Length - IV.Length);

                    cStream.FlushFinalBlock();
                    decryptedBytes = mStream.ToArray();
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            return null;
        }
        finally
        {
            aes.Clear();
        }
        return decryptedBytes;
    }

    /// <summary>
    /// AES解密
    /// </summary>
    /// <param name="encryptKey">解密key</param>
    /// <param name="encryptedBytes">解密密文</param>
    /// <returns></returns>
    public static string AESDecrypt(string encryptKey, byte[] encryptedBytes)
    {
        byte[] encryptedBytesWithIV = Convert.FromBase64String(Encoding.UTF8.GetString(encryptedBytes));
        byte[] key = Encoding.UTF8.GetBytes(encryptKey);
        byte[] IV = new byte[16];
        Array.Copy(encryptedBytesWithIV, 0, IV, 0, IV.Length);

        string plainText = null;
        Rijndael aes = Rijndael.Create();
        aes.Mode = cipherMode;
        // With no padding mode the decryptor keeps the pad bytes, and the Substring at the end
        // removes them by hand.
        aes.Padding = PaddingMode.None;
        try
        {
            using (MemoryStream mStream = new MemoryStream())
            {
                using (CryptoStream cStream = new CryptoStream(mStream, aes.CreateDecryptor(key, IV), CryptoStreamMode.Write))
                {
                    cStream.Write(encryptedBytesWithIV, IV.Length, encryptedBytesWithIV.Length - IV.Length);

                    cStream.FlushFinalBlock();
                    plainText = Encoding.UTF8.GetString(mStream.ToArray());
                }
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            return null;
        }
        finally
        {
            aes.Clear();
        }
        // Drops as many trailing characters as the code value of the last character, which is the
        // PKCS7 pad count. For example, text ending in four 0x04 characters loses those four.
        return plainText.Substring(0, plainText.Length - (int)plainText[plainText.Length - 1]);
    }


    /// <summary>
    /// aes 加密
    /// </summary>
    /// <param name="key"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static byte[] AesEncrypt2(string key, byte[] data)
    {
        // 生成一个16字节的随机IV
        byte[] iv = new byte[16];
        using (var rng = new RNGCryptoServiceProvider())
        {
            rng.GetBytes(iv);
        }

        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.Key = Encoding.UTF8.GetBytes(key);
            aesAlg.Mode = CipherMode.CBC;
            aesAlg.Padding = PaddingMode.PKCS7;
            aesAlg.IV = iv;  // 设置随机生成的IV

            using (ICryptoTransform encryptor = aesAlg.CreateEncryptor())
            {
                // Example: 20 data bytes pad to 32, the 16-byte IV makes 48, and Base64 turns that
                // into 64 characters.
                byte[] encryptedData = encryptor.TransformFinalBlock(data, 0, data.Length);

                // 将IV和加密数据组合起来
                byte[] encryptedDataWithIV = new byte[iv.Length + encryptedData.Length];
                Buffer.BlockCopy(iv, 0, encryptedDataWithIV, 0, iv.Length);
                Buffer.BlockCopy(encryptedData, 0, encryptedDataWithIV, iv.Length, encryptedData.Length);

                string base64Encrypted = Convert.ToBase64String(encryptedDataWithIV);
                return Encoding.UTF8.GetBytes(base64Encrypted);
            }
        }
    }


    /// <summary>
    /// aes 解密
    /// </summary>
    /// <param name="key"></param>
    /// <param name="encryptedData"></param>
    /// <returns></returns>
    public static byte[] AesDecrypt2(string key, byte[] encryptedData)
    {
        byte[] encryptedDataWithIV = Convert.FromBase64String(Encoding.UTF8.GetString(encryptedData));
        // 检索IV
        byte[] iv = new byte[16];
        // If the decoded input is shorter than 16 bytes, this length is negative and the
        // allocation throws.
        byte[] encryptedBytes = new byte[encryptedDataWithIV.Length - iv.Length];
        Buffer.BlockCopy(encryptedDataWithIV, 0, iv, 0, iv.Length);
        Buffer.BlockCopy(encryptedDataWithIV, iv.Length, encryptedBytes, 0, encryptedBytes.Length);

        using (Aes aesAlg = Aes.Create())
        {
            aesAlg.Key = Encoding.UTF8.GetBytes(key);
            aesAlg.Mode = CipherMode.CBC;
            aesAlg.Padding = PaddingMode.PKCS7;
            aesAlg.IV = iv;  // 从加密数据中检索IV

            using (ICryptoTransform decryptor = aesAlg.CreateDecryptor())
            {
                // A wrong key or corrupted data surfaces here as a CryptographicException. Nothing
                // in this method catches it.
                byte[] decryptedData = decryptor.TransformFinalBlock(encryptedBytes, 0, encryptedBytes.Length);
                return decryptedData;
            }
        }
    }

}
