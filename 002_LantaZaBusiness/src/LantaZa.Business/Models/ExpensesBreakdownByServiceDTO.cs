namespace LantaZa.Business.Models
{
    /// <summary>
    /// Amount for one service category and code pair. Each of the two carries both an int ID and
    /// display text.
    /// </summary>
    public class ExpensesBreakdownByServiceDTO
    {
        /// <summary>
        /// Service Category Id
        /// </summary>
        public int ServiceCategoryID { get; set; }
       
        /// <summary>
        /// Service Category associated with an expense
        /// </summary>
        public string ServiceCategory { get; set; }

        /// <summary>
        /// Service Code Id
        /// </summary>
        public int ServiceCodeID { get; set; }

        /// <summary>
        /// Service code associated with an expense
        /// </summary>
        public string ServiceCode { get; set; }

        /// <summary>
        /// Service cost amount
        /// </summary>
        public decimal Amount { get; set; }
    }
}
