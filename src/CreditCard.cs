/*
 * Static helpers for payment card numbers: a Luhn checksum test, two classifiers that map a
 * number's leading digits to a network name or to a small index, and a character substitution
 * applied to the Base64 encoding of a string. The methods share no state, and each works only on
 * the string it is given.
 */
using System;
using System.Text;
using UnityEngine;
using System.Linq;

public class CreditCard
{
    /// <summary>
    /// Walks the digits from right to left, doubling every second one and subtracting 9 when the
    /// doubled value exceeds 9, then checks that the total is a multiple of 10. Example
    /// "79927398713": the contributions are 3,2,7,7,9,6,7,4,9,9,7, which sum to 70, so the result
    /// is true.
    /// </summary>
    public static bool IsLuhnValid(string cardNumber)
    {
        int sum = 0;

        bool alternate = false;
        // Each character must be a decimal digit, since int.Parse throws FormatException on
        // spaces, dashes or letters. An empty string skips the loop and returns true because sum
        // stays 0.
        var cardNoArr = cardNumber.Select(p => int.Parse(p.ToString())).ToArray();

        for (int i = cardNoArr.Length - 1; i >= 0; i--)
        {
            // The rightmost digit is never doubled; alternate flips after each digit, so doubling
            // starts at the second digit from the right.
            if (alternate)
            {
                cardNoArr[i] *= 2;
                // Subtracting 9 equals adding the two digits of the product, e.g. 8*2=16 gives
                // 1+6=7.
                if (cardNoArr[i] > 9)
                    cardNoArr[i] -= 9;
            }
            sum += cardNoArr[i];
            alternate = !alternate;
        }
        return (sum % 10 == 0);
    }
    /// <summary>
    /// 谷歌测试卡
    /// https://developers.google.com/pay/unity/guides/test-purchases
    /// </summary>
    private static string[] TestCardNums = new string[]
    {
        "4400000000000008",
        "4414444444444444",
        "4000000000000002",
        "4111111111111111",
        "5105105105105100",
        "5111111111111110",
        "5454545454545450",
        "5500000000000000",
        "5555555555551110",
        "5555555555554440",
        "4590613013277775",
        "4111111111111111",
        "4226146578860117",
        "4067425543164587",
        "4007000000027",
        "4222222222222",
        "4012888888881881",
        "378282246310005",
        "3111111111111117",
        "343434343434343",
        "370000000000002",
        "340000000000009",
        "371449635398431",
        "378734493671000",
        "38520000023237",
        "30000000000004",
        "30569309025904",
        "6011111111111117",
        "6011000000000004",
        "6011000990139424",
        "6011601160116611",
        "6111111111111116",
        "3530111333300000",
        "3088000000000009",
        "3566002020360505",
    };
    /// <summary>
    /// 获取卡片BIN名
    /// </summary>
    /// <param name="cardNumber"></param>
    /// <returns></returns>
    public static string GetBINName(string cardNumber)
    {
        // The input needs at least two characters or Substring throws, and a non-digit prefix
        // makes Convert.ToInt32 throw.
        Int32 first = Convert.ToInt32(cardNumber.Substring(0, 1));
        Int32 firstTwo = Convert.ToInt32(cardNumber.Substring(0, 2));
        // Two-digit prefixes are tested before single digits, so the order settles overlaps: 62,
        // 63 and 67 return before the first==6 branch could give Discover.
        if (firstTwo == 50 || firstTwo == 58 || firstTwo == 63 || firstTwo == 67)
        {
            return "Maestro";
        }
        else if (firstTwo >= 51 && firstTwo <= 55
            || firstTwo == 37 //美国运通
            )
        {
            return "Master";
        }
        else if (firstTwo == 62)
        {
            return "Unionpay";
        }
        else if (firstTwo == 35)
        {
            return "JCB";
        }
        else if (first == 4)
        {
            return "Visa";
        }
        else if (first == 6)
        {
            return "Discover";
        }
        else if (first == 7)
        {
            return "Gasoline";
        }
        else
        {
            // An unmatched prefix yields an empty string, not null.
            return "";
        }
    }

    /// <summary>
    /// 检查卡片BIN号
    /// </summary>
    /// <param name="cardNumber"></param>
    /// <returns></returns>
    public static int GetBINNameIdx(string cardNumber)
    {
        // Inputs shorter than two characters return -1 before Substring(0, 2) could throw.
        if (cardNumber.Length < 2) return -1;

        var first = cardNumber.Substring(0, 1);
        // Compares strings rather than parsing, so non-digit input gives -1 instead of an
        // exception; a "37" prefix gives 2, a leading 5 gives 1, and a leading 4 gives 0.
        if (cardNumber.Substring(0, 2) == "37")
            return 2;
        else if (first == "5")
            return 1;
        else if (first == "4")
            return 0;
        else return -1;
    }

    /// <summary>
    /// 加密卡号
    /// </summary>
    /// <param name="s"></param>
    /// <returns></returns>
    public static string Encrypt(string s)
    {
        // null is returned as is; an empty string produces an empty result.
        if (s == null)
            return null;

        string out_str = "";
        // After Base64 encoding, every character is A–Z, a–z, 0–9, '+', '/' or '=' padding, which
        // is all the loop below handles.
        s = Convert.ToBase64String(Encoding.Default.GetBytes(s));

        for (int i = 0; i < s.Length; ++i)
        {
            char ch = s[i];
            // Padding is kept through the loop and turned into '.' only at the end.
            if (ch == '=')
            {
                out_str += "=";
                continue;
            }

            int src_value = 0;
            // Indexes the Base64 characters in the order a–z 0–25, A–Z 26–51, 0–9 52–61, '+' 62,
            // '/' 63, and the output side uses the same order.
            if (ch >= 'A' && ch <= 'Z')
            {
                src_value = ch - 65 + 26;
            }
            else if (ch >= 'a' && ch <= 'z')
            {
                src_value = ch - 97;
            }
            else if (ch >= '0' && ch <= '9')
            {
                src_value = ch - 48 + 52;
            }
            else if (ch == '+')
            {
                src_value = 62;
            }
            else if (ch == '/')
            {
                src_value = 63;
            }

            // An affine map modulo 64; because 41 is odd, each index 0–63 goes to a different
            // index. Example: 'A' gives 26, (26*41+29)%64 = 1095%64 = 7, which is written as 'h'.
            int index = (src_value * 41 + 29) % 64;
            char out_ch = '0';
            if (index < 26) out_ch = (char)(97 + index);
            else if (index < 52) out_ch = (char)(65 + index - 26);
            else if (index < 62) out_ch = (char)(48 + index - 52);
            else if (index == 62) out_ch = '+';
            else if (index == 63) out_ch = '/';

            out_str += out_ch.ToString();
        }

        out_str = out_str.Replace('=', '.');

        return out_str;
    }
}
