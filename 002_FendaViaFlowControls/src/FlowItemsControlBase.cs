using System;
using System.Windows;
using System.Windows.Controls;

namespace FendaVia.FlowControls
{
	/// <summary>
	/// Base for flow controls: an items control whose containers are flow items
	/// </summary>
	public class FlowItemsControlBase : ItemsControl
	{
		/// <summary>
		/// Selected item DP; when it changes, each container is selected when its item is the selected one
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(FlowItemsControlBase), new PropertyMetadata(null, (s, a) =>
			{
				var owner = (FlowItemsControlBase)s;
				foreach (var item in owner.Items)
				{
					var container = owner.ItemContainerGenerator.ContainerFromItem(item) as FlowItemBase;
					if (container != null)
						container.IsSelected = Equals(item, a.NewValue);
				}
			}));

		/// <summary>
		/// Selected data item
		/// </summary>
		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		/// <summary>
		/// An item that is a flow item is its own container
		/// </summary>
		protected override bool IsItemItsOwnContainerOverride(object item)
		{
			return item is FlowItemBase;
		}

		/// <summary>
		/// Any other item gets a FlowItem2D
		/// </summary>
		protected override DependencyObject GetContainerForItemOverride()
		{
			return new FlowItem2D();
		}

		/// <summary>
		/// Hands this control to the container as its owner
		/// </summary>
		protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
		{
			base.PrepareContainerForItemOverride(element, item);
			((FlowItemBase)element).Owner = this;
		}
	}
}
