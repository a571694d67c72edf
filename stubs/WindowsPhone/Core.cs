// Stand-in of the phone for running here: the Silverlight core (dependency properties, elements,
// the application, visual states and the visual tree) that the project's files and views use.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows
{
	public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
	public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

	public class RoutedEventArgs : EventArgs { }

	public enum Visibility { Visible, Collapsed }

	public struct Point
	{
		public Point(double x, double y) { X = x; Y = y; }
		public double X, Y;
	}

	public struct DependencyPropertyChangedEventArgs
	{
		public DependencyPropertyChangedEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
		public object OldValue { get; }
		public object NewValue { get; }
	}

	public class PropertyMetadata
	{
		internal readonly object DefaultValue;
		internal readonly PropertyChangedCallback Callback;
		public PropertyMetadata(object defaultValue) : this(defaultValue, null) { }
		public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
		{
			DefaultValue = defaultValue;
			Callback = propertyChangedCallback;
		}
	}

	public class DependencyProperty
	{
		internal PropertyMetadata Metadata;
		public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
		{
			// The name, property type and owner are ignored here, so SetValue takes a value of any
			// type, while Silverlight throws for a value of the wrong type.
			return new DependencyProperty { Metadata = typeMetadata };
		}
	}

	public class DependencyObject
	{
		readonly Dictionary<DependencyProperty, object> mValues = new Dictionary<DependencyProperty, object>();

		public object GetValue(DependencyProperty dp)
		{
			return mValues.TryGetValue(dp, out object value) ? value : dp.Metadata.DefaultValue;
		}

		public void SetValue(DependencyProperty dp, object value)
		{
			object old = GetValue(dp);
			mValues[dp] = value;
			if (!Equals(old, value))
				dp.Metadata.Callback?.Invoke(this, new DependencyPropertyChangedEventArgs(old, value));
		}
	}

	public class UIElement : DependencyObject
	{
		internal UIElement VisualParent;
		public Visibility Visibility { get; set; }
		public double Opacity { get; set; } = 1;
		public Transform RenderTransform { get; set; }
		public Point RenderTransformOrigin { get; set; }
		public Projection Projection { get; set; }
		public CacheMode CacheMode { get; set; }
		public event MouseButtonEventHandler MouseLeftButtonDown, MouseLeftButtonUp;

		internal virtual IEnumerable<UIElement> VisualChildren => Enumerable.Empty<UIElement>();

		internal bool IsShown
		{
			get
			{
				UIElement top = this;
				while (top.VisualParent != null)
					top = top.VisualParent;
				return Application.Current != null && top == Application.Current.RootVisual;
			}
		}

		internal void Attach(UIElement child)
		{
			if (child == null)
				return;
			child.VisualParent = this;
			child.Joined(IsShown);
		}

		/// <summary>Refreshes the bindings below, and applies templates once the element is shown.</summary>
		internal virtual void Joined(bool shown)
		{
			foreach (UIElement child in VisualChildren.ToList())
				child.Joined(shown);
		}

		internal virtual void Tap()
		{
			var e = new MouseButtonEventArgs();
			MouseLeftButtonDown?.Invoke(this, e);
			MouseLeftButtonUp?.Invoke(this, e);
		}
	}

	public class FrameworkElement : UIElement
	{
		readonly List<BindingExpression> mBindings = new List<BindingExpression>();
		object mDataContext;
		bool mHasDataContext;
		internal Dictionary<string, object> NameScope;
		public string Name { get; set; }
		public event RoutedEventHandler Loaded;

		public object DataContext
		{
			get { return mHasDataContext ? mDataContext : (VisualParent as FrameworkElement)?.DataContext; }
			set
			{
				mDataContext = value;
				mHasDataContext = true;
				Joined(IsShown);
			}
		}

		public object FindName(string name)
		{
			for (var element = this; element != null; element = element.VisualParent as FrameworkElement)
				if (element.NameScope != null)
					return element.NameScope.TryGetValue(name, out object found) ? found : null;
			return null;
		}

		internal void Bind(BindingExpression binding)
		{
			mBindings.Add(binding);
			binding.Refresh();
		}

		/// <summary>A TwoWay binding hands the new value of the property back to its source.</summary>
		internal void PushBack(string property, object value)
		{
			foreach (BindingExpression binding in mBindings)
				if (binding.TwoWay && binding.Property.Name == property)
					binding.Push(value);
		}

		internal override void Joined(bool shown)
		{
			foreach (BindingExpression binding in mBindings)
				binding.Refresh();
			base.Joined(shown);
		}

		internal void RaiseLoaded() => Loaded?.Invoke(this, new RoutedEventArgs());
	}

	public class Application
	{
		UIElement mRootVisual;

		public Application() { Current = this; }

		public static Application Current { get; private set; }
		public ResourceDictionary Resources { get; } = new ResourceDictionary();
		public IList ApplicationLifetimeObjects { get; } = new List<object>();

		public UIElement RootVisual
		{
			get { return mRootVisual; }
			set
			{
				// This setter accepts every later value too, while Silverlight lets RootVisual be
				// set only once.
				mRootVisual = value;
				value.Joined(true);
			}
		}

		public static void LoadComponent(object component, Uri resourceLocator) => Xaml.Load(component, resourceLocator);
	}

	public class ResourceDictionary : Dictionary<object, object> { }

	public interface IApplicationService
	{
		void StartService(ApplicationServiceContext context);
		void StopService();
	}

	public class ApplicationServiceContext { }

	public class DataTemplate
	{
		internal Xml.Linq.XElement Content;
		internal object Owner;

		/// <summary>Builds one row: its elements, their handlers on the owning page, and its own names.</summary>
		public DependencyObject LoadContent()
		{
			var names = new Dictionary<string, object>();
			var root = (FrameworkElement)Xaml.Create(Content, Owner, names);
			root.NameScope = names;
			return root;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class TemplateVisualStateAttribute : Attribute
	{
		public string Name { get; set; }
		public string GroupName { get; set; }
	}

	public static class VisualStateManager
	{
		/// <summary>Records the state in the group that the class names for it; there is no template to animate.</summary>
		public static bool GoToState(Control control, string stateName, bool useTransitions)
		{
			// GoToState always records the state and gives true, even for a state that no
			// attribute on the class names, which is then filed under CommonStates; Silverlight
			// gives false when the template has no such state.
			var named = control.GetType().GetCustomAttributes<TemplateVisualStateAttribute>(true).FirstOrDefault(a => a.Name == stateName);
			control.States[named?.GroupName ?? "CommonStates"] = stateName;
			return true;
		}

		/// <summary>Stand-in only: the current state of each group, for the screen and tests.</summary>
		public static IReadOnlyDictionary<string, string> GetStates(Control control) => control.States;
	}
}

namespace System.Windows.Media
{
	public class Transform { }
	public class CompositeTransform : Transform { }
	public class Projection { }
	public class PlaneProjection : Projection
	{
		public double CenterOfRotationX { get; set; }
		public double CenterOfRotationY { get; set; }
		public double CenterOfRotationZ { get; set; }
	}
	public class CacheMode { }
	public class BitmapCache : CacheMode { }
	public class ImageSource { }

	public static class VisualTreeHelper
	{
		public static int GetChildrenCount(DependencyObject reference) => (reference as UIElement)?.VisualChildren.Count() ?? 0;
		public static DependencyObject GetChild(DependencyObject reference, int childIndex) => ((UIElement)reference).VisualChildren.ElementAt(childIndex);
		public static DependencyObject GetParent(DependencyObject reference) => (reference as UIElement)?.VisualParent;
	}
}

namespace System.Windows.Media.Imaging
{
	public class BitmapImage : ImageSource
	{
		/// <summary>Reads the picture; there is no renderer to decode it for. The stream stays open: its caller closes it.</summary>
		public void SetSource(IO.Stream streamSource)
		{
			streamSource.CopyTo(IO.Stream.Null);
		}
	}
}

namespace System.Windows.Media.Animation { internal static class NamespaceMarker { } }
namespace System.Windows.Documents { internal static class NamespaceMarker { } }
namespace System.Windows.Ink { internal static class NamespaceMarker { } }

namespace System.Windows.Input
{
	public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
	public class MouseEventArgs : RoutedEventArgs { }
	public class MouseButtonEventArgs : MouseEventArgs { }
}

namespace System.Windows.Threading
{
	public class DispatcherTimer
	{
		internal static readonly List<DispatcherTimer> Running = new List<DispatcherTimer>();
		DateTime mDue;
		public TimeSpan Interval { get; set; }
		public event EventHandler Tick;

		public void Start()
		{
			mDue = DateTime.UtcNow + Interval;
			if (!Running.Contains(this))
				Running.Add(this);
		}

		public void Stop() => Running.Remove(this);

		/// <summary>
		/// A tick comes only when the emulator pumps, after a command or while it waits, and at
		/// most once per pump however many intervals have passed, while a Silverlight timer ticks
		/// on its own as each interval ends.
		/// </summary>
		internal void Fire(DateTime now)
		{
			if (now < mDue)
				return;
			mDue = now + Interval;
			Tick?.Invoke(this, EventArgs.Empty);
		}
	}
}
