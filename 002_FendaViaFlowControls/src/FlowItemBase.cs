/*
 * Defines selectable items for a flow items control: a base that tracks selection, hover state and
 * an owner-set normalized offset, plus 2D and 3D variants that expose a transform for the owner to
 * drive. A left click sets IsSelected, and the change callback writes the item's data back into
 * the owner's SelectedItem through its container generator, then updates the selection visual
 * state. Visual state transitions are animated only after the template has been applied once.
 * Hover states are entered only while the item is in the main visual tree.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace FendaVia.FlowControls
{
	/// <summary>
	/// Base for items in flow controls
	/// </summary>
	[TemplateVisualState(GroupName="SelectionStates", Name="Selected")]
	[TemplateVisualState(GroupName="MouseStates", Name="MouseOver")]
	[TemplateVisualState(GroupName="MouseStates", Name="MouseOut")]
	[TemplateVisualState(GroupName="SelectionStates", Name="Unselected")]
	public class FlowItemBase : ContentControl
	{
		#region Control inits

		/// <summary>
		/// The selection callback uses this to reach the owning control; while it is null,
		/// selecting changes only the visual state.
		/// </summary>
		public static readonly DependencyProperty OwnerProperty = DependencyProperty.Register("Owner", typeof(FlowItemsControlBase), typeof(FlowItemBase), new PropertyMetadata(null));

		/// <summary>
		/// Stays false until the first OnApplyTemplate finishes, so the first selection state is
		/// applied without transitions.
		/// </summary>
		private bool _templateApplied;

		/// <summary>
		/// A plain field with no change notification, so nothing reacts when it changes; the owner
		/// must read and set it.
		/// </summary>
		double relativeZIndex;
		/// <summary>
		/// Z-Index of the item, must be updated manually
		/// </summary>
		public double RelativeZIndex
		{
			get { return relativeZIndex; }
			set { relativeZIndex = value; }
		}

		/// <summary>
		/// Reference to the owner
		/// </summary>
		public FlowItemsControlBase Owner
		{
			get { return (FlowItemsControlBase)GetValue(OwnerProperty); }
			set { SetValue(OwnerProperty, value); }
		}

		/// <summary>
		/// OnApplyTemplate override
		/// </summary>
		public override void OnApplyTemplate()
		{
			base.OnApplyTemplate();

			// Runs before the flag is set, so an item that is already selected jumps straight to
			// Selected instead of animating into it.
			UpdateSelectionVisualState();

			_templateApplied = true;
		}

		void UpdateSelectionVisualState()
		{
			VisualStateManager.GoToState(this, IsSelected ? "Selected" : "Unselected", _templateApplied);
		}
		
		/// <summary>
		/// Is selected DP
		/// </summary>
		public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register("IsSelected", typeof(bool), typeof(FlowItemBase), new PropertyMetadata(false, (s,a) =>
			{
				var thisItem = s as FlowItemBase;
				if (thisItem != null)
				{
					// Only selection is pushed to the owner; clearing IsSelected changes just the
					// visual state. ItemFromContainer maps this container back to its data item.
					if (thisItem.IsSelected && thisItem.Owner != null)
					{
						thisItem.Owner.SelectedItem = thisItem.Owner.ItemContainerGenerator.ItemFromContainer(thisItem);
					}

					thisItem.UpdateSelectionVisualState();
				}

			}));
		/// <summary>
		/// Is selected
		/// </summary>
		public bool IsSelected
		{
			get { return (bool)GetValue(IsSelectedProperty); }
			set { SetValue(IsSelectedProperty, value); }
		}


		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			// Setting true on an item that is already selected does not change the value, so the
			// callback does not run again.
			IsSelected = true;
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
		}

		protected override void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseEnter(e);

			// Hover states are skipped for items outside the main visual tree.
			if (VisualTreeHelperEx.IsInMainVisualTree(this))
				VisualStateManager.GoToState(this, "MouseOver", true);
		}

		protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
		{
			base.OnMouseLeave(e);

			if (VisualTreeHelperEx.IsInMainVisualTree(this))
				VisualStateManager.GoToState(this, "MouseOut", true);
		}

		/// <summary>
		/// Normalized offset, handled by the owner
		/// </summary>
		public double NormalizedOffset
		{
			get { return (double)GetValue(NormalizedOffsetProperty); }
			set { SetValue(NormalizedOffsetProperty, value); }
		}

		/// <summary>
		/// Normalized offset
		/// </summary>
		public static readonly DependencyProperty NormalizedOffsetProperty =
			DependencyProperty.Register("NormalizedOffset", typeof(double), typeof(FlowItemBase), new PropertyMetadata(0d));

		#endregion
	}


	/// <summary>
	/// FlowItem2D base. Implements IFlowItem2D
	/// </summary>
	public class FlowItem2D : FlowItemBase, IFlowItem2D
	{
		/// <summary>
		/// Created once per item and exposed through Transform2D, so the owner changes its values
		/// in place rather than replacing it.
		/// </summary>
		readonly CompositeTransform _compositeTransform = new CompositeTransform();

		public FlowItem2D()
		{
			DefaultStyleKey = typeof(FlowItem2D);
			RenderTransform = _compositeTransform;
			// Puts the origin at the item's center, so scaling and rotation pivot around the
			// middle.
			RenderTransformOrigin = new Point(0.5, 0.5);
			// Caches the rendered item as a bitmap, so changing the transform does not re-render
			// its content.
			CacheMode = new BitmapCache();
		}

		/// <summary>
		/// Composite transform
		/// </summary>
		public CompositeTransform Transform2D
		{
			get { return _compositeTransform; }
		}

		/// <summary>
		/// Explicit interface member that forwards to the element's own Opacity.
		/// </summary>
		double IFlowItem2D.Opacity
		{
			get { return base.Opacity; }
			set { base.Opacity = value; }
		}
	}

	/// <summary>
	/// FlowItem3D base. Implements IFlowItem3D
	/// </summary>
	public class FlowItem3D : FlowItemBase, IFlowItem3D
	{
		/// <summary>
		/// Rotation pivots on the item's center, and CenterOfRotationZ of 0 keeps the pivot in the
		/// item's own plane.
		/// </summary>
		readonly PlaneProjection _planeProjection = new PlaneProjection()
			{
				CenterOfRotationX = 0.5,
				CenterOfRotationY = 0.5,
				CenterOfRotationZ = 0
			};

		public FlowItem3D()
		{
			DefaultStyleKey = typeof(FlowItem3D);
			Projection = _planeProjection;
			CacheMode = new BitmapCache();
		}

		/// <summary>
		/// Plane projection
		/// </summary>
		public PlaneProjection Transform3D
		{
			get { return _planeProjection; }
		}

		double IFlowItem3D.Opacity
		{
			get { return base.Opacity; }
			set { base.Opacity = value; }
		}

	}
}
