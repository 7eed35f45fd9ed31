namespace LantaZa.Business.Models
{
    /// <summary>
    /// This class holds the Fund Details
    /// </summary>
    public class FundDTO
    {
        /// <summary>
        /// Gets or sets the model Allocation ID.
        /// </summary>
        /// <value>
        /// The model Allocation ID.
        /// </value>
        public int AllocationID { get; set; }

        /// <summary>
        /// Gets or sets the fund name.
        /// </summary>
        /// <value>
        /// The name of the fund.
        /// </value>
        public string FundName { get; set; }

        /// <summary>
        /// Gets or sets the percentage.
        /// </summary>
        /// <value>
        /// The percentage.
        /// </value>
        public double Percentage { get; set; }
    }
}
