// Stand-in for Xamarin.Forms.Xaml: loads a page's XAML at run time with reflection (the build step in
// Xamarin.Forms.targets hands each page its XAML text): elements by namespace, attributes to properties
// and to the page's event handlers, property elements, content properties, x:Name, {Binding} and DataTemplate.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly | AttributeTargets.Module)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        /// <summary>
        /// The option argument is dropped and the stub has no property to hold it, unlike
        /// Xamarin.Forms, whose attribute keeps it in a XamlCompilationOptions property.
        /// </summary>
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }

    public static class Extensions
    {
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2009/xaml";
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static TXaml LoadFromXaml<TXaml>(this TXaml view, string xaml)
        {
            Fill(view, XDocument.Parse(xaml).Root, view);
            return view;
        }

        static object Create(XElement element, object root)
        {
            if (element.Name.LocalName == nameof(DataTemplate))
                return new DataTemplate(() => Create(element.Elements().Single(), root));
            var ns = element.Name.NamespaceName;
            Type type;
            if (ns.StartsWith("clr-namespace:"))
            {
                var parts = ns.Substring(14).Split(';');
                var assembly = parts.Length > 1 ? Assembly.Load(parts[1].Substring(9)) : root.GetType().Assembly;
                type = assembly.GetType(parts[0] + "." + element.Name.LocalName, true);
            }
            else type = typeof(Element).Assembly.GetType("Xamarin.Forms." + element.Name.LocalName, true);
            var instance = Activator.CreateInstance(type);
            Fill(instance, element, root);
            return instance;
        }

        static void Fill(object target, XElement element, object root)
        {
            foreach (var attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration && a.Name != X + "Class"))
            {
                if (attribute.Name == X + "Name")
                {
                    ((Element)target).StyleId = attribute.Value;
                    root.GetType().GetField(attribute.Value, Members)?.SetValue(root, target);
                }
                else Set(target, attribute.Name.LocalName, attribute.Value, root);
            }
            foreach (var child in element.Elements())
            {
                var dot = child.Name.LocalName.IndexOf('.');
                var name = dot < 0 ? target.GetType().GetCustomAttribute<ContentPropertyAttribute>()?.Name : child.Name.LocalName.Substring(dot + 1);
                var property = name == null ? null : target.GetType().GetProperty(name);
                foreach (var value in dot < 0 ? new[] { Create(child, root) } : child.Elements().Select(e => Create(e, root)).ToArray())
                {
                    var current = property?.GetValue(target);
                    if (property != null && !(current is IList)) property.SetValue(target, value);
                    else ((IList)(current ?? target)).Add(value);
                }
            }
        }

        static void Set(object target, string name, string value, object root)
        {
            var type = target.GetType();
            var handler = type.GetEvent(name);
            if (handler != null)
            {
                var method = root.GetType().GetMethod(value, Members) ?? throw new MissingMethodException(root.GetType().Name, value);
                handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, root, method));
                return;
            }
            var property = type.GetProperty(name) ?? throw new MissingMemberException(type.Name, name);
            // Unlike Xamarin.Forms, "{Binding Path=Name}" here takes "Path=Name" as the whole
            // path, and a Thickness takes only one number, so a value like "10,20", which
            // Xamarin.Forms reads as horizontal and vertical values, makes double.Parse throw.
            if (value.StartsWith("{Binding"))
                ((BindableObject)target).SetBinding(name, value.Substring(8).Trim(' ', '}'));
            else if (property.PropertyType.IsEnum)
                property.SetValue(target, Enum.Parse(property.PropertyType, value));
            else if (property.PropertyType == typeof(Color))
                property.SetValue(target, value.StartsWith("#") ? Color.FromHex(value) : typeof(Color).GetField(value).GetValue(null));
            else if (property.PropertyType == typeof(Thickness))
                property.SetValue(target, new Thickness(double.Parse(value, CultureInfo.InvariantCulture)));
            else
                property.SetValue(target, Convert.ChangeType(value, property.PropertyType, CultureInfo.InvariantCulture));
        }
    }
}
