/*
 * Holds one address: its ID, two street lines, city, a numeric StateID and the ZIP code as a
 * string.
 */
namespace LantaZa.Business.Models
{
    public class UserAddressDTO
    {
        public long AddressID { get; set; }

        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public int StateID { get; set; }

        public string ZipCode { get; set; }
    }
}
