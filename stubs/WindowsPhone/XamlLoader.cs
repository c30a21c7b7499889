// Stand-in for Silverlight's XAML reader: builds the tree of a page's or the application's XAML
// onto its component. What the stand-in has no member for (styles, theme resources, margins,
// fonts, grid rows) is passed over.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace System.Windows
{
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";

        // The property that an element's XAML content goes into, by the first one its type has.
        static readonly string[] ContentProperties = { "Children", "Buttons", "Content" };

        /// <summary>
        /// The XAML that the assembly embeds under the uri's path, or null where it has none.
        /// </summary>
        internal static XElement Read(Assembly assembly, Uri uri)
        {
            Stream stream = assembly.GetManifestResourceStream(uri.OriginalString.Split("component/").Last().TrimStart('/'));
            return stream == null ? null : XElement.Load(stream);
        }

        internal static void Load(object component, XElement root)
        {
            Dictionary<string, object> names = new Dictionary<string, object>();
            Apply(component, root, component, names, null);
            if (component is FrameworkElement element)
                element.Names = names;
        }

        /// <summary>
        /// Creates the element's type, found by its XML namespace, and applies the element to it.
        /// Null for a type the stand-in lacks.
        /// </summary>
        internal static object Build(XElement e, object component, Dictionary<string, object> names, object item)
        {
            Type type = TypeOf(e.Name);
            if (type == null)
                return null;
            object o = Activator.CreateInstance(type);
            if (o is DataTemplate template)
            {
                template.Xaml = e.Elements().First();
                return template;
            }
            Apply(o, e, component, names, item);
            return o;
        }

        static Type TypeOf(XName name)
        {
            string ns = name.NamespaceName == Presentation ? "System.Windows"
                : name.NamespaceName.StartsWith("clr-namespace:") ? name.NamespaceName.Substring(14).Split(';')[0] : null;
            return typeof(XamlLoader).Assembly.GetExportedTypes().FirstOrDefault(t => t.Name == name.LocalName
                && (t.Namespace == ns || ns == "System.Windows" && t.Namespace.StartsWith("System.Windows.")));
        }

        static void Apply(object o, XElement e, object component, Dictionary<string, object> names, object item)
        {
            foreach (XAttribute a in e.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != X + "Class"))
            {
                string local = a.Name.LocalName;
                int dot = local.IndexOf('.');
                if (a.Name == X + "Name")
                {
                    names[a.Value] = o;
                    if (o is FrameworkElement element)
                        element.Name = a.Value;
                }
                else if (dot > 0)
                {
                    // An attached property, such as Canvas.Left: its owner's LeftProperty.
                    XNamespace ns = a.Name.Namespace == XNamespace.None ? e.GetDefaultNamespace() : a.Name.Namespace;
                    Type owner = TypeOf(ns + local.Substring(0, dot));
                    if (owner?.GetField(local.Substring(dot + 1) + "Property")?.GetValue(null) is DependencyProperty dp)
                        ((DependencyObject)o).SetValue(dp, Value(a.Value, dp.PropertyType, item));
                }
                else if (o.GetType().GetEvent(local) is EventInfo ev)
                {
                    MethodInfo handler = component.GetType().GetMethod(a.Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(o, Delegate.CreateDelegate(ev.EventHandlerType, component, handler));
                }
                else if (o.GetType().GetProperty(local) is PropertyInfo p && p.CanWrite
                    && (!a.Value.StartsWith("{") || a.Value.StartsWith("{Binding ")))
                {
                    p.SetValue(o, Value(a.Value, p.PropertyType, item));
                }
            }

            foreach (XElement child in e.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                // A property element, such as Rectangle.RenderTransform, or content.
                PropertyInfo p = dot > 0 ? o.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1))
                    : ContentProperties.Select(n => o.GetType().GetProperty(n)).FirstOrDefault(n => n != null);
                if (p == null)
                    continue;
                IEnumerable<XElement> values = dot > 0 ? child.Elements() : new[] { child };
                foreach (object value in values.Select(v => Build(v, component, names, item)).Where(v => v != null))
                {
                    if (p.GetValue(o) is IList list)
                        list.Add(value);
                    else
                        p.SetValue(o, value);
                }
            }
        }

        static object Value(string text, Type type, object item)
        {
            if (text.StartsWith("{Binding "))
                return item.GetType().GetProperty(text.Substring(9).TrimEnd('}').Trim()).GetValue(item);
            if (type == typeof(ImageSource))
                return new BitmapImage(new Uri(text, UriKind.Relative));
            if (type == typeof(object))
                return text;
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
