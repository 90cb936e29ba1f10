// Stand-in for RIA Services' server side: the DomainService base, EnableClientAccessAttribute and the .svc endpoint over HTTP.
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Ria;

namespace System.Web.Ria
{
    /// <summary>
    /// This attribute has no members in this stub, unlike RIA Services'
    /// EnableClientAccessAttribute, which has a RequiresSecureEndpoint property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class EnableClientAccessAttribute : Attribute
    {
    }
}

namespace System.Web.DomainServices
{
    /// <summary>
    /// This base is empty in this stub. RIA Services' DomainService holds the query and submit
    /// logic, and its host initializes it with a context before running an operation.
    /// </summary>
    public abstract class DomainService
    {
    }

    /// <summary>
    /// Answers GET …/{Namespace-With-Dashes}-{Type}.svc/{Method}?{parameter}={value}&amp;$filter={Property} {Operator} {Value}
    /// with the DataContractSerializer XML of the method's result, filtered; a failure answers 500 with its message.
    /// </summary>
    public sealed class DomainServiceHost : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public DomainServiceHost(string prefix)
        {
            this.listener.Prefixes.Add(prefix);
            this.listener.Start();
            new Thread(this.Serve) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            this.listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = this.listener.GetContext();
                }
                catch (Exception ex) when (ex is HttpListenerException or ObjectDisposedException)
                {
                    return;
                }

                using HttpListenerResponse response = context.Response;
                try
                {
                    Match match = Regex.Match(context.Request.Url.AbsolutePath, @"([^/]+)\.svc/([^/]+)$");
                    Type service = match.Success ? FindService(match.Groups[1].Value.Replace('-', '.')) : null;
                    if (service == null)
                    {
                        response.StatusCode = 404;
                        continue;
                    }

                    MethodInfo method = service.GetMethod(match.Groups[2].Value);
                    // A fresh instance gets its method invoked directly, with no Initialize call
                    // or context. Each argument is the converted query-string value of the same
                    // name, and a missing one arrives as null.
                    object result = method.Invoke(Activator.CreateInstance(service), method.GetParameters()
                        .Select(p => TypeDescriptor.GetConverter(p.ParameterType).ConvertFromInvariantString(context.Request.QueryString[p.Name]))
                        .ToArray());
                    Type entityType = method.ReturnType.GetGenericArguments()[0];
                    IEnumerable<object> items = ((IQueryable)result).Cast<object>();
                    foreach (string filter in context.Request.QueryString.GetValues("$filter") ?? [])
                    {
                        string[] parts = filter.Split(' ', 3);
                        PropertyInfo property = entityType.GetProperty(parts[0]);
                        items = items.Where(item => Matches(property.GetValue(item), parts[1], parts[2]));
                    }

                    List<object> list = items.ToList();
                    Array array = Array.CreateInstance(entityType, list.Count);
                    ((ICollection)list).CopyTo(array, 0);
                    response.ContentType = "application/xml";
                    new DataContractSerializer(array.GetType()).WriteObject(response.OutputStream, array);
                }
                catch (Exception ex)
                {
                    response.StatusCode = 500;
                    response.OutputStream.Write(Encoding.UTF8.GetBytes((ex is TargetInvocationException ? ex.InnerException : ex).Message));
                }
            }
        }

        /// <summary>Finds the [EnableClientAccess] DomainService of that name among the assemblies in the program's folder.</summary>
        private static Type FindService(string fullName)
        {
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    Type type = Assembly.LoadFrom(file).GetType(fullName);
                    if (type != null && type.IsSubclassOf(typeof(DomainService)) && type.IsDefined(typeof(EnableClientAccessAttribute)))
                    {
                        return type;
                    }
                }
                catch (BadImageFormatException)
                {
                }
            }

            return null;
        }

        /// <summary>Compares as text, ignoring case as Northwind's default collation does; a null value matches nothing.</summary>
        private static bool Matches(object propertyValue, string filterOperator, string filterValue)
        {
            if (propertyValue == null)
            {
                return false;
            }

            string value = Convert.ToString(propertyValue, CultureInfo.InvariantCulture);
            int order = string.Compare(value, filterValue, StringComparison.InvariantCultureIgnoreCase);
            return filterOperator switch
            {
                "IsLessThan" => order < 0,
                "IsLessThanOrEqualTo" => order <= 0,
                "IsEqualTo" => order == 0,
                "IsNotEqualTo" => order != 0,
                "IsGreaterThanOrEqualTo" => order >= 0,
                "IsGreaterThan" => order > 0,
                "StartsWith" => value.StartsWith(filterValue, StringComparison.InvariantCultureIgnoreCase),
                "EndsWith" => value.EndsWith(filterValue, StringComparison.InvariantCultureIgnoreCase),
                "Contains" => value.Contains(filterValue, StringComparison.InvariantCultureIgnoreCase),
                "IsContainedIn" => filterValue.Contains(value, StringComparison.InvariantCultureIgnoreCase),
                _ => throw new NotSupportedException("Unknown filter operator " + filterOperator)
            };
        }
    }
}
