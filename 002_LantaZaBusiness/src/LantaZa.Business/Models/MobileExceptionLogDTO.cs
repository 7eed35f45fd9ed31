namespace LantaZa.Business.Models
{
    using System;

    /// <summary>
    /// Exception report from the mobile app. None of the IDs is nullable, so an unknown ID reads 0
    /// and an unset LoggedDate reads DateTime.MinValue. DeviceID is free text, while
    /// MobileDeviceTypeID is a numeric code.
    /// </summary>
    public class MobileExceptionLogDTO
    {
        /// <summary>
        /// Gets or sets the TPA ID.
        /// </summary>
        public long TpaID { get; set; }

        /// <summary>
        /// Gets or sets the TPA organization ID.
        /// </summary>
        public long TpaOrganizationID { get; set; }

        /// <summary>
        /// Gets or sets the employer organization ID.
        /// </summary>
        public long EmployerOrganizationID { get; set; }

        /// <summary>
        /// Gets or sets the user ID.
        /// </summary>
        public long UserID { get; set; }

        /// <summary>
        /// Gets or sets the PageID where the exception took place.
        /// </summary>
        public int PageID { get; set; }

        /// <summary>
        /// Gets or sets the device ID.
        /// </summary>
        public string DeviceID { get; set; }

        /// <summary>
        /// Gets or sets the mobile device type ID.
        /// </summary>
        public int MobileDeviceTypeID { get; set; }

        /// <summary>
        /// Gets or sets the log trace detail.
        /// </summary>
        public string LogTraceDetail { get; set; }

        /// <summary>
        /// Logged date
        /// </summary>
        public DateTime LoggedDate { get; set; }
    }
}
