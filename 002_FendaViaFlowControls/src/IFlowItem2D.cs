using System.Windows.Media;

namespace FendaVia.FlowControls
{
	/// <summary>
	/// A flow item that the owner moves with a 2D transform
	/// </summary>
	public interface IFlowItem2D
	{
		/// <summary>
		/// Composite transform
		/// </summary>
		CompositeTransform Transform2D { get; }

		/// <summary>
		/// Opacity
		/// </summary>
		double Opacity { get; set; }
	}
}
