/*
 * Describes a service code within a service category, with both numeric IDs, the category's string
 * ID and type, the code and its description.
 */
namespace LantaZa.Business.Models
{
    public class ServiceDTO
    {
        public int ServiceCategoryID { get; set; }

        public string CategoryID { get; set; }

        public string CategoryType { get; set; }

        public int ServiceCodeID { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }
    }
}
