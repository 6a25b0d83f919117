/*
 * Main window that hosts a graph control and forwards routed commands to it: open, copy, print,
 * zoom, pan, cursor toggles, time shifting, and axis and series editing. The editing dialogs work
 * on the graph's own axes and series, so changes apply without copying back; after series edits
 * the graph and legend are refreshed. WindowTitle raises change notifications and shows the opened
 * file's path.
 */
using ControlLibrary;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization.Json;
using System.Security.AccessControl;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;

namespace GraphViewer
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window, System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Fixed base of the window title; opening a file appends the path in brackets.
		/// </summary>
		const string TITLE = "Graph Viewer 1.6.0.4885";

		/// <summary>
		/// Reads return null while m_graph is not yet created; writes go directly to the graph.
		/// </summary>
		public string GraphTitle { get { return m_graph?.GraphTitle; } set { m_graph.GraphTitle = value; } }

		ControlLibrary.Graph m_graph;
		string m_window_title = TITLE;
		public string WindowTitle { get => m_window_title; set => SetProperty(ref m_window_title, value); }

		public MainWindow()
		{
			// DataContext is set before InitializeComponent so XAML bindings resolve against this
			// window as it loads.
			DataContext = this;
			InitializeComponent();
			// The graph is created in code and placed as the child of m_wfhost1; Moveable is
			// turned off right after.
			m_wfhost1.Child = m_graph = new ControlLibrary.Graph();
			m_graph.Moveable = false;
        }

		#region Event handlers
		void CollapseQuickAccessToolbar(object sender, RoutedEventArgs e)
		{
			/* https://stackoverflow.com/questions/1322090/wpf-ribbon-minimized-by-default */
			var grid1_child = VisualTreeHelper.GetChild(sender as DependencyObject, 0) as Grid;
			// Takes the sender's first visual child as a Grid and shrinks its first row to zero
			// height, hiding that row while leaving the rest.
			grid1_child.RowDefinitions[0].Height = new GridLength(0);
		}

		private void OnEditGraphSeries(object sender, ExecutedRoutedEventArgs e)
		{
			// The graph's own series list is handed over, so grid edits change the graph's series
			// directly; the redraw and legend update after ShowDialog returns make them visible.
			var editSeries = new EditGraphSeries(m_graph.DataSeries);
			editSeries.Owner = this;
			editSeries.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			editSeries.ShowDialog();
			m_graph.UpdateGraph();
			m_graph.UpdateLegend();
		}

		private void CanOpen(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
		private void CanSave(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = false;
		}
		private void OpenCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{
			OpenFileDialog openDlg = new OpenFileDialog
			{
				DefaultExt = ".xml",
				Filter = "Compressed xml files (*.gz)|*.gz"
			};
			bool? dlgResult = openDlg.ShowDialog();
			// ShowDialog returns false when the user cancels, so only an explicit true loads the
			// file and changes the title.
			if (dlgResult == true)
			{
				m_graph.LoadFromFile(openDlg.FileName);
				WindowTitle = TITLE + " [" + openDlg.FileName + ']';
			}
		}
		private void SaveCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{

		}
		private void SaveAsCommand_Executed(object sender, ExecutedRoutedEventArgs e)
		{

		}
		private void CanCopy(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
		private void CopyCommand_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			m_graph.CopyToClipboard();
		}
		private void CopyPrineterFriendly_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			m_graph.CopyToClipboardPrinterFriendly();
		}
		private void CanZoom(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
		private void ZoomFitWidth_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			m_graph.ZoomFitX();
		}
		private void ZoomFitHeight_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			m_graph.ZoomFitY();
		}
		private void ZoomFitBoth_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			m_graph.ZoomFitWindow();
		}
		private void CanPrint(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
		private void Print_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			m_graph.Print();
		}
		private void PrintPrinterFriendly_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			m_graph.PrintPrinterFriendly();
		}
		private void ZoomH2x_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			m_graph.ZoomHorizontallyPu(0.25);
		}
		private void ZoomH05_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			m_graph.ZoomHorizontallyPu(-0.5);
		}
        private void PanRight_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            // Pan handlers differ only in the signed amount passed: Right handlers pass 0.5, 0.25,
            // 0.1 or 0.05 and Left handlers the same amounts negated.
            m_graph.PanHorizontallyPu(0.5);
        }
        private void PanRight25_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_graph.PanHorizontallyPu(0.25);
        }
        private void PanRight10_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_graph.PanHorizontallyPu(0.1);
        }
        private void PanRight5_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_graph.PanHorizontallyPu(0.05);
        }
        private void PanLeft_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_graph.PanHorizontallyPu(-0.5);
        }
        private void PanLeft25_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_graph.PanHorizontallyPu(-0.25);
        }
        private void PanLeft10_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_graph.PanHorizontallyPu(-0.1);
        }
        private void PanLeft5_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            m_graph.PanHorizontallyPu(-0.05);
        }
        private void CanToggleCursors(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}
		private void ToggleTimeCursors_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			// Both flags are cleared only when both are on; any other mix, such as cursors on but
			// not on the axis, turns both on.
			if (m_graph.ShowTimeCursors && m_graph.ShowTimeCursorsOnAxis)
			{
				m_graph.ShowTimeCursors = false;
				m_graph.ShowTimeCursorsOnAxis = false;
			}
			else
			{
				m_graph.ShowTimeCursors = true;
				m_graph.ShowTimeCursorsOnAxis = true;
			}
		}
		private void ToggleValueCursors_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			// Same rule as the time cursors: one flag set alone counts as off and the toggle turns
			// both on.
			if (m_graph.ShowValueCursors && m_graph.ShowValueCursorsOnAxis)
			{
				m_graph.ShowValueCursors = false;
				m_graph.ShowValueCursorsOnAxis = false;
			}
			else
			{
				m_graph.ShowValueCursors = true;
				m_graph.ShowValueCursorsOnAxis = true;
			}
		}
		private void ValueAxesEdit_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			var axes = new ObservableCollection<AxisWrapper>();

			int i = 0;
			// Wrappers are named by position in Axes_Y, so three axes are listed as Y0, Y1 and Y2.
			foreach (var axis in m_graph.Axes_Y)
			{
				var w = new AxisWrapper(axis);
				w.Name = string.Format("Y{0}", i);
				++i;
				axes.Add(w);
			}

			// The wrappers write straight to the graph's axes, so no copy-back is needed once the
			// modal dialog closes.
			var wnd = new AxisEdit(axes);
			wnd.ShowDialog();
		}

		protected virtual void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }
        protected void SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propName = null)
        {
            var eq = System.Collections.Generic.EqualityComparer<T>.Default;
            // Notifies only on a real change by the default equality comparer; CallerMemberName
            // supplies the calling property's name.
            if (!eq.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
			}

		}
        private void CanEditAxes(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = true;
		}

		private void TimeAxisEdit_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			var axes = new ObservableCollection<AxisWrapper>();
			// The single X axis is wrapped alone and labelled X so the same axis dialog can edit
			// it.
			var axis = new AxisWrapper(m_graph.Axis_X);
			axis.Name = "X";
			axes.Add(axis);
			var wnd = new AxisEdit(axes);
			wnd.ShowDialog();
		}

		private void TranslateTimeAxis(float offset)
		{
			foreach (var series in m_graph.DataSeries)
			{
				// Points are replaced by index with translated copies, which a foreach over
				// DatePoints could not do.
				for (var i = 0; i < series.DatePoints.Count; ++i)
				{
					series.DatePoints[i] = series.DatePoints[i].CopyTranslateX(offset);
				}
			}
			m_graph.ZoomFitX();
		}

		private void TranslateTimeAxis_Execute(object sender, ExecutedRoutedEventArgs e)
		{
			var input = new InputDialog();
			input.WindowTitle = "Translate Time Axis";
			input.Comment = "Enter the amount of translation for the time axis, the value will be subtracted from the current time of each point";
			bool? dlgResult = input.ShowDialog();
			if (dlgResult == true)
			{
				float f;
				// Text that does not parse is ignored; parsing uses the current culture, which App
				// sets to en-US, so 2.5 reads as two and a half.
				if (float.TryParse(input.Input, out f))
				{
					TranslateTimeAxis(f);
				}
			}
		}

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
