/*
 * Exercises the Graph control headless through its public members, reflection into its protected
 * mouse handlers, and images drawn with DrawToBitmap. Most tests start from Load, which gzips the
 * Bench document, writes it to a temporary file and opens it through LoadFromFile, so the two
 * series, two value axes and fitted ranges of that document are the shared starting point.
 */
using ControlLibrary;
using GraphViewer;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// Windows Forms wants one control at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	public class GraphTests
	{
		/// <summary>
		/// Temperature has three points on axis 0 and Pressure one point on axis 1, which makes
		/// Pressure's fit fall into the equal-values case.
		/// </summary>
		const string Bench = @"<?xml version=""1.0""?>
<GraphFile>
  <GraphTitle>Bench</GraphTitle>
  <DataSeries>
    <GraphDataSeries>
      <Name>Temperature</Name>
      <GraphIndex>0</GraphIndex>
      <DatePoints><DatePoint X=""10"" Y=""20"" /><DatePoint X=""20"" Y=""25"" /><DatePoint X=""30"" Y=""30"" /></DatePoints>
    </GraphDataSeries>
    <GraphDataSeries>
      <Name>Pressure</Name>
      <GraphIndex>1</GraphIndex>
      <DatePoints><DatePoint X=""20"" Y=""1000"" /></DatePoints>
    </GraphDataSeries>
  </DataSeries>
</GraphFile>";

		static byte[] Gzip(string text)
		{
			using (var stream = new MemoryStream())
			{
				// The gzip stream is disposed before ToArray so that its footer is written into
				// the memory stream.
				using (var gzip = new GZipStream(stream, CompressionMode.Compress))
				{
					gzip.Write(Encoding.UTF8.GetBytes(text), 0, Encoding.UTF8.GetByteCount(text));
				}
				return stream.ToArray();
			}
		}

		static void LoadFrom(Graph graph, byte[] data)
		{
			string path = Path.GetTempFileName();
			try
			{
				File.WriteAllBytes(path, data);
				graph.LoadFromFile(path);
			}
			finally
			{
				// The temporary file is removed even when LoadFromFile throws.
				File.Delete(path);
			}
		}

		static Graph Load()
		{
			var graph = new Graph { Size = new Size(600, 400) };
			LoadFrom(graph, Gzip(Bench));
			return graph;
		}

		static Bitmap Picture(Graph graph)
		{
			var bitmap = new Bitmap(graph.Width, graph.Height);
			// DrawToBitmap paints through OnPaint, so the image shows the screen colours:
			// Gainsboro ink on black.
			graph.DrawToBitmap(bitmap, new Rectangle(Point.Empty, graph.Size));
			return bitmap;
		}

		static byte[] Png(Graph graph)
		{
			using (var stream = new MemoryStream())
			{
				Picture(graph).Save(stream, ImageFormat.Png);
				return stream.ToArray();
			}
		}

		/// <summary>
		/// Sends a mouse event through the control's own handler, as a real pointer would.
		/// </summary>
		static void Mouse(Graph graph, string handler, MouseButtons button, int x, int y)
		{
			// OnMouseDown, OnMouseMove and OnMouseLeave are protected, so they are found on
			// Control by name and called with a MouseEventArgs of zero clicks and zero wheel
			// delta.
			typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(graph, new object[] { new MouseEventArgs(button, 0, x, y, 0) });
		}

		static double[] Range(GraphAxis axis)
		{
			return new[] { axis.RangeMin, axis.RangeMax };
		}

		[Fact]
		public void OpenShowsTheFileFitted()
		{
			var graph = Load();
			Assert.Equal("Bench", graph.GraphTitle);
			Assert.Equal(new[] { "Temperature", "Pressure" }, graph.DataSeries.Select(series => series.Name));
			Assert.Equal(new[] { 10.0, 20, 20, 25, 30, 30 }, graph.DataSeries[0].DatePoints.SelectMany(point => new[] { point.X, point.Y }));
			Assert.Equal(2, graph.Axes_Y.Count);
			Assert.Equal(new[] { 10.0, 30 }, Range(graph.Axis_X));
			Assert.Equal(new[] { 20.0, 30 }, Range(graph.Axes_Y[0]));
			// The lone point of Pressure still gives its axis a usable width.
			Assert.Equal(new[] { 999.5, 1000.5 }, Range(graph.Axes_Y[1]));
			// The middle point of Temperature lies at the centre of the plot, which has a 60 px
			// scale for each value axis at its left and two lines of text above and below.
			var plot = Rectangle.FromLTRB(120, 2 * graph.Font.Height, graph.Width - graph.Font.Height, graph.Height - 2 * graph.Font.Height);
			// Temperature's middle point (20, 25) lies halfway along the time range 10 to 30 and
			// the value range 20 to 30, so it lands at the plot's centre; the plot starts at 120
			// because each of the two value axes takes 60 px, and the first series is drawn in
			// Red.
			Assert.Equal(Color.Red.ToArgb(), Picture(graph).GetPixel(plot.Left + plot.Width / 2, plot.Bottom - plot.Height / 2).ToArgb());
		}

		[Fact]
		public void AFileThatFailsToLoadThrowsAndKeepsTheGraph()
		{
			var graph = Load();
			// Plain XML without gzip fails in decompression, and a gzipped document with another
			// root fails in XmlSerializer; both fail before the graph is changed.
			Assert.ThrowsAny<Exception>(() => LoadFrom(graph, Encoding.UTF8.GetBytes(Bench)));
			Assert.ThrowsAny<Exception>(() => LoadFrom(graph, Gzip("<Other/>")));
			Assert.Equal("Bench", graph.GraphTitle);
			Assert.Equal(new[] { "Temperature", "Pressure" }, graph.DataSeries.Select(series => series.Name));
		}

		[Fact]
		public void AxisEditsReachTheGraphUnlessLocked()
		{
			var graph = Load();
			// Invalidate raises Invalidated only once the control has a handle, so the redraw
			// count needs it created.
			graph.CreateControl();
			int redraws = 0;
			graph.Invalidated += (sender, e) => ++redraws;
			var axis = new AxisWrapper(graph.Axis_X);
			axis.Max = 40;
			Assert.Equal(40, graph.Axis_X.RangeMax);
			Assert.NotEqual(0, redraws);
			axis.Locked = true;
			axis.Min = 0;
			axis.Max = 50;
			axis.GridLines = 1;
			// The test expects that with Locked set the wrapper passes no further edits to the
			// axis, so the range keeps the earlier max of 40 and the grid lines stay at the
			// default of 5.
			Assert.Equal(new[] { 10.0, 40 }, Range(graph.Axis_X));
			Assert.Equal(5u, graph.Axis_X.MaxNumberOfGridLines);
		}

		[Fact]
		public void ARenamedSeriesChangesTheLegend()
		{
			var graph = Load();
			byte[] before = Png(graph);
			graph.DataSeries[1].Name = "Renamed";
			// UpdateGraph only repaints the names stored at the last UpdateLegend; the renamed
			// legend appears only after UpdateLegend.
			graph.UpdateGraph();
			graph.UpdateLegend();
			Assert.NotEqual(before, Png(graph));
		}

		[Fact]
		public void TranslateTimeAxisSubtractsTheOffset()
		{
			var graph = Load();
			foreach (var series in graph.DataSeries)
			{
				for (var i = 0; i < series.DatePoints.Count; ++i)
				{
					series.DatePoints[i] = series.DatePoints[i].CopyTranslateX(1.5f);
				}
			}
			// Each X drops by 1.5, so the data spans 8.5 to 28.5 and only the times change.
			graph.ZoomFitX();
			Assert.Equal(new[] { 28.5, 30, 18.5, 1000 }, graph.DataSeries.Select(series => series.DatePoints.Last()).SelectMany(point => new[] { point.X, point.Y }));
			Assert.Equal(new[] { 8.5, 28.5 }, Range(graph.Axis_X));
		}

		[Fact]
		public void FitsSpanTheDataAndLeaveALockedAxis()
		{
			var graph = Load();
			graph.Axes_Y[1].IsLocked = true;
			graph.Axes_Y[1].RangeMax = 5000;
			graph.Axes_Y[0].RangeMin = -100;
			graph.PanHorizontallyPu(0.5);
			graph.ZoomFitX();
			Assert.Equal(new[] { 10.0, 30 }, Range(graph.Axis_X));
			Assert.Equal(-100, graph.Axes_Y[0].RangeMin);
			graph.ZoomFitY();
			Assert.Equal(new[] { 20.0, 30 }, Range(graph.Axes_Y[0]));
			// Setting RangeMax directly bypasses the lock, but ZoomFitY leaves the locked axis
			// alone, so its 999.5 from loading stays with the new 5000.
			Assert.Equal(new[] { 999.5, 5000 }, Range(graph.Axes_Y[1]));
			graph.Axes_Y[0].RangeMin = -100;
			graph.PanHorizontallyPu(0.5);
			graph.ZoomFitWindow();
			Assert.Equal(new[] { 10.0, 30, 20, 30 }, Range(graph.Axis_X).Concat(Range(graph.Axes_Y[0])));
		}

		[Fact]
		public void ZoomAndPanMoveTheTimeRange()
		{
			var graph = Load();
			graph.ZoomHorizontallyPu(0.25);
			// Range 10 to 30 has centre 20 and width 20; zooming by 0.25 keeps 15, giving 12.5 to
			// 27.5.
			Assert.Equal(new[] { 12.5, 27.5 }, Range(graph.Axis_X));
			graph.ZoomHorizontallyPu(-0.5);
			// Width 15 times 1.5 is 22.5 about 20, and panning by -0.1 then shifts that range by
			// -2.25.
			Assert.Equal(new[] { 8.75, 31.25 }, Range(graph.Axis_X));
			graph.PanHorizontallyPu(-0.1);
			Assert.Equal(new[] { 6.5, 29.0 }, Range(graph.Axis_X));
		}

		[Fact]
		public void TheTimeCursorFollowsThePointer()
		{
			var graph = Load();
			// The column is the one the pointer is sent to, which lies inside the plot; cursors
			// are drawn only there.
			int x = graph.Width / 2 + 7, ink = Color.Gainsboro.ToArgb();
			Mouse(graph, "OnMouseMove", MouseButtons.None, x, graph.Height / 2);
			Func<int> column = () => { var bitmap = Picture(graph); return Enumerable.Range(0, graph.Height).Count(y => bitmap.GetPixel(x, y).ToArgb() == ink); };
			int without = column();
			graph.ShowTimeCursors = true;
			// An upright cursor covers the plot's full height, which exceeds half the control's
			// height, so the count of Gainsboro pixels in that column must grow by more than that.
			Assert.True(column() - without > graph.Height / 2);
		}

		[Fact]
		public void DraggingMovesOnlyAMoveableGraph()
		{
			var graph = new Graph();
			Mouse(graph, "OnMouseDown", MouseButtons.Left, 10, 10);
			Mouse(graph, "OnMouseMove", MouseButtons.Left, 30, 25);
			// Dragging from (10, 10) to (30, 25) moves the graph from (0, 0) by (20, 15).
			Assert.Equal(new Point(20, 15), graph.Location);
			graph.Moveable = false;
			Mouse(graph, "OnMouseMove", MouseButtons.Left, 50, 50);
			Assert.Equal(new Point(20, 15), graph.Location);
		}

		[Fact]
		public void CopyPutsAnImageOnTheClipboard()
		{
			var graph = Load();
			Clipboard.Clear();
			Assert.False(Clipboard.ContainsImage());
			graph.CopyToClipboard();
			Assert.True(Clipboard.ContainsImage());
			Clipboard.Clear();
			graph.CopyToClipboardPrinterFriendly();
			Assert.True(Clipboard.ContainsImage());
		}

		[Fact]
		public void PrintLeavesAPageOnTheDefaultPrinter()
		{
			var graph = Load();
			string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
			Func<int> pages = () => Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").Length : 0;
			int before = pages();
			graph.Print();
			graph.PrintPrinterFriendly();
			// The test expects the default printer to write each page as a PDF file into the PDF
			// folder of the user profile, and waits up to sixty seconds for both.
			for (int second = 0; second < 60 && pages() < before + 2; ++second)
			{
				Thread.Sleep(1000);
			}
			Assert.Equal(before + 2, pages());
		}
	}
}
