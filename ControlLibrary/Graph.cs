using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ControlLibrary
{
	/// <summary>
	/// Draws data series against one time axis and one or more value axes, with a title, a legend
	/// and cursors that follow the mouse pointer. One drawing serves the screen, the clipboard and
	/// the printer.
	/// </summary>
	public class Graph : UserControl
	{
		/// <summary>
		/// A series takes its colour from this palette by its position in DataSeries.
		/// </summary>
		static readonly Color[] Palette = { Color.Red, Color.LimeGreen, Color.DodgerBlue, Color.Orange, Color.Magenta, Color.Gold };
		/// <summary>
		/// The width that the scale of each value axis takes left of the plot.
		/// </summary>
		const int ScaleWidth = 60;
		/// <summary>
		/// The index that DrawScale, DrawAcross and DrawLabel take for the time axis; value axes go by
		/// their own index.
		/// </summary>
		const int TimeAxis = -1;

		private string m_title;
		private string[] m_legend = new string[0];
		private Point? m_pointer;
		private Point m_dragStart;
		private bool m_showTimeCursors;
		private bool m_showTimeCursorsOnAxis;
		private bool m_showValueCursors;
		private bool m_showValueCursorsOnAxis;

		public Graph()
		{
			DoubleBuffered = true;
			ResizeRedraw = true;
			Axis_X = NewAxis();
			Axes_Y.Add(NewAxis());
		}

		public string GraphTitle { get { return m_title; } set { m_title = value; Invalidate(); } }
		public List<GraphDataSeries> DataSeries { get; } = new List<GraphDataSeries>();
		public GraphAxis Axis_X { get; }
		public List<GraphAxis> Axes_Y { get; } = new List<GraphAxis>();
		/// <summary>
		/// While true, dragging the graph with the left mouse button moves it within its parent.
		/// </summary>
		public bool Moveable { get; set; } = true;
		public bool ShowTimeCursors { get { return m_showTimeCursors; } set { m_showTimeCursors = value; Invalidate(); } }
		public bool ShowTimeCursorsOnAxis { get { return m_showTimeCursorsOnAxis; } set { m_showTimeCursorsOnAxis = value; Invalidate(); } }
		public bool ShowValueCursors { get { return m_showValueCursors; } set { m_showValueCursors = value; Invalidate(); } }
		public bool ShowValueCursorsOnAxis { get { return m_showValueCursorsOnAxis; } set { m_showValueCursorsOnAxis = value; Invalidate(); } }

		/// <summary>
		/// Every change of an axis, its range above all, redraws the graph.
		/// </summary>
		private GraphAxis NewAxis()
		{
			var axis = new GraphAxis();
			axis.PropertyChanged += (sender, e) => Invalidate();
			return axis;
		}

		public void UpdateGraph()
		{
			Invalidate();
		}

		/// <summary>
		/// The legend shows the series' names as they are when this is called.
		/// </summary>
		public void UpdateLegend()
		{
			m_legend = DataSeries.Select(series => series.Name).ToArray();
			Invalidate();
		}

		/// <summary>
		/// Reads the whole file before it changes anything, so a file that fails to load throws
		/// and leaves the graph as it was. The axes stay with their locks, and a value axis is
		/// added for each GraphIndex that has none.
		/// </summary>
		public void LoadFromFile(string path)
		{
			GraphFile file;
			using (var stream = new GZipStream(File.OpenRead(path), CompressionMode.Decompress))
			{
				file = (GraphFile)new XmlSerializer(typeof(GraphFile)).Deserialize(stream);
			}
			GraphTitle = file.GraphTitle;
			DataSeries.Clear();
			DataSeries.AddRange(file.DataSeries);
			foreach (var series in DataSeries)
			{
				while (Axes_Y.Count <= series.GraphIndex)
				{
					Axes_Y.Add(NewAxis());
				}
			}
			UpdateLegend();
			ZoomFitWindow();
		}

		#region View
		public void ZoomFitX()
		{
			Fit(Axis_X, DataSeries.SelectMany(series => series.DatePoints).Select(point => point.X));
		}
		public void ZoomFitY()
		{
			for (int i = 0; i < Axes_Y.Count; ++i)
			{
				Fit(Axes_Y[i], DataSeries.Where(series => series.GraphIndex == i).SelectMany(series => series.DatePoints).Select(point => point.Y));
			}
		}
		public void ZoomFitWindow()
		{
			ZoomFitX();
			ZoomFitY();
		}
		/// <summary>
		/// Narrows the visible time range by pu of its width about its centre; a negative pu widens it.
		/// </summary>
		public void ZoomHorizontallyPu(double pu)
		{
			double centre = (Axis_X.RangeMin + Axis_X.RangeMax) / 2;
			double half = (Axis_X.RangeMax - Axis_X.RangeMin) * (1 - pu) / 2;
			SetRange(Axis_X, centre - half, centre + half);
		}
		/// <summary>
		/// Moves the visible time range by pu of its width, to later times when pu is positive.
		/// </summary>
		public void PanHorizontallyPu(double pu)
		{
			double shift = (Axis_X.RangeMax - Axis_X.RangeMin) * pu;
			SetRange(Axis_X, Axis_X.RangeMin + shift, Axis_X.RangeMax + shift);
		}

		/// <summary>
		/// Spans the axis over the values. With no values, or all of them equal, the range is one
		/// wide about them, so that it stays usable.
		/// </summary>
		private static void Fit(GraphAxis axis, IEnumerable<double> values)
		{
			double min = values.DefaultIfEmpty(0).Min();
			double max = values.DefaultIfEmpty(0).Max();
			if (min == max)
			{
				min -= 0.5;
				max += 0.5;
			}
			SetRange(axis, min, max);
		}

		/// <summary>
		/// A locked axis keeps its range.
		/// </summary>
		private static void SetRange(GraphAxis axis, double min, double max)
		{
			if (axis.IsLocked) { return; }
			axis.RangeMin = min;
			axis.RangeMax = max;
		}
		#endregion

		#region Copy and print
		/// <summary>
		/// Puts the graph on the clipboard as an image at the control's size.
		/// </summary>
		public void CopyToClipboard()
		{
			Clipboard.SetImage(Picture(false));
		}
		public void CopyToClipboardPrinterFriendly()
		{
			Clipboard.SetImage(Picture(true));
		}
		public void Print()
		{
			Print(false);
		}
		public void PrintPrinterFriendly()
		{
			Print(true);
		}

		/// <summary>
		/// Prints the graph, scaled into the margins, on one landscape page of the default printer
		/// without a dialog. The page gets the picture that the clipboard gets, so that its text
		/// stays where the screen shows it whatever the printer's units.
		/// </summary>
		private void Print(bool printerFriendly)
		{
			using (var document = new PrintDocument { PrintController = new StandardPrintController() })
			{
				document.DefaultPageSettings.Landscape = true;
				document.PrintPage += (sender, e) =>
				{
					Rectangle margins = e.MarginBounds;
					float scale = Math.Min((float)margins.Width / ClientSize.Width, (float)margins.Height / ClientSize.Height);
					using (Bitmap picture = Picture(printerFriendly))
					{
						e.Graphics.DrawImage(picture, margins.Left, margins.Top, ClientSize.Width * scale, ClientSize.Height * scale);
					}
				};
				document.Print();
			}
		}

		/// <summary>
		/// The graph drawn into an image at the control's size.
		/// </summary>
		private Bitmap Picture(bool printerFriendly)
		{
			var bitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
			using (var g = Graphics.FromImage(bitmap))
			{
				Draw(g, printerFriendly);
			}
			return bitmap;
		}
		#endregion

		#region Mouse
		protected override void OnMouseDown(MouseEventArgs e)
		{
			m_dragStart = e.Location;
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Drags a Moveable graph with the left button, and lets the cursors follow the pointer.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (Moveable && e.Button == MouseButtons.Left)
			{
				Location = new Point(Left + e.X - m_dragStart.X, Top + e.Y - m_dragStart.Y);
			}
			m_pointer = e.Location;
			if (ShowTimeCursors || ShowTimeCursorsOnAxis || ShowValueCursors || ShowValueCursorsOnAxis)
			{
				Invalidate();
			}
			base.OnMouseMove(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			m_pointer = null;
			Invalidate();
			base.OnMouseLeave(e);
		}
		#endregion

		#region Drawing
		protected override void OnPaint(PaintEventArgs e)
		{
			Draw(e.Graphics, false);
			base.OnPaint(e);
		}

		/// <summary>
		/// Paints the whole graph at the control's size: on a dark ground, or printer friendly
		/// with dark ink on white.
		/// </summary>
		private void Draw(Graphics g, bool printerFriendly)
		{
			Color ink = printerFriendly ? Color.Black : Color.Gainsboro;
			var plot = Rectangle.FromLTRB(ScaleWidth * Axes_Y.Count, 2 * Font.Height, ClientSize.Width - Font.Height, ClientSize.Height - 2 * Font.Height);
			using (var ground = new SolidBrush(printerFriendly ? Color.White : Color.Black))
			using (var inkBrush = new SolidBrush(ink))
			using (var pen = new Pen(ink))
			using (var grid = new Pen(printerFriendly ? Color.LightGray : Color.DimGray))
			using (var centred = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
			{
				g.FillRectangle(ground, ClientRectangle);
				g.DrawString(GraphTitle, Font, inkBrush, new RectangleF(0, 0, ClientSize.Width, plot.Top), centred);
				if (plot.Width <= 0 || plot.Height <= 0) { return; }
				DrawScale(g, plot, Axis_X, TimeAxis, grid, inkBrush);
				for (int i = 0; i < Axes_Y.Count; ++i)
				{
					DrawScale(g, plot, Axes_Y[i], i, grid, inkBrush);
					g.DrawLine(pen, plot.Left - i * ScaleWidth, plot.Top, plot.Left - i * ScaleWidth, plot.Bottom);
				}
				g.DrawRectangle(pen, plot);
				DrawSeries(g, plot);
				for (int i = 0; i < m_legend.Length; ++i)
				{
					using (var brush = new SolidBrush(Palette[i % Palette.Length]))
					{
						g.DrawString(m_legend[i], Font, brush, plot.Left + 4, plot.Top + 4 + i * Font.Height);
					}
				}
				if (m_pointer is Point p && plot.Contains(p))
				{
					double time = (double)(p.X - plot.Left) / plot.Width;
					double value = (double)(plot.Bottom - p.Y) / plot.Height;
					if (ShowTimeCursors) { DrawAcross(g, plot, pen, TimeAxis, time); }
					if (ShowTimeCursorsOnAxis) { DrawLabel(g, plot, Axis_X, TimeAxis, time, inkBrush, ground); }
					if (ShowValueCursors) { DrawAcross(g, plot, pen, 0, value); }
					for (int i = 0; ShowValueCursorsOnAxis && i < Axes_Y.Count; ++i)
					{
						DrawLabel(g, plot, Axes_Y[i], i, value, inkBrush, ground);
					}
				}
			}
		}

		/// <summary>
		/// Each series as a line through its points, clipped to the plot, against its own value axis.
		/// </summary>
		private void DrawSeries(Graphics g, Rectangle plot)
		{
			GraphicsState state = g.Save();
			g.IntersectClip(plot);
			for (int i = 0; i < DataSeries.Count; ++i)
			{
				GraphAxis axis = Axes_Y[DataSeries[i].GraphIndex];
				PointF[] points = DataSeries[i].DatePoints.Select(point => new PointF(
					AcrossX(plot, (point.X - Axis_X.RangeMin) / (Axis_X.RangeMax - Axis_X.RangeMin)),
					UpY(plot, (point.Y - axis.RangeMin) / (axis.RangeMax - axis.RangeMin)))).ToArray();
				if (points.Length > 1)
				{
					using (var pen = new Pen(Palette[i % Palette.Length], 2))
					{
						g.DrawLines(pen, points);
					}
				}
			}
			g.Restore(state);
		}

		/// <summary>
		/// Labels the ends of the axis and its grid lines, at most MaxNumberOfGridLines of them,
		/// evenly spaced.
		/// </summary>
		private void DrawScale(Graphics g, Rectangle plot, GraphAxis axis, int index, Pen grid, Brush ink)
		{
			uint lines = axis.MaxNumberOfGridLines;
			for (uint i = 0; i <= lines + 1; ++i)
			{
				double share = (double)i / (lines + 1);
				if (i > 0 && i <= lines)
				{
					DrawAcross(g, plot, grid, index, share);
				}
				DrawLabel(g, plot, axis, index, share, ink, null);
			}
		}

		/// <summary>
		/// The column at share of the plot's width from its left, and the row at share of its
		/// height from its bottom.
		/// </summary>
		private static float AcrossX(Rectangle plot, double share)
		{
			return plot.Left + (float)(share * plot.Width);
		}
		private static float UpY(Rectangle plot, double share)
		{
			return plot.Bottom - (float)(share * plot.Height);
		}

		/// <summary>
		/// A line across the plot at share of the time axis (upright), or of the value axes (level).
		/// </summary>
		private static void DrawAcross(Graphics g, Rectangle plot, Pen pen, int index, double share)
		{
			if (index == TimeAxis)
			{
				float x = AcrossX(plot, share);
				g.DrawLine(pen, x, plot.Top, x, plot.Bottom);
			}
			else
			{
				float y = UpY(plot, share);
				g.DrawLine(pen, plot.Left, y, plot.Right, y);
			}
		}

		/// <summary>
		/// Writes the axis's value at share of its range (0 at RangeMin, 1 at RangeMax) under the
		/// plot for the time axis, or left of its own scale for a value axis; on the ground brush,
		/// when one is given, so that it stands out from the scale's labels.
		/// </summary>
		private void DrawLabel(Graphics g, Rectangle plot, GraphAxis axis, int index, double share, Brush ink, Brush ground)
		{
			string text = (axis.RangeMin + (axis.RangeMax - axis.RangeMin) * share).ToString("G5");
			SizeF size = g.MeasureString(text, Font);
			var at = index == TimeAxis
				? new PointF(AcrossX(plot, share) - size.Width / 2, plot.Bottom + 2)
				: new PointF(plot.Left - index * ScaleWidth - 2 - size.Width, UpY(plot, share) - size.Height / 2);
			if (ground != null)
			{
				g.FillRectangle(ground, new RectangleF(at, size));
			}
			g.DrawString(text, Font, ink, at);
		}
		#endregion
	}
}
