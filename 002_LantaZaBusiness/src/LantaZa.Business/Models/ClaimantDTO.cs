namespace LantaZa.Business.Models
{
    /// <summary>
    /// Claimant entry. DependentID is a non-nullable long and reads 0 when unset.
    /// </summary>
    public class ClaimantDTO
    {
        /// <summary>
        /// ID of the claimant
        /// </summary>
        public long ClaimantUserID { get; set; }

        /// <summary>
        /// Full Name of the claimant
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// DependentID of the claimant
        /// </summary>
        public long DependentID { get; set; }
    }
}
