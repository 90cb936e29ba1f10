using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.DomainServices;
using System.Web.Ria;

namespace SilverlightApplication1.Web
{
    /// <summary>
    /// Serves the Northwind customers of App_Data/Customers.txt to the Silverlight client.
    /// </summary>
    [EnableClientAccess()]
    public class NorthwindDomainService : DomainService
    {
        /// <summary>
        /// The file is tab-separated: a header row of Customer property names, then a customer a line; an
        /// empty field is null.
        /// </summary>
        public IQueryable<Customer> GetCustomers()
        {
            string[] lines = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "App_Data", "Customers.txt"));
            string[] names = lines[0].Split('\t');
            return lines.Skip(1).Select(line =>
            {
                string[] fields = line.Split('\t');
                Customer customer = new Customer();
                for (int i = 0; i < names.Length; i++)
                {
                    typeof(Customer).GetProperty(names[i]).SetValue(customer, fields[i].Length == 0 ? null : fields[i]);
                }
                return customer;
            }).ToList().AsQueryable();
        }

        /// <summary>
        /// Every distinct value of the named Customer property, null among them, ordered; each has its own ID
        /// because the client keys DistinctValue by ID.
        /// </summary>
        public IQueryable<DistinctValue> GetDistinctValues(string propertyName)
        {
            PropertyInfo property = typeof(Customer).GetProperty(propertyName);
            return this.GetCustomers().AsEnumerable()
                .Select(customer => (string)property.GetValue(customer))
                .Distinct()
                .OrderBy(value => value)
                .Select((value, index) => new DistinctValue { ID = index + 1, Value = value })
                .AsQueryable();
        }
    }
}
