// Stand-in of the phone for running here: loads a view as Application.LoadComponent does, and
// evaluates the plain forms of {Binding} and {StaticResource}.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using System.Xml.Linq;

namespace System.Windows
{
	internal static class Xaml
	{
		internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
		static readonly string[] sNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "Microsoft.Phone.Controls", "Microsoft.Phone.Shell" };
		static readonly string[] sContentProperties = { "Children", "Items", "Buttons", "Child", "Content" };
		static readonly Dictionary<XName, Type> sTypes = new Dictionary<XName, Type>();

		internal static XElement Read(Assembly assembly, string file)
		{
			using (var stream = assembly.GetManifestResourceStream(file) ?? throw new ArgumentException("no view " + file))
				return XElement.Load(stream);
		}

		internal static void Load(object component, Uri uri)
		{
			string path = uri.OriginalString;
			var names = new Dictionary<string, object>();
			if (component is FrameworkElement element)
				element.NameScope = names;
			Fill(component, Read(component.GetType().Assembly, path.Substring(path.IndexOf(";component/") + 11)), component, names);
		}

		internal static object Create(XElement element, object owner, Dictionary<string, object> names)
		{
			object created = Activator.CreateInstance(Resolve(element.Name));
			if (created is DataTemplate template)
			{
				template.Content = element.Elements().First();
				template.Owner = owner;
			}
			else
				Fill(created, element, owner, names);
			return created;
		}

		static Type Resolve(XName name)
		{
			lock (sTypes)
			{
				if (sTypes.TryGetValue(name, out Type known))
					return known;
				string ns = name.NamespaceName;
				var candidates = ns.StartsWith("clr-namespace:") ? new[] { ns.Substring(14).Split(';')[0] } : sNamespaces;
				foreach (string candidate in candidates)
					foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
						if (assembly.GetType(candidate + "." + name.LocalName) is Type type)
							return sTypes[name] = type;
				// An unknown element throws InvalidOperationException here, not the
				// XamlParseException of the phone's parser.
				throw new InvalidOperationException("unknown element " + name);
			}
		}

		/// <summary>Sets attributes, wires events to the owner's methods, and adds content and property elements.</summary>
		static void Fill(object target, XElement element, object owner, Dictionary<string, object> names)
		{
			Type type = target.GetType();
			// An attribute naming no event or writable property on the target, such as an attached
			// Grid.Row, is skipped silently, where the phone's parser applies attached properties
			// and fails on unknown names.
			foreach (XAttribute attribute in element.Attributes())
			{
				string name = attribute.Name.LocalName, value = attribute.Value;
				if (attribute.IsNamespaceDeclaration || (attribute.Name.Namespace != XNamespace.None && attribute.Name != X + "Name"))
					continue;
				if (name == "Name")
				{
					names[value] = target;
					((FrameworkElement)target).Name = value;
				}
				else if (type.GetEvent(name) is EventInfo handled)
				{
					MethodInfo method = owner.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					handled.AddEventHandler(target, Delegate.CreateDelegate(handled.EventHandlerType, owner, method));
				}
				else if (type.GetProperty(name) is PropertyInfo property && property.CanWrite)
				{
					if (value.StartsWith("{Binding"))
						((FrameworkElement)target).Bind(new BindingExpression((FrameworkElement)target, property, value));
					else
						Set(target, property, value.StartsWith("{StaticResource") ? Resource(value) : value);
				}
			}
			foreach (XElement child in element.Elements())
			{
				int dot = child.Name.LocalName.IndexOf('.');
				if (dot < 0)
				{
					Add(target, Create(child, owner, names));
					continue;
				}
				PropertyInfo property = type.GetProperty(child.Name.LocalName.Substring(dot + 1));
				foreach (XElement item in property == null ? Enumerable.Empty<XElement>() : child.Elements())
				{
					object value = Create(item, owner, names), current = property.GetValue(target);
					if (current is IDictionary dictionary)
						dictionary[(string)item.Attribute(X + "Key")] = value;
					else if (current is IList list)
						list.Add(value);
					else
						property.SetValue(target, value);
				}
			}
		}

