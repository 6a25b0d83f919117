/*
 * Sets en-US as the default culture for new threads and as the current culture of the startup
 * thread, so decimal numbers typed into and shown by the windows use a period as separator.
 */
using System.Windows;
using System.Globalization;
namespace GraphViewer
{
	public partial class App : Application
	{
		protected override void OnStartup(StartupEventArgs e)
		{
			/* https://stackoverflow.com/questions/15499357/force-application-wide-culture-in-c-sharp */
			/* TextBox.Text can only accept these types of "float" parse strings */
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
			CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
			CultureInfo.CurrentCulture = CultureInfo.CreateSpecificCulture("en-US");
			CultureInfo.CurrentUICulture = CultureInfo.CreateSpecificCulture("en-US");
			// The culture is set before base.OnStartup so anything that startup raises already
			// runs under en-US.
			base.OnStartup(e);
		}
	}
}
