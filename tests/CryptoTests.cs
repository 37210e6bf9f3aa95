// P8: the crypto and card tools.
using System;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public class CryptoTests
{
    /// <summary>
    /// Sixteen ASCII characters give 16 UTF-8 bytes, which is the AES-128 key size. The bad-key
    /// test depends on a shorter key being rejected.
    /// </summary>
    const string Key16 = "0123456789abcdef";

    [Fact]
    public void P8_AesToolMatchesPlainAesAndRoundTrips()
    {
        // The tool's output is checked against Aes.EncryptCbc with the same UTF-8 key and IV. This
        // pins it to CBC with the default PKCS7 padding, Base64-encoded, and it must then decipher
        // back to the text.
        var tool = new AESTool(Key16, "fedcba9876543210");
        string cipher = tool.Encrypt("amount=10&user=42");
        using (var aes = Aes.Create())
        {
            aes.Key = Encoding.UTF8.GetBytes(Key16);
            aes.IV = Encoding.UTF8.GetBytes("fedcba9876543210");
            var plain = Encoding.UTF8.GetBytes("amount=10&user=42");
            Assert.Equal(Convert.ToBase64String(aes.EncryptCbc(plain, aes.IV)), cipher);
        }
        Assert.Equal("amount=10&user=42", tool.Decipher(cipher));
    }

    [Theory]
    [InlineData("{\"api\":\"charge\"}")]
    [InlineData("0123456789abcdef")]   // a whole block: PKCS7 adds a full block of padding
    public void P8_BothAesUtilsSchemesShareTheIvPrefixedFormat(string text)
    {
        // The string scheme draws a new IV on each call, so two encryptions of the same text
        // differ, yet each still decrypts.
        string first = AESUtils.AESEncrypt(Key16, text);
        Assert.NotEqual(first, AESUtils.AESEncrypt(Key16, text));  // a fresh IV each time
        Assert.Equal(text, AESUtils.AESDecrypt(Key16, Encoding.UTF8.GetBytes(first)));
        // The cross-decryptions below show that both schemes write the same IV-prefixed layout, so
        // either decrypter reads the other's output.
        byte[] second = AESUtils.AesEncrypt2(Key16, Encoding.UTF8.GetBytes(text));
        Assert.Equal(text, Encoding.UTF8.GetString(AESUtils.AesDecrypt2(Key16, second)));
        Assert.Equal(text, AESUtils.AESDecrypt(Key16, second));
        Assert.Equal(text, Encoding.UTF8.GetString(AESUtils.AesDecrypt2(Key16, Encoding.UTF8.GetBytes(first))));
        Assert.Equal(text, Encoding.UTF8.GetString(AESUtils.AESDecryptBytes(Key16, second)));
    }

    [Fact]
    public void P8_AesUtilsGivesNullForABadKey()
    {
        // A key of the wrong length makes both encrypt and decrypt return null instead of
        // throwing.
        Assert.Null(AESUtils.AESEncrypt("short", "text"));
        Assert.Null(AESUtils.AESDecrypt("short", Encoding.UTF8.GetBytes(AESUtils.AESEncrypt(Key16, "text"))));
    }

    [Theory]
    [InlineData("4111111111111111", true, "Visa", 0)]
    [InlineData("4111111111111112", false, "Visa", 0)]
    [InlineData("5105105105105100", true, "Master", 1)]
    [InlineData("378282246310005", true, "Master", 2)]
    [InlineData("5018000000000009", true, "Maestro", 1)]
    [InlineData("6200000000000005", true, "Unionpay", -1)]
    [InlineData("3530111333300000", true, "JCB", -1)]
    [InlineData("6011111111111117", true, "Discover", -1)]
    [InlineData("7000000000000007", false, "Gasoline", -1)]
    [InlineData("30569309025904", true, "", -1)]
    public void P8_CardNumberChecks(string number, bool luhn, string bin, int binIdx)
    {
        // The name and the index come from separate lookups, so they need not agree. The 15-digit
        // number starting 37 is named Master but indexed 2, and names outside the indexed set give
        // -1. Changing the last digit from 1 to 2 breaks the Luhn sum.
        Assert.Equal(luhn, CreditCard.IsLuhnValid(number));
        Assert.Equal(bin, CreditCard.GetBINName(number));
        Assert.Equal(binIdx, CreditCard.GetBINNameIdx(number));
    }

    [Fact]
    public void P8_CardScrambleMapsEachBase64Letter()
    {
        Assert.Equal(-1, CreditCard.GetBINNameIdx("4"));
        // Null in gives null out.
        Assert.Null(CreditCard.Encrypt(null));
        // "A" is "QQ==" in base64; Q is 42 in the scramble's alphabet, (42*41+29)%64 = 23 = 'x'.
        Assert.Equal("xx..", CreditCard.Encrypt("A"));
        // A one-digit change in the card number changes the scrambled text.
        Assert.NotEqual(CreditCard.Encrypt("4111111111111111"), CreditCard.Encrypt("4111111111111112"));
    }

    [Fact]
    public void P8_HashIsUpperHexSha1()
    {
        // The expected value is 40 uppercase hex characters, the 20-byte SHA-1 digest of "abc".
        Assert.Equal("A9993E364706816ABA3E25717850C26C9CD0D89D", NetWork.HttpRequest.Hash("abc"));
    }
}
