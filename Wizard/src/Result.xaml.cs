using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Reflection;

using belnerix.ectools.migrator.ui;

namespace Wizard
{
    /// <summary>
    /// Interaction logic for Result.xaml: the last page, showing the report the engine wrote for
    /// the run on the Progress page.
    /// </summary>
    public partial class Result : WizardPageBase
    {
        public Result(Window parentWindow) :
            base(parentWindow)
        {
            this.InitializeComponent();
            tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            MainWindow parentWindow = this.ParentWindow as MainWindow;
            parentWindow.LocalTitle = "Result";
            parentWindow.MainInstruction = "Migration Result";
            // Closing the window ends the wizard.
            parentWindow.NextButtonVisibility = System.Windows.Visibility.Hidden;

            string reportPath = parentWindow.Pages.OfType<Progress>().First().HTMLReportFullPath;
            if (!File.Exists(reportPath))
            {
                reportLocation.Text = "No report was written to " + reportPath;
                return;
            }
            reportLocation.Text = "Report: " + reportPath;
            reportBrowser.Navigate(new Uri(reportPath));
        }
    }
}
