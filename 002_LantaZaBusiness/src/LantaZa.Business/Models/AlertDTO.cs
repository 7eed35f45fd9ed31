namespace LantaZa.Business.Models
{
    using System;

    using LantaZa.Business.AppConstants;

    /// <summary>
    /// Alert for the mobile app, typed by AppEnums.MobileAlertType. Dates that may be absent are
    /// nullable DateTime, but CreatedDate is not and reads DateTime.MinValue if unset. AsOnDate is
    /// held as preformatted text, not as a DateTime.
    /// </summary>
    public class AlertDTO
    {
        /// <summary>
        /// Alert type
        /// </summary>
        public AppEnums.MobileAlertType AlertType { get; set; }

        /// <summary>
        /// Is alert acknowledged by user
        /// </summary>
        public bool IsAcknowledged { get; set; }

        /// <summary>
        /// Gets or sets the message ID.
        /// </summary>
        public long MessageID { get; set; }
        
        /// <summary>
        /// Alert Claim Detail ID
        /// </summary>
        public long ClaimDetailID { get; set; }

        /// <summary>
        /// Alert Claim Process ID
        /// </summary>
        public long ClaimProcessID { get; set; }

        /// <summary>
        /// Debit card alert identifier. Like the other long IDs here, it reads 0 when not set.
        /// </summary>
        public long DebitCardAlertID { get; set; }

        /// <summary>
        /// Message title
        /// </summary>
        public string MessageTitle { get; set; }

        /// <summary>
        /// Message Body
        /// </summary>
        public string MessageBody { get; set; }

        /// <summary>
        /// Gets or sets the message start date.
        /// </summary>
        /// <value>
        /// The message start date.
        /// </value>
        public DateTime? MessageStartDate { get; set; }

        /// <summary>
        /// Gets or sets the claim received date.
        /// </summary>
        public DateTime? ClaimReceivedDate { get; set; }

        /// <summary>
        /// Gets or sets the transaction date.
        /// </summary>
        public DateTime? TransactionDate { get; set; }

        /// <summary>
        /// Gets or sets the alert as on date.
        /// </summary>
        public string AsOnDate { get; set; }

        /// <summary>
        /// Gets or sets the created date.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets the approved amount.
        /// </summary>
        public decimal ApprovedAmount { get; set; }

        /// <summary>
        /// Gets or sets the transaction amount.
        /// </summary>
        public decimal TransactionAmount { get; set; }

        /// <summary>
        /// Gets or sets the balance due.
        /// </summary>
        public decimal BalanceDue { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is manual entry.
        /// </summary>
        public bool IsManualEntry { get; set; }

        /// <summary>
        /// Gets or sets the transaction status.
        /// </summary>
        public string TransactionStatus { get; set; }

        /// <summary>
        /// Gets or sets the description of the provider.
        /// </summary>
        public string ProviderDescription { get; set; }

        /// <summary>
        /// Gets or sets the name of the merchant.
        /// </summary>
        /// <value>
        /// The name of the merchant.
        /// </value>
        public string MerchantName { get; set; }

        /// <summary>
        /// Gets or sets the reason for decline.
        /// </summary>
        /// <value>
        /// The reason for decline.
        /// </value>
        public string ReasonForDecline { get; set; }
    }
}
