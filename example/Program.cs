using ControlLibrary;
using System;
using System.Windows.Forms;

namespace Example
{
	/// <summary>
	/// The shortest use of the ControlLibrary: a Form filled by a Graph that shows the file named
	/// on the command line.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main(string[] args)
		{
			var graph = new Graph { Dock = DockStyle.Fill, Moveable = false };
			var form = new Form { Text = args[0], Width = 900, Height = 600 };
			form.Controls.Add(graph);
			graph.LoadFromFile(args[0]);
			Application.Run(form);
		}
	}
}
