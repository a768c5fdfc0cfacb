using System;
using System.Globalization;
using System.Windows;
using System.Reflection;

using belnerix.ectools.migrator.ui;

namespace Wizard
{
    /// <summary>
    /// Interaction logic for DateFilterLogging.xaml: hands the date filter and the log file to the
    /// engine.
    /// </summary>
    public partial class DateFilterLogging : WizardPageBase
    {
        public DateFilterLogging(Window parentWindow) :
            base(parentWindow)
        {
            this.InitializeComponent();
            tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        public override bool HandleNextPage()
        {
            ECIMigratorInterface migrator = ((MainWindow)this.ParentWindow).Migrator;
            ((MainWindow)this.ParentWindow).StatusText = "";

            // No date chosen clears the filter.
            string filter = dateFilter.SelectedDate.HasValue ? dateFilter.SelectedDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) : "";
            // A non-zero result stops here, so the log file is not set when the filter is
            // rejected.
            int retVal = migrator.setDateTimeFilter(filter);
            if (retVal != 0)
            {
                ((MainWindow)this.ParentWindow).StatusText = "Setting the date filter failed 0x" + retVal.ToString("X8");
                return false;
            }
            try
            {
                // The log file goes in the process working directory, not in a folder the user
                // picks.
                migrator.setLogFile(Environment.CurrentDirectory, logFileName.Text);
            }
            catch (ApplicationException err)
            {
                ((MainWindow)this.ParentWindow).StatusText = err.Message;
                // Only ApplicationException is caught; any other exception type leaves this
                // method.
                return false;
            }
            // This is reached only when both the filter and the log file were accepted.
            return true;
        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            ((MainWindow)this.ParentWindow).LocalTitle = "Date Filter and Logging";
            ((MainWindow)this.ParentWindow).MainInstruction = "Filter the items to migrate and choose the log file";
            ((MainWindow)this.ParentWindow).NextButtonVisibility = System.Windows.Visibility.Visible;
        }
    }
}
