namespace ControlLibrary
{
	/// <summary>
	/// The visible range of one axis and its number of grid lines. The graph listens to each
	/// change and redraws; a locked axis keeps its range through fits, zooms and pans.
	/// </summary>
	public class GraphAxis : ObservableObject
	{
		private bool m_locked;
		private double m_rangeMin;
		private double m_rangeMax = 1;
		private uint m_maxGridLines = 5;

		public bool IsLocked { get { return m_locked; } set { m_locked = value; OnPropertyChanged("IsLocked"); } }
		public double RangeMin { get { return m_rangeMin; } set { m_rangeMin = value; OnPropertyChanged("RangeMin"); } }
		public double RangeMax { get { return m_rangeMax; } set { m_rangeMax = value; OnPropertyChanged("RangeMax"); } }
		public uint MaxNumberOfGridLines { get { return m_maxGridLines; } set { m_maxGridLines = value; OnPropertyChanged("MaxNumberOfGridLines"); } }
	}
}
