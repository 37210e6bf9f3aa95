using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;
using UnityEngine;

/// <summary>
/// Small shared helpers: ids, the gzip+Base64 text of the HTTP layer, cash text and notices.
/// </summary>
public static class HelperFuncs
{
    const string idChars = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

    /// <summary>
    /// A random id of letters and digits, e.g. the 32-character session_id of an order.
    /// </summary>
    public static string CreateRandomIds(int length)
    {
        StringBuilder sb = new StringBuilder(length);
        for (int i = 0; i < length; i++)
        {
            sb.Append(idChars[UnityEngine.Random.Range(0, idChars.Length)]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Gzips the UTF-8 text and returns it as Base64.
    /// </summary>
    public static string ZipCompress(string text)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            using (GZipOutputStream gz = new GZipOutputStream(ms))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                gz.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(ms.ToArray());
        }
    }

    /// <summary>
    /// Reverse of ZipCompress; text that is not gzipped Base64 gives "" (the caller reports it as
    /// an unzip failure).
    /// </summary>
    public static string ZipDecompress(string text)
    {
        try
        {
            using (GZipInputStream gz = new GZipInputStream(new MemoryStream(Convert.FromBase64String(text))))
            using (StreamReader sr = new StreamReader(gz, Encoding.UTF8))
            {
                return sr.ReadToEnd();
            }
        }
        catch (Exception e)
        {
            Debug.LogWarning("ZipDecompress failed: " + e.Message);
            return "";
        }
    }

    /// <summary>
    /// Cash with at most two decimals and no trailing zeros: 4.99 gives "4.99", 5.0 gives "5".
    /// </summary>
    public static string AutoDoubleCash(double value)
    {
        return value.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture);
    }

    public static int GetUserId()
    {
        return FunctionDefine.Instance.userId;
    }

    /// <summary>
    /// The app's own order number: date-time, user id and a random tail, e.g.
    /// "20220822-092614-0012345-15816918".
    /// </summary>
    public static string GenerateOrderId(int userId)
    {
        return string.Format("{0:yyyyMMdd-HHmmss}-{1:D7}-{2}", DateTime.Now, userId, UnityEngine.Random.Range(10000000, 100000000));
    }

    /// <summary>
    /// Shows a notice to the player (in the host's output).
    /// </summary>
    public static void ShowNotification(string message)
    {
        Debug.Log("[Notification] " + message);
    }

    public static string Base64StringToString(string base64)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
    }
}
