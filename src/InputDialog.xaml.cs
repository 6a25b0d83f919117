/*
 * Modal text prompt whose title, comment and entered text are bindable properties; OK and Cancel
 * set DialogResult, so ShowDialog returns true or false and the caller then reads Input.
 */
using System.Windows;

namespace GraphViewer
{
	/// <summary>
	/// Interaction logic for InputDialog.xaml
	/// </summary>
	public partial class InputDialog : Window, System.ComponentModel.INotifyPropertyChanged
	{
		private string m_comment;
		private string m_input;
		private string m_title;
		public InputDialog()
		{
			InitializeComponent();
		}

		public string Comment {
			get { return m_comment; }
			set { SetProperty(ref m_comment, value); }
		}
		public string Input
		{
			get { return m_input; }
			set { SetProperty(ref m_input, value); }
		}
		public string WindowTitle
		{
			get { return m_title; }
			set { SetProperty(ref m_title, value); }
		}

		public void Update()
		{
			// An empty property name tells WPF bindings that every property changed, so all bound
			// values refresh at once.
			OnPropertyChanged(string.Empty);
		}
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }

        /// <summary>
        /// Raises PropertyChanged only when the default equality comparer sees a change, so setting
        /// Input to the same text twice notifies once; CallerMemberName fills in the calling
        /// property's name.
        /// </summary>
        protected void SetProperty<T>(ref T field, T value, [System.Runtime.CompilerServices.CallerMemberName] string propName = null)
        {
            var eq = System.Collections.Generic.EqualityComparer<T>.Default;
            if (!eq.Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
            }
        }

		private void OnOk(object sender, RoutedEventArgs e)
		{
			// The DialogResult set here becomes the value ShowDialog returns to the caller.
			DialogResult = true;
			Close();
		}

		private void OnCancel(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
	}
}
