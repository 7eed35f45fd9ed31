namespace LantaZa.Business.Models
{
    /// <summary>
    /// DependentID and RelationshipID are nullable, so null separates a missing value from 0. Names
    /// are split into first and last, unlike DependentDTO.FullName. IsCovered and IsQB read false
    /// when unset.
    /// </summary>
    public class PBCoveredDependentDTO
    {
        /// <summary>
        /// Gets or sets the dependent ID.
        /// </summary>
        /// <value>
        /// The dependent ID.
        /// </value>
        public long? DependentID { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>
        /// The first name.
        /// </value>
        public string FirstName { get; set; }

        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>
        /// The last name.
        /// </value>
        public string LastName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is covered.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is covered; otherwise, <c>false</c>.
        /// </value>
        public bool IsCovered { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is q b.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is q b; otherwise, <c>false</c>.
        /// </value>
        public bool IsQB { get; set; }

        /// <summary>
        /// Gets or sets the dependent's relationship ID.
        /// </summary>
        /// <value>
        /// The relationship ID.
        /// </value>
        public int? RelationshipID { get; set; }

        /// <summary>
        /// Gets or sets the name of the relationship.
        /// </summary>
        /// <value>
        /// The name of the relationship.
        /// </value>
        public string RelationshipName { get; set; }
    }
}
