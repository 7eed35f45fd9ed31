/*
 * Groups the support phone, fax, email and web site with a postal address, all as plain strings,
 * including State.
 */
namespace LantaZa.Business.Models
{
    public class ContactDetailsDTO
    {
        public string SupportPhoneNumber { get; set; }

        public string SupportFaxNumber { get; set; }

        public string SupportEmailAddress { get; set; }

        public string SupportWebSite { get; set; }
        
        public string Address1 { get; set; }

        public string Address2 { get; set; }

        public string City { get; set; }

        public string State { get; set; }

        public string ZipCode { get; set; }
    }
}
