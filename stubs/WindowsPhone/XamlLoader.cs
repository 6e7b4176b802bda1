// Stand-in for the phone's XAML parser behind Application.LoadComponent. It builds from the XAML what the
// stand-in has types for: elements, plain attribute values, events joined to the handlers of the class
// being loaded, x:Name, x:Key entries of resource dictionaries, property elements that hold collections
// or a single value, and {StaticResource} values. Bindings, triggers, styles, attached properties,
// templates and elements it has no type for are the phone's rendering and are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Load finds the embedded resource named after "component/" in the URI, inside the component's
    /// own assembly, parses it with XDocument and fills the component itself from the root element.
    /// A FrameworkElement component gets one dictionary as its name scope. Fill sets attributes and
    /// walks child elements through AddContent and Create, which call Fill again for each new
    /// object. Every x:Name in the file, however deep, therefore lands in that single dictionary.
    /// </summary>
    internal static class XamlLoader
    {
        private const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        private static readonly string[] PresentationNamespaces = { "System.Windows", "System.Windows.Controls" };
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void Load(object component, Uri resourceLocator)
        {
            var uri = resourceLocator.OriginalString;
            var name = uri.Substring(uri.IndexOf("component/", StringComparison.Ordinal) + "component/".Length);
            var stream = component.GetType().Assembly.GetManifestResourceStream(name);
            if (stream == null)
                throw new InvalidOperationException("No XAML resource " + name);
            XElement root;
            using (stream)
                root = XDocument.Load(stream).Root;
            var names = new Dictionary<string, object>();
            var element = component as FrameworkElement;
            if (element != null)
                element.NameScope = names;
            Fill(component, root, component, names);
        }

        private static void Fill(object target, XElement element, object component, Dictionary<string, object> names)
        {
            foreach (var attribute in element.Attributes())
            {
                if (attribute.Name == X + "Name")
                    names[attribute.Value] = target;
                else if (!attribute.IsNamespaceDeclaration && attribute.Name.Namespace == XNamespace.None
                    && !attribute.Name.LocalName.Contains("."))
                    SetMember(target, attribute.Name.LocalName, attribute.Value, component);
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    var content = target.GetType().GetCustomAttribute<ContentPropertyAttribute>(true);
                    if (content != null)
                        AddContent(target, target.GetType().GetProperty(content.Name), new[] { child }, component, names);
                    continue;
                }
                // A property element: Owner.Property, where Owner is the element's own type or a base.
                var owner = child.Name.LocalName.Substring(0, dot);
                var property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                var ownType = target.GetType();
                while (ownType != null && ownType.Name != owner)
                    ownType = ownType.BaseType;
                if (property != null && ownType != null)
                    AddContent(target, property, child.Elements(), component, names);
            }
        }

        private static void AddContent(object target, PropertyInfo property, IEnumerable<XElement> children, object component, Dictionary<string, object> names)
        {
            foreach (var child in children)
            {
                var value = Create(child, component, names);
                if (value == null)
                    continue;
                var current = property.GetValue(target);
                if (current is ResourceDictionary)
                    ((ResourceDictionary)current)[(string)child.Attribute(X + "Key")] = value;
                else if (current is IList)
                    ((IList)current).Add(value);
                else if (property.CanWrite)
                    property.SetValue(target, value);
            }
        }

        private static object Create(XElement element, object component, Dictionary<string, object> names)
        {
            var type = Resolve(element.Name, component);
            if (type == null || type.IsAbstract || type.GetConstructor(Type.EmptyTypes) == null)
                return null;
            var value = Activator.CreateInstance(type);
            Fill(value, element, component, names);
            return value;
        }

        private static Type Resolve(XName name, object component)
        {
            if (name.NamespaceName == Presentation)
                return PresentationNamespaces.Select(ns => typeof(XamlLoader).Assembly.GetType(ns + "." + name.LocalName))
                    .FirstOrDefault(t => t != null);
            if (!name.NamespaceName.StartsWith("clr-namespace:", StringComparison.Ordinal))
                return null;
            var fullName = name.NamespaceName.Substring("clr-namespace:".Length).Split(';')[0] + "." + name.LocalName;
            return new[] { component.GetType().Assembly, typeof(XamlLoader).Assembly }
                .Concat(AppDomain.CurrentDomain.GetAssemblies())
                .Select(a => a.GetType(fullName))
                .FirstOrDefault(t => t != null);
        }

        private static void SetMember(object target, string name, string text, object component)
        {
            var type = target.GetType();
            var eventInfo = type.GetEvent(name);
            if (eventInfo != null)
            {
                var handler = component.GetType().GetMethod(text, Members);
                if (handler == null)
                    throw new InvalidOperationException(component.GetType().Name + " has no handler " + text);
                eventInfo.AddEventHandler(target, Delegate.CreateDelegate(eventInfo.EventHandlerType, component, handler));
                return;
            }
            var property = type.GetProperty(name);
            if (property == null || !property.CanWrite)
                return;
            object value;
            if (text.StartsWith("{StaticResource ", StringComparison.Ordinal))
            {
                var key = text.Substring("{StaticResource ".Length).TrimEnd('}').Trim();
                // Keys are looked up only in the application's resources, unlike the phone's
                // parser, which first searches the Resources of the element and of its ancestors.
                if (!Application.Current.Resources.TryGetValue(key, out value))
                    throw new InvalidOperationException("No resource " + key);
            }
            else if (text.StartsWith("{", StringComparison.Ordinal))
                return;
            else
            {
                var valueType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                if (valueType == typeof(string) || valueType == typeof(object))
                    value = text;
                else if (valueType.IsEnum)
                    value = Enum.Parse(valueType, text);
                else if (valueType == typeof(Uri))
                    value = new Uri(text, UriKind.RelativeOrAbsolute);
                else if (typeof(IConvertible).IsAssignableFrom(valueType))
                    value = Convert.ChangeType(text, valueType, CultureInfo.InvariantCulture);
                else
                    return;
            }
            property.SetValue(target, value);
        }
    }
}
