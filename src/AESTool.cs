using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// AES对称解密类
/// </summary>
public class AESTool
{
    /// <summary>
    /// 加密key
    /// </summary>
    private string Key;
    /// <summary>
    /// initialization vector 初始化向量
    /// </summary>
    private string IV;
    /// <summary>
    /// 加密方式
    /// </summary>
    private CipherMode Model;
    /// <summary>
    /// 数据填充方式
    /// </summary>
    private PaddingMode Padding;
    /// <summary>
    /// 构造函数
    /// </summary>
    /// <param name="Key">加密key</param>
    /// <param name="IV">初始化向量</param>
    /// <param name="Model">加密方式</param>
    /// <param name="Padding">数据填充方式</param>
    public AESTool(string Key, string IV, CipherMode Model = CipherMode.CBC, PaddingMode Padding = PaddingMode.PKCS7)
    {
        this.Key = Key;
        this.IV = IV;
        this.Model = Model;
        this.Padding = Padding;
    }
    /// <summary>
    /// 获取加密或解密转换器
    /// </summary>
    /// <param name="isEncrypt"></param>
    /// <returns></returns>
    private ICryptoTransform GetCrypto(bool isEncrypt)
    {
        using (RijndaelManaged rijndael = new RijndaelManaged())
        {
            // The UTF-8 byte length of Key must be 16, 24 or 32 and that of IV must be 16, or
            // setting them throws; e.g. a 16-character ASCII key gives AES-128.
            rijndael.Key = Encoding.UTF8.GetBytes(Key);
            rijndael.IV = Encoding.UTF8.GetBytes(IV);
            rijndael.Mode = Model;
            rijndael.Padding = Padding;
            if (isEncrypt) return rijndael.CreateEncryptor();
            return rijndael.CreateDecryptor();
        }
    }
    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="content">需要加密的字符串</param>
    /// <returns>加密后的字符串</returns>
    public string Encrypt(string content)
    {
        // Output is Base64 of the ciphertext only, with no IV stored, so Decipher needs the same
        // Key, IV, mode and padding.
        using (ICryptoTransform encryptor = GetCrypto(true))
        {
            byte[] bytes = Encoding.UTF8.GetBytes(content);
            byte[] result = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
            return Convert.ToBase64String(result, 0, result.Length);
        }
    }
    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="base64Str">需要解密的字符串</param>
    /// <returns>解密后的字符串</returns>
    public string Decipher(string base64Str)
    {
        using (ICryptoTransform decryptor = GetCrypto(false))
        {
            // Throws on text that is not Base64, and may throw on a wrong key or IV when the
            // padding check fails.
            byte[] bytes = Convert.FromBase64String(base64Str);
            byte[] result = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
            return Encoding.UTF8.GetString(result);
        }
    }
}
