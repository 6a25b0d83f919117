using ControlLibrary;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace GraphViewer
{
	/// <summary>
	/// Interaction logic for EditGraphSeries.xaml
	/// </summary>
	public partial class EditGraphSeries : Window
	{
		public List<GraphDataSeries> GraphSeries { get; set; }

		private void OnAutoGenerateColumns(object sender, DataGridAutoGeneratingColumnEventArgs e)
		{
			// Columns are matched by header, which for generated columns is the property name; the
			// listed properties get no column, and Name is moved to the front.
			switch (e.Column.Header.ToString()) {
				case "Show":
				case "GraphIndex":
				case "LineWidth":
				case "MaxVisiblePoints":
				case "DrawOnlyVisiblePoints":
				case "MaxNoDataPoints":
				case "DatePoints":
				case "PointMarks":
				case "Text":
					e.Cancel = true;
					break;
				case "Name":
					e.Column.DisplayIndex = 0;
					break;
			}
		}

		public EditGraphSeries(List<GraphDataSeries> series)
		{
			GraphSeries = series;
			InitializeComponent();
			DataContext = this;
		}
	}
}
