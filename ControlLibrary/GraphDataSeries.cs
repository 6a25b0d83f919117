using System.Collections.Generic;

namespace ControlLibrary
{
	/// <summary>
	/// A named series of points, drawn against the value axis Axes_Y[GraphIndex] of the graph.
	/// </summary>
	public class GraphDataSeries
	{
		public string Name { get; set; }
		public int GraphIndex { get; set; }
		public List<DatePoint> DatePoints { get; set; } = new List<DatePoint>();
	}
}
