/*
 * Modal dialog that edits a caller-supplied collection of axis wrappers, exposed as Axes, and
 * keeps the generated Name column read-only.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;

namespace GraphViewer
{
	/// <summary>
	/// Interaction logic for axisedit.xaml
	/// </summary>
	public partial class AxisEdit : Window
	{

		ObservableCollection<AxisWrapper> m_lstAxes = null;
		public ObservableCollection<AxisWrapper> Axes { get { return m_lstAxes; } }
		public AxisEdit(ObservableCollection<AxisWrapper> axes)
		{
			// Stored before InitializeComponent so Axes is already set while the XAML is built.
			m_lstAxes = axes;
			InitializeComponent();
		}
		private void OnColumnGenerate(object sender, DataGridAutoGeneratingColumnEventArgs e)
		{
			if (e.PropertyName == "Name")
			{
				e.Column.IsReadOnly = true;
			}
		}
	}
}
