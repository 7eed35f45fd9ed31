using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using LantaZa.Business.Utilities;
using Xunit;

namespace LantaZa.Tests
{
    public class BusinessRulesTests
    {
        [Fact]
        public void EncryptedTextComesBackOnlyWithTheSameSalt()
        {
            // A wrong salt may throw CryptographicException or return other text. Either way the
            // test passes only if the original text does not come back.
            var encrypted = DataEncryptor.EncryptText("Secret#2026", "salt-one");

            Assert.NotEqual("Secret#2026", encrypted);
            Assert.Equal("Secret#2026", DataEncryptor.DecryptText(encrypted, "salt-one"));
            string withWrongSalt;
            try { withWrongSalt = DataEncryptor.DecryptText(encrypted, "salt-two"); }
            catch (CryptographicException) { withWrongSalt = null; }
            Assert.NotEqual("Secret#2026", withWrongSalt);
        }

        [Fact]
        public void ConversionsFallBackOnBadInput()
        {
            Assert.Equal(12, AppUtils.ConvertToInt("12", 5));
            Assert.Equal(5, AppUtils.ConvertToInt("x", 5));
            Assert.Equal(5, AppUtils.ConvertToInt(null, 5));
            Assert.Equal(7L, AppUtils.ConvertToLong(null, 7));
            Assert.Equal("$1,234.50", AppUtils.ConvertToCurrency("1234.5"));
            // The expected 2.01 means the half cent is rounded up, not to the even 2.00.
            Assert.Equal(2.01m, AppUtils.GetValidPositiveCurrency("$2.005"));
            Assert.Null(AppUtils.GetValidPositiveCurrency("-1"));
            Assert.False(AppUtils.IsValidPositivePercentage("100.001"));
            Assert.Equal("01/31/2024", AppUtils.ConvertNullableDateTimeToMMDDYYYY(new DateTime(2024, 1, 31)));
            Assert.Equal(string.Empty, AppUtils.ConvertNullableDateTimeToMMDDYYYY(DateTime.MinValue));
            // These two differ only in the last digit. Under the ABA 3-7-1 weighting the first
            // sums to 20, a multiple of ten, and the second sums to 21.
            Assert.True("011000015".IsRoutingNumberValid());
            Assert.False("011000016".IsRoutingNumberValid());
        }

        [Fact]
        public void SaltIsDecodedFromReversedBase64()
        {
            // The salt is Base64 of the reversed text, so "cba" has to decode to "abc".
            var encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes("cba"));

            Assert.Equal("abc", AppUtils.DecodeSaltValue(encoded));
        }

        [Fact]
        public void CodesSortNumbersFirstInNumericOrder()
        {
            // Numeric codes come before letters and compare as numbers, so "9" precedes "10". An
            // ordinal sort would put "10" first.
            var sorted = new[] { "B", "10", "A", "9" }.OrderBy(code => code, new StringAndNumericComparer());

            Assert.Equal(new[] { "9", "10", "A", "B" }, sorted);
        }
    }
}
