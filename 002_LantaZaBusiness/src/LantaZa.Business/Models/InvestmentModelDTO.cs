namespace LantaZa.Business.Models
{
    /// <summary>
    /// Responsible for Investment Model 
    /// </summary>
    public class InvestmentModelDTO
    {
        /// <summary> 
        /// Identifies the Allocation ID.
        /// </summary>
        public int AllocationID { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is current model.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is current model; otherwise, <c>false</c>.
        /// </value>
        public bool IsCurrentModel { get; set; }
    }
}
