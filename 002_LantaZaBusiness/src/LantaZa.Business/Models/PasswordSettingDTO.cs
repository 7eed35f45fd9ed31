namespace LantaZa.Business.Models
{
    /// <summary>
    /// Password rules. MinimumLength and MaximumLength bound the length, MinimumCharacterSets sets
    /// how many character classes must appear, and SpecialCharacterSet lists the characters that
    /// count as special.
    /// </summary>
    public class PasswordSettingDTO
    {
        /// <summary>
        /// Gets or sets a value indicating whether [upper case required].
        /// </summary>
        public bool UpperCaseRequired { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [lower case required].
        /// </summary>
        public bool LowerCaseRequired { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [numeric required].
        /// </summary>
        public bool NumericRequired { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [special required].
        /// </summary>
        public bool SpecialRequired { get; set; }

        /// <summary>
        /// Gets or sets the special character set.
        /// </summary>
        public string SpecialCharacterSet { get; set; }

        /// <summary>
        /// Gets or sets the minimum length.
        /// </summary>
        /// <value> The minimum length. </value>
        public int MinimumLength { get; set; }

        /// <summary>
        /// Gets or sets the maximum length.
        /// </summary>
        public int MaximumLength { get; set; }

        /// <summary>
        /// Gets or sets the minimum character sets.
        /// </summary>
        public int MinimumCharacterSets { get; set; }
    }
}
