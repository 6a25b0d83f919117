using System.Xml.Serialization;

namespace ControlLibrary
{
	/// <summary>
	/// One measured value Y at the time X.
	/// </summary>
	public class DatePoint
	{
		[XmlAttribute]
		public double X { get; set; }
		[XmlAttribute]
		public double Y { get; set; }

		/// <summary>
		/// A new point whose time is this one's less the offset; the value stays.
		/// </summary>
		public DatePoint CopyTranslateX(float offset)
		{
			return new DatePoint { X = X - offset, Y = Y };
		}
	}
}
