namespace LantaZa.Business.Models
{
    using LantaZa.Business.AppConstants;

    /// <summary>
    /// Represents PB coverage tier Details
    /// </summary>
    public class PBCoverageTierDTO
    {
        /// <summary>
        /// Gets or sets the pb benefit rate header.
        /// </summary>
        /// <value>
        /// The pb benefit rate header.
        /// </value>
        public int PBBenefitRateHeaderID { get; set; }

        /// <summary>
        /// Gets or sets the name of the tier.
        /// </summary>
        /// <value>
        /// The name of the tier.
        /// </value>
        public string TierName { get; set; }

        /// <summary>
        /// Gets or sets the name of the tier display.
        /// </summary>
        /// <value>
        /// The name of the tier display.
        /// </value>
        public string TierDisplayName { get; set; }

        /// <summary>
        /// Gets or sets the name of the tier display short.
        /// </summary>
        /// <value>
        /// The name of the tier display short.
        /// </value>
        public string TierDisplayNameShort { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is selected for online election].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is selected for online election]; otherwise, <c>false</c>.
        /// </value>
        public bool IsSelectedForOnlineElection { get; set; }

        /// <summary>
        /// Gets or sets the base premium.
        /// </summary>
        /// <value>
        /// The base premium.
        /// </value>
        public decimal BasePremium { get; set; }

        /// <summary>
        /// Gets or sets the premium amount.
        /// </summary>
        /// <value>
        /// The premium amount.
        /// </value>
        public decimal Premium { get; set; }

        /// <summary>
        /// Gets or sets the TPA fee amount.
        /// </summary>
        /// <value>
        /// The TPA fee amount.
        /// </value>
        public decimal TpaFee { get; set; }

        /// <summary>
        /// Gets or sets the employer fee amount.
        /// </summary>
        /// <value>
        /// The employer fee amount.
        /// </value>
        public decimal EmployerFee { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [tier is smoker].
        /// </summary>
        /// <value>
        /// <c>true</c> if [tier is smoker]; otherwise, <c>false</c>.
        /// </value>
        public bool? TierIsSmoker { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [person is smoker].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [person is smoker]; otherwise, <c>false</c>.
        /// </value>
        public bool? PersonIsSmoker { get; set; }

        /// <summary>
        /// The calculation type used when adding the smoker surcharge.
        /// </summary>
        public AppEnums.CalculationType? SmokerSurchargeCalculationType { get; set; }

        /// <summary>
        /// Gets or sets the smoker surcharge amount.
        /// </summary>
        /// <value>
        /// The smoker surcharge amount.
        /// </value>
        public decimal? SmokerSurchargeAmount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is individually rated].
        /// </summary>
        /// <value>
        /// <c>true</c> if [is individually rated]; otherwise, <c>false</c>.
        /// </value>
        public bool IsIndividuallyRated { get; set; }

        /// <summary>
        /// Gets or sets the age low.
        /// </summary>
        /// <value>
        /// The age low.
        /// </value>
        public int? AgeLow { get; set; }

        /// <summary>
        /// Gets or sets the age high.
        /// </summary>
        /// <value>
        /// The age high.
        /// </value>
        public int? AgeHigh { get; set; }

        /// <summary>
        /// Gets or sets the name of the gender.
        /// </summary>
        /// <value>
        /// The name of the gender.
        /// </value>
        public string GenderName { get; set; }
    }
}
