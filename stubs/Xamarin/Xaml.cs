// Stand-in for Xamarin.Forms.Xaml: the loader that builds a page, shell or application from the XAML
// embedded in its assembly. What only a renderer needs (fonts, colours, margins, images, layout
// options, automation names) is read past.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// A page's XAML is found among the assembly's embedded .xaml resources by its x:Class, then
    /// Loader walks it, creating elements by reflection, wiring events to the root's methods, and
    /// turning Binding, x:Static, StaticResource and DataTemplate markup into bindings or values.
    /// </summary>
    public enum XamlCompilationOptions
    {
        Compile = 2
    }

    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option is ignored in this stub, whereas Xamarin.Forms keeps it on the attribute.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions)
        {
        }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message)
        {
        }
    }

    public static class Extensions
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var assembly = callingType.Assembly;
            var root = assembly.GetManifestResourceNames().Where(name => name.EndsWith(".xaml"))
                .Select(name => XDocument.Load(assembly.GetManifestResourceStream(name)).Root)
                .First(element => (string)element.Attribute(X + "Class") == callingType.FullName);
            new Loader(view, assembly).Fill(view, root);
            return view;
        }
    }

    class Loader
    {
        const string Forms = "http://xamarin.com/schemas/2014/forms";
        static readonly XNamespace X = Extensions.X;
        readonly object root;
        readonly Assembly assembly;

        internal Loader(object root, Assembly assembly)
        {
            this.root = root;
            this.assembly = assembly;
        }

        internal void Fill(object target, XElement element)
        {
            var name = (string)element.Attribute(X + "Name");
            if (name != null)
                ((BindableObject)root).Names[name] = target;
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name.Namespace != X && !a.Name.LocalName.Contains(".")))
                Set(target, attribute.Name.LocalName, attribute.Value, element);
            foreach (var child in element.Elements())
            {
                var propertyElement = child.Name.LocalName.Split('.');
                if (propertyElement.Length == 2)
                    target.GetType().GetProperty(propertyElement[1])?.SetValue(target, Create(child.Elements().Single()));
                else if (target is ResourceDictionary resources)
                    resources[(string)child.Attribute(X + "Key")] = child.Value;
                else
                    Add(target, Create(child));
            }
        }

        object Create(XElement element)
        {
            var created = Activator.CreateInstance(TypeOf(element.Name.NamespaceName, element.Name.LocalName));
            Fill(created, element);
            return created;
        }

        // A child goes to its parent's Content, Children or Items, and takes the parent's binding context.
        static void Add(object parent, object child)
        {
            var type = parent.GetType();
            var content = type.GetProperty("Content") ?? type.GetProperty("Children") ?? type.GetProperty("Items");
            if (content.CanWrite)
                content.SetValue(parent, child);
            else
                ((IList)content.GetValue(parent)).Add(child);
            ((BindableObject)parent).Adopt((BindableObject)child);
        }

        void Set(object target, string name, string value, XElement element)
        {
            var handler = target.GetType().GetEvent(name);
            if (handler != null)
            {
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, value));
                return;
            }
            var property = target.GetType().GetProperty(name);
            var markup = Regex.Match(value, @"^\{(\S+)\s*(.*)\}$");
            if (markup.Groups[1].Value == "Binding")
            {
                if (property != null)
                    ((BindableObject)target).SetBinding(property, markup.Groups[2].Value.Replace("Path=", ""));
                return;
            }
            var resolved = markup.Success ? Resolve(markup.Groups[1].Value, markup.Groups[2].Value, element) : value;
            property?.SetValue(target, Binding.Convert(resolved, property.PropertyType));
        }

        object Resolve(string extension, string argument, XElement element)
        {
            switch (extension)
            {
                case "x:Static":
                    var dot = argument.LastIndexOf('.');
                    return TypeOf(element, argument.Substring(0, dot))
                        .GetProperty(argument.Substring(dot + 1), BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                        .GetValue(null);
                case "StaticResource":
                    object found = null;
                    // Only the root page's and the application's resources are searched here,
                    // whereas Xamarin.Forms also looks in the elements in between.
                    if ((root as Page)?.Resources.TryGetValue(argument, out found) == true || Application.Current?.Resources.TryGetValue(argument, out found) == true)
                        return found;
                    throw new XamlParseException($"StaticResource not found for key {argument}");
                case "DataTemplate":
                    return new DataTemplate(TypeOf(element, argument));
                default:
                    throw new XamlParseException($"Markup extension {extension} is not known");
            }
        }

        Type TypeOf(XElement element, string prefixed)
        {
            var parts = prefixed.Split(':');
            return TypeOf(element.GetNamespaceOfPrefix(parts[0]).NamespaceName, parts[1]);
        }

        Type TypeOf(string xmlns, string name)
        {
            var fullName = (xmlns == Forms ? "Xamarin.Forms" : xmlns.Substring("clr-namespace:".Length).Split(';')[0]) + "." + name;
            return assembly.GetType(fullName) ?? typeof(Page).Assembly.GetType(fullName, true);
        }
    }
}
