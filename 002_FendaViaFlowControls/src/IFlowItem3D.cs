using System.Windows.Media;

namespace FendaVia.FlowControls
{
	/// <summary>
	/// A flow item that the owner moves with a 3D projection
	/// </summary>
	public interface IFlowItem3D
	{
		/// <summary>
		/// Plane projection
		/// </summary>
		PlaneProjection Transform3D { get; }

		/// <summary>
		/// Opacity
		/// </summary>
		double Opacity { get; set; }
	}
}
