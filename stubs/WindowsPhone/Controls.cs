// Stand-in of the phone for running here: the Silverlight controls that the project's files and
// views use. They hold state and raise events; nothing is laid out or drawn.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;

namespace System.Windows.Controls
{
	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
	public delegate void TextChangedEventHandler(object sender, TextChangedEventArgs e);
	public class SelectionChangedEventArgs : RoutedEventArgs { }
	public class TextChangedEventArgs : RoutedEventArgs { }

	public class Control : FrameworkElement
	{
		internal readonly Dictionary<string, string> States = new Dictionary<string, string>();
		bool mTemplateApplied;
		protected object DefaultStyleKey { get; set; }

		public virtual void OnApplyTemplate() { }
		protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e) { }
		protected virtual void OnMouseLeftButtonUp(MouseButtonEventArgs e) { }
		protected virtual void OnMouseEnter(MouseEventArgs e) { }
		protected virtual void OnMouseLeave(MouseEventArgs e) { }

		/// <summary>
		/// Here OnApplyTemplate runs once, the first time the control joins the shown tree, and no
		/// template is ever built, so there are no template parts for it to find.
		/// </summary>
		internal override void Joined(bool shown)
		{
			base.Joined(shown);
			if (shown && !mTemplateApplied)
			{
				mTemplateApplied = true;
				OnApplyTemplate();
			}
		}

		internal override void Tap()
		{
			var e = new MouseButtonEventArgs();
			OnMouseLeftButtonDown(e);
			OnMouseLeftButtonUp(e);
			base.Tap();
		}

