/*
 * Static helpers that turn loosely typed values into numbers, currency text and date text, check
 * typed currency, percentage and routing-number input, and replace characters that are not allowed
 * in file names. Conversions fall back to a default, zero or an empty string instead of throwing,
 * and the date formatters treat DateTime.MinValue like null. The routing check chains three
 * extension methods: the string overload checks that the text parses as an int, ToIntArray splits
 * it into digits, and the int[] overload applies the weighted checksum.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace LantaZa.Business.Utilities
{
    public static class AppUtils
    {
        public static long ConvertToLong(object valueToConvert, long defaultValue)
        {
            if (valueToConvert == null)
            {
                return defaultValue;
            }

            // Parsing goes through ToString, so a boxed 42 or the text "42" gives 42, while "4.2"
            // or a value beyond long range gives defaultValue.
            return long.TryParse(valueToConvert.ToString(), out long result) ? result : defaultValue;
        }

        public static string ConvertToCurrency(this object valueToConvert)
        {
            decimal value = 0;
            // A failed parse leaves value at 0, so null or non-numeric input renders as "$0.00".
            decimal.TryParse(valueToConvert?.ToString(), out value);

            // N2 uses the current culture; under en-US, 1234.5 becomes "$1,234.50".
            return "$" + value.ToString("N2");
        }

        public static bool IsValidPositiveCurrency(string currencyString)
        {
            var cultureInfo = CultureInfo.GetCultureInfo("en-US");

            // Under en-US, Currency style accepts a leading "$" and thousands separators, so
            // "$1,200.50" passes, while "0" fails the positive test.
            return decimal.TryParse(currencyString, NumberStyles.Currency, cultureInfo, out decimal result) && result > 0;
        }

        public static decimal? GetValidPositiveCurrency(string currencyString)
        {
            var cultureInfo = CultureInfo.GetCultureInfo("en-US");

            if (decimal.TryParse(currencyString, NumberStyles.Currency, cultureInfo, out decimal result) && result > 0)
            {
                // Away-from-zero rounding turns 10.005 into 10.01; null means the input was not a
                // positive amount.
                return Math.Round(result, decimals: 2, mode: MidpointRounding.AwayFromZero);
            }

            return null;
        }

        public static bool IsValidPositivePercentage(string input)
        {
            var cultureInfo = CultureInfo.GetCultureInfo("en-US"); 
            // Accepts values in (0, 100] with at most two decimals: "12.5" passes, "12.345" fails
            // the rounding equality, and "0" and "100.01" fail the range.
            return decimal.TryParse(input, NumberStyles.Number, cultureInfo, out decimal result)
                && result > 0 && result <= 100 && Math.Round(result, 2) == result;
        }

        public static string ConvertNullableDecimalToString(object valueToConvert)
        {
            if (valueToConvert == null)
            {
                return "0";
            }

            return valueToConvert.ToString();
        }

        public static string ConvertDateTimeToFullDateString(DateTime? dateTime)
        {
            // Both null and MinValue count as no date.
            if (!dateTime.HasValue || dateTime == DateTime.MinValue)
            {
                return string.Empty;
            }

            // Full month name, two-digit day, a comma with no space, then the four-digit year.
            string format = "MMMM dd,yyyy";
            return dateTime.Value.ToString(format, CultureInfo.InvariantCulture);
        }
        
        public static string ConvertDateTimeToString(DateTime dateTime)
        {
            if (dateTime == DateTime.MinValue)
            {
                return string.Empty;
            }

            string format = "MM/dd/yyyy";
            return dateTime.ToString(format, CultureInfo.InvariantCulture);
        }

        public static string ConvertDateTimeToStringWithTime(DateTime dateTime)
        {
            if (dateTime == DateTime.MinValue)
            {
                return string.Empty;
            }

            string format = "MM/dd/yyyy HH:mm:ss tt";
            // This formatter uses the current culture, and HH gives a 24-hour value shown next to
            // the tt designator.
            return dateTime.ToString(format);
        }

        public static string ConvertNullableDateTimeToStringWithTime(DateTime? dateTime)
        {
            if (dateTime != null && !dateTime.Equals(DateTime.MinValue))
            {
                string format = "MM/dd/yyyy HH:mm tt";
                return ((DateTime)dateTime).ToString(format, CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        public static string ConvertNullableDateTimeToMMDDYYYY(DateTime? dateTime)
        {
            if (dateTime != null && !dateTime.Equals(DateTime.MinValue))
            {
                string format = "MM/dd/yyyy";
                return ((DateTime)dateTime).ToString(format, CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        public static string GetYearFromDate(DateTime? dateTime)
        {
            if (dateTime != null && !dateTime.Equals(DateTime.MinValue))
            {
                return ((DateTime)dateTime).Year.ToString(CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        public static string FormatDateToyyyyMMdd(DateTime? dateTime)
        {
            if (dateTime != null && !dateTime.Equals(DateTime.MinValue))
            {
                // Year first with slashes; the invariant culture keeps "/" as the separator.
                string format = "yyyy/MM/dd";
                return ((DateTime)dateTime).ToString(format, CultureInfo.InvariantCulture);
            }

            return string.Empty;
        }

        public static int ConvertToInt(object valueToConvert, int defaultValue)
        {
            if (valueToConvert == null)
            {
                return defaultValue;
            }

            return int.TryParse(valueToConvert.ToString(), out int result) ? result : defaultValue;
        }

        public static string DecodeSaltValue(string encodedData)
        {
            // Base64-decodes the input, reads the bytes as UTF-8 and returns the characters in
            // reverse order; text that is not Base64 throws FormatException.
            var data = Convert.FromBase64String(encodedData);
            char[] charArray = Encoding.UTF8.GetString(data).ToCharArray();
            Array.Reverse(charArray);
            return new string(charArray);
        }

        public static double ConvertToDouble(string Value)
        {
            if (Value == null)
            {
                return 0;
            }

            double retValue;
            // A failed parse leaves retValue at 0.
            double.TryParse(Value, out retValue);

            //// see if this worked or not.
            if (double.IsNaN(retValue) || double.IsInfinity(retValue))
            {
                // Text such as "NaN" or "Infinity" parses, so it is mapped to 0 here, leaving only
                // finite results.
                return 0;
            }

            return retValue;
        }

        public static string CheckAndGenerateValidFileName(string fileName)
        {
            // Each pass replaces every occurrence of the first invalid character with '_', so the
            // loop runs once per distinct invalid character.
            while (fileName.IndexOfAny(Path.GetInvalidFileNameChars()) != -1)
            {
                int index = fileName.IndexOfAny(Path.GetInvalidFileNameChars());
                fileName = fileName.Replace(fileName[index], '_');
            }

            return fileName;
        }

        public static bool IsRoutingNumberValid(this string s)
        {
            // Validate no letters
            int n;
            bool isNumeric = int.TryParse(s, out n);

            // Non-numeric text never reaches ToIntArray.
            return isNumeric && IsRoutingNumberValid(s.ToIntArray());
        }

        public static bool IsRoutingNumberValid(this int[] i)
        {
            // Weights 3, 7, 1 repeat over the nine digits, and the sum must be a multiple of 10;
            // for 123456780, 3*12 + 7*15 + 9 = 150 passes. The length test runs first, so shorter
            // arrays are never indexed.
            return i.Length == 9 && (3 * (i[0] + i[3] + i[6]) + 7 * (i[1] + i[4] + i[7]) + (i[2] + i[5] + i[8])) % 10 == 0;
        }

        public static int[] ToIntArray(this string s)
        {
            // Char.GetNumericValue gives -1 for a character that is not a digit.
            return s.Select(c => (int)Char.GetNumericValue(c)).ToArray();
        }
    }
}
