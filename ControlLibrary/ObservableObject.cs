using System.ComponentModel;

namespace ControlLibrary
{
	/// <summary>
	/// Base of the objects that tell bindings and the graph when one of their properties changes.
	/// </summary>
	public abstract class ObservableObject : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propName));
		}
	}
}