		internal void Hover(bool enter)
		{
			if (enter)
				OnMouseEnter(new MouseEventArgs());
			else
				OnMouseLeave(new MouseEventArgs());
		}
	}

	public class ContentControl : Control
	{
		object mContent;

		public object Content
		{
			get { return mContent; }
			set
			{
				if (mContent is UIElement old)
					old.VisualParent = null;
				mContent = value;
				Attach(value as UIElement);
			}
		}

		internal override IEnumerable<UIElement> VisualChildren => mContent is UIElement child ? new[] { child } : base.VisualChildren;
	}

	public class UIElementCollection : Collection<UIElement>
	{
		readonly UIElement mOwner;
		internal UIElementCollection(UIElement owner) { mOwner = owner; }

		protected override void InsertItem(int index, UIElement item)
		{
			base.InsertItem(index, item);
			mOwner.Attach(item);
		}
	}

	public class Panel : FrameworkElement
	{
		public Panel() { Children = new UIElementCollection(this); }
		public UIElementCollection Children { get; }
		internal override IEnumerable<UIElement> VisualChildren => Children;
	}

	public class Grid : Panel { }
	public class StackPanel : Panel { }

	public class Border : FrameworkElement
	{
		UIElement mChild;

		public UIElement Child
		{
			get { return mChild; }
			set
			{
				mChild = value;
				Attach(value);
			}
		}

		internal override IEnumerable<UIElement> VisualChildren => mChild != null ? new[] { mChild } : base.VisualChildren;
	}

	public class TextBlock : FrameworkElement
	{
		/// <summary>
		/// Text starts null here, while Silverlight's TextBlock starts with an empty string.
		/// </summary>
		public string Text { get; set; }
	}

	public class Image : FrameworkElement
	{
		public ImageSource Source { get; set; }
	}

	public class TextBox : Control
	{
		string mText = "";
		public event TextChangedEventHandler TextChanged;

		public string Text
		{
			get { return mText; }
			set
			{
				if (mText == value)
					return;
				mText = value;
				PushBack("Text", value);
				TextChanged?.Invoke(this, new TextChangedEventArgs());
			}
		}
	}

	public class Button : Primitives.ButtonBase { }

	public class ItemContainerGenerator
	{
		readonly ItemsControl mOwner;
		internal ItemContainerGenerator(ItemsControl owner) { mOwner = owner; }

		public DependencyObject ContainerFromIndex(int index) => index >= 0 && index < mOwner.Containers.Count ? mOwner.Containers[index] : null;
		public DependencyObject ContainerFromItem(object item) => ContainerFromIndex(mOwner.Items.IndexOf(item));

		public object ItemFromContainer(DependencyObject container)
		{
			int index = mOwner.Containers.IndexOf(container as UIElement);
			return index >= 0 ? mOwner.Items[index] : null;
		}
	}

	public class ItemsControl : Control
	{
		internal readonly List<UIElement> Containers = new List<UIElement>();
		IEnumerable mItemsSource;
		bool mCopying;

		public ItemsControl()
		{
			ItemContainerGenerator = new ItemContainerGenerator(this);
			Items.CollectionChanged += (s, e) => { if (!mCopying) Rebuild(); };
		}

		public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();
		public DataTemplate ItemTemplate { get; set; }
		public ItemContainerGenerator ItemContainerGenerator { get; }

		public IEnumerable ItemsSource
		{
			get { return mItemsSource; }
			set
			{
				if (value == mItemsSource)
					return;
				if (mItemsSource is INotifyCollectionChanged old)
					old.CollectionChanged -= SourceChanged;
				mItemsSource = value;
				if (value is INotifyCollectionChanged changing)
					changing.CollectionChanged += SourceChanged;
				Rebuild();
			}
		}

		void SourceChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

		/// <summary>A container for each item, as Silverlight's generator makes them.</summary>
		internal virtual void Rebuild()
		{
			mCopying = true;
			if (mItemsSource != null)
			{
				// Items is refilled from ItemsSource on each rebuild, so an item added to Items
				// directly while ItemsSource is set is dropped at once; Silverlight throws
				// instead, because Items is read-only then.
				Items.Clear();
				foreach (object item in mItemsSource)
					Items.Add(item);
			}
			mCopying = false;
			Containers.Clear();
			foreach (object item in Items)
			{
				var container = (UIElement)(IsItemItsOwnContainerOverride(item) ? item : GetContainerForItemOverride());
				PrepareContainerForItemOverride(container, item);
				Containers.Add(container);
				Attach(container);
			}
		}

		protected virtual bool IsItemItsOwnContainerOverride(object item) => item is UIElement;
		/// <summary>
		/// Silverlight's ItemsControl wraps such items in a ContentPresenter; this stub uses a
		/// ContentControl.
		/// </summary>
		protected virtual DependencyObject GetContainerForItemOverride() => new ContentControl();

		protected virtual void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			if (element is ContentControl container && element != item)
			{
				container.DataContext = item;
				container.Content = ItemTemplate != null ? ItemTemplate.LoadContent() : item;
			}
		}

		internal override IEnumerable<UIElement> VisualChildren => Containers;
	}

	public class ListBoxItem : ContentControl { }

	public class ListBox : ItemsControl
	{
		object mSelectedItem;
		public event SelectionChangedEventHandler SelectionChanged;

		public int SelectedIndex
		{
			get { return Items.IndexOf(mSelectedItem); }
			set { SelectedItem = value >= 0 && value < Items.Count ? Items[value] : null; }
		}

		/// <summary>An item that is not in the list selects nothing.</summary>
		public object SelectedItem
		{
			get { return mSelectedItem; }
			set
			{
				if (value == mSelectedItem || (value != null && !Items.Contains(value)))
					return;
				mSelectedItem = value;
				PushBack("SelectedItem", value);
				SelectionChanged?.Invoke(this, new SelectionChangedEventArgs());
			}
		}

		internal override void Rebuild()
		{
			base.Rebuild();
			if (!Items.Contains(mSelectedItem))
				SelectedItem = null;
		}

		protected override DependencyObject GetContainerForItemOverride() => new ListBoxItem();
	}
}

namespace System.Windows.Controls.Primitives
{
	public class ButtonBase : ContentControl
	{
		public event RoutedEventHandler Click;

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			OnClick();
		}

		protected virtual void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
	}

	public class ToggleButton : ButtonBase
	{
		bool? mIsChecked = false;
		public event RoutedEventHandler Checked, Unchecked;

		public bool? IsChecked
		{
			get { return mIsChecked; }
			set
			{
				if (mIsChecked == value)
					return;
				// A null value raises Unchecked here, while Silverlight raises Indeterminate for
				// it.
				mIsChecked = value;
				PushBack("IsChecked", value);
				(value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
			}
		}

		protected override void OnClick()
		{
			// A click here only switches between true and false; a three-state Silverlight toggle
			// also passes through null.
			IsChecked = IsChecked != true;
			base.OnClick();
		}
	}
}