		static void Add(object parent, object child)
		{
			foreach (string name in sContentProperties)
			{
				if (!(parent.GetType().GetProperty(name) is PropertyInfo property))
					continue;
				if (property.PropertyType != typeof(object) && property.GetValue(parent) is IList list)
					list.Add(child);
				else
					property.SetValue(parent, child);
				return;
			}
		}

		internal static object Resource(string markup)
		{
			// Only Application.Current.Resources is searched, where Silverlight first looks
			// through the Resources of the element and its ancestors.
			return Application.Current.Resources[markup.Trim().Substring(16).TrimEnd('}').Trim()];
		}

		/// <summary>Converts the value to the property's type; a value that only the phone's renderer reads is skipped.</summary>
		internal static void Set(object target, PropertyInfo property, object value)
		{
			Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
			try
			{
				if (value != null && !type.IsInstanceOfType(value))
					value = type == typeof(string) ? value.ToString() : type.IsEnum ? Enum.Parse(type, value.ToString()) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				// A value that cannot be converted leaves the property unset here, where the
				// phone's parser would throw a XamlParseException.
				return;
			}
			if (value != null || !property.PropertyType.IsValueType || type != property.PropertyType)
				property.SetValue(target, value);
		}
	}
}

namespace System.Windows.Data
{
	public interface IValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}

	/// <summary>
	/// One {Binding} of an element's property: its source is the element's DataContext, and it
	/// refreshes when an object along its path raises PropertyChanged.
	/// </summary>
	internal class BindingExpression
	{
		readonly FrameworkElement mTarget;
		readonly List<INotifyPropertyChanged> mSources = new List<INotifyPropertyChanged>();
		readonly string[] mPath = new string[0];
		readonly IValueConverter mConverter;
		readonly string mParameter;
		internal readonly PropertyInfo Property;
		internal readonly bool TwoWay;

		internal BindingExpression(FrameworkElement target, PropertyInfo property, string markup)
		{
			mTarget = target;
			Property = property;
			// Only the Path, Mode, Converter and ConverterParameter keys take effect; keys such as
			// ElementName, Source or RelativeSource, which Silverlight honours, are ignored.
			foreach (string part in markup.Substring(8, markup.Length - 9).Split(','))
			{
				string[] pair = part.Split('=', 2);
				string key = pair[0].Trim(), value = pair.Length > 1 ? pair[1].Trim() : key;
				if (pair.Length == 1 || key == "Path")
					mPath = value.Split('.', StringSplitOptions.RemoveEmptyEntries);
				else if (key == "Mode")
					TwoWay = value == "TwoWay";
				else if (key == "Converter")
					mConverter = (IValueConverter)Xaml.Resource(value);
				else if (key == "ConverterParameter")
					mParameter = value;
			}
		}

		internal void Refresh()
		{
			foreach (INotifyPropertyChanged source in mSources)
				source.PropertyChanged -= SourceChanged;
			mSources.Clear();
			object value = mTarget.DataContext;
			bool resolved = value != null;
			foreach (string name in mPath)
			{
				if (!resolved)
					break;
				if (value is INotifyPropertyChanged source)
				{
					source.PropertyChanged += SourceChanged;
					mSources.Add(source);
				}
				value = value.GetType().GetProperty(name)?.GetValue(value);
				resolved = value != null || name == mPath[mPath.Length - 1];
			}
			// As in Silverlight, the converter sees only a path that could be followed to its end.
			if (resolved && mConverter != null)
				value = mConverter.Convert(value, Property.PropertyType, mParameter, CultureInfo.CurrentCulture);
			Xaml.Set(mTarget, Property, resolved ? value : null);
		}

		void SourceChanged(object sender, PropertyChangedEventArgs e) => Refresh();

		internal void Push(object value)
		{
			object owner = mTarget.DataContext;
			for (int i = 0; i < mPath.Length - 1 && owner != null; i++)
				owner = owner.GetType().GetProperty(mPath[i])?.GetValue(owner);
			if (owner != null && mPath.Length > 0)
				owner.GetType().GetProperty(mPath[mPath.Length - 1])?.SetValue(owner, value);
		}
	}
}
