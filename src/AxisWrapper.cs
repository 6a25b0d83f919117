/*
 * Wraps a graph axis for grid editing: lock, range and grid-line properties read and write the
 * axis directly and raise change notifications. Range and grid-line writes are ignored while the
 * axis is locked.
 */
using ControlLibrary;
using System.Windows.Controls;

namespace GraphViewer
{
	public class AxisWrapper : ObservableObject
	{
		GraphAxis m_axis;
        private string m_name;

        public AxisWrapper(GraphAxis axis) { m_axis = axis; }
        /// <summary>
        /// Name is a display label held only here, not on the axis, and raises no change notice.
        /// </summary>
        public string Name { get { return m_name; } set { m_name = value; } }
		public bool Locked { get { return m_axis.IsLocked; } set { m_axis.IsLocked = value; OnPropertyChanged("Locked"); } }
		public double Min { get { return m_axis.RangeMin; } set { if (Locked) { return; } m_axis.RangeMin = value; OnPropertyChanged("Min"); } }
		public double Max { get { return m_axis.RangeMax; } set { if (Locked) { return; } m_axis.RangeMax = value; OnPropertyChanged("Max"); } }
		public uint GridLines { get { return m_axis.MaxNumberOfGridLines; } set { if (Locked) { return; } m_axis.MaxNumberOfGridLines = value; OnPropertyChanged("GridLines"); } }

	}
}
