using System.Collections.Generic;

namespace ControlLibrary
{
	/// <summary>
	/// What a graph file holds: gzip over this class written by XmlSerializer.
	/// </summary>
	public class GraphFile
	{
		public string GraphTitle { get; set; }
		public List<GraphDataSeries> DataSeries { get; set; } = new List<GraphDataSeries>();
	}
}
