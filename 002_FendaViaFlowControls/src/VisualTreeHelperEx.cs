using System.Windows;
using System.Windows.Media;

namespace FendaVia.FlowControls
{
	/// <summary>
	/// Visual tree helpers
	/// </summary>
	public static class VisualTreeHelperEx
	{
		/// <summary>
		/// True when the element's visual parents lead up to the application's root visual
		/// </summary>
		public static bool IsInMainVisualTree(DependencyObject element)
		{
			var root = Application.Current == null ? null : Application.Current.RootVisual;
			for (var current = element; current != null; current = VisualTreeHelper.GetParent(current))
			{
				if (current == root)
					return true;
			}
			return false;
		}
	}
}
