using System.ComponentModel.DataAnnotations;

namespace SilverlightApplication1.Web
{
    /// <summary>
    /// A Northwind customer, with the client Customer's members.
    /// </summary>
    public class Customer
    {
        [Key]
        public string CustomerID { get; set; }

        public string CompanyName { get; set; }

        public string ContactName { get; set; }

        public string ContactTitle { get; set; }

        public string Address { get; set; }

        public string City { get; set; }

        public string Region { get; set; }

        public string PostalCode { get; set; }

        public string Country { get; set; }

        public string Phone { get; set; }

        public string Fax { get; set; }
    }

    /// <summary>
    /// One distinct value of a Customer property.
    /// </summary>
    public class DistinctValue
    {
        [Key]
        public int ID { get; set; }

        public string Value { get; set; }
    }
}
