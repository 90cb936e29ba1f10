// Stand-in for Silverlight's XAML parser: builds a component's .xaml at run time, only as far as the project's files need.
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Builds the object tree of a component's embedded .xaml by reflection: Load reads the
    /// resource, Fill sets attributes and recursively creates children through Create, and
    /// ElementName bindings are queued until the whole tree and its x:Name map exist. Unlike
    /// Silverlight's parser, each binding copies its source value once and does not follow later
    /// changes, and x: attributes other than Name are ignored.
    /// </summary>
    internal class XamlLoader
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";
        private const string PresentationNamespace = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        private readonly object component;
        private readonly Dictionary<string, object> names = new Dictionary<string, object>();
        private readonly List<Action> bindings = new List<Action>();

        private XamlLoader(object component)
        {
            this.component = component;
        }

        /// <summary>Reads "/{assembly};component/{file}" from the component's assembly.</summary>
        public static void Load(object component, Uri resourceLocator)
        {
            string path = resourceLocator.OriginalString;
            string file = path.Substring(path.IndexOf(";component/") + ";component/".Length);
            XElement root;
            using (Stream stream = component.GetType().Assembly.GetManifestResourceStream(file))
            {
                root = XElement.Load(stream);
            }

            XamlLoader loader = new XamlLoader(component);
            loader.Fill(component, root);
            // Bindings take their source's value once the tree is built.
            loader.bindings.ForEach(binding => binding());
            if (component is FrameworkElement element)
            {
                element.Names = loader.names;
            }
        }

        private object Create(XElement element)
        {
            string ns = element.Name.NamespaceName;
            string local = element.Name.LocalName;
            Type type = ns == PresentationNamespace
                ? typeof(XamlLoader).Assembly.GetType("System.Windows." + local) ?? typeof(XamlLoader).Assembly.GetType("System.Windows.Controls." + local)
                : AppDomain.CurrentDomain.GetAssemblies()
                    .Select(assembly => assembly.GetType(ns.Substring("clr-namespace:".Length).Split(';')[0] + "." + local))
                    .FirstOrDefault(found => found != null);
            object instance = Activator.CreateInstance(type ?? throw new InvalidOperationException("Unknown element " + element.Name));
            this.Fill(instance, element);
            return instance;
        }

        private void Fill(object target, XElement element)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                string name = attribute.Name.LocalName;
                if (attribute.Name.NamespaceName == XamlNamespace)
                {
                    if (name == "Name")
                    {
                        this.names[attribute.Value] = target;
                    }
                }
                else if (type.GetEvent(name) is EventInfo handler)
                {
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, this.component, attribute.Value));
                }
                else if (!name.Contains('.'))
                {
                    // Attached properties such as Grid.Row only place an element; nothing is drawn.
                    PropertyInfo property = type.GetProperty(name) ?? throw new InvalidOperationException("Unknown property " + name);
                    // Only this one binding form is recognized; any other markup extension, such
                    // as StaticResource, goes to the type converter as plain text.
                    Match binding = Regex.Match(attribute.Value, @"^\{Binding (\w+), ElementName=(\w+)\}$");
                    if (binding.Success)
                    {
                        this.bindings.Add(() =>
                        {
                            object source = this.names[binding.Groups[2].Value];
                            property.SetValue(target, source.GetType().GetProperty(binding.Groups[1].Value).GetValue(source));
                        });
                    }
                    else
                    {
                        property.SetValue(target, TypeDescriptor.GetConverter(property.PropertyType).ConvertFromInvariantString(attribute.Value));
                    }
                }
            }

            foreach (XElement child in element.Elements())
            {
                string name = child.Name.LocalName;
                bool isPropertyElement = name.Contains('.');
                // A property element sets its property or adds to its collection; a child goes to Children or Content.
                PropertyInfo property = isPropertyElement
                    ? type.GetProperty(name.Substring(name.IndexOf('.') + 1))
                    : type.GetProperty("Children") ?? type.GetProperty("Content");
                foreach (XElement valueElement in isPropertyElement ? child.Elements() : new[] { child })
                {
                    object value = this.Create(valueElement);
                    if (property.GetValue(target) is IList list && !property.CanWrite)
                    {
                        list.Add(value);
                    }
                    else
                    {
                        property.SetValue(target, value);
                    }
                }
            }
        }
    }
}
