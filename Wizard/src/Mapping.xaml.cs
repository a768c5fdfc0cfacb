/*
 * Collects the CSV file and delimiter used to pair source and destination accounts, and turns them
 * into the migrator's coupling settings. Moving forward in the wizard calls HandleNextPage, which
 * writes the coupling type, CSV path and delimiter to the migrator and then asks it to build the
 * couples. OnLoad runs when the page is shown and refills the fields from saved settings when a
 * configuration was loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Reflection;

using belnerix.ectools.migrator.ui;

namespace Wizard
{
    /// <summary>
    /// Interaction logic for Mapping.xaml
    /// </summary>
    public partial class Mapping : WizardPageBase
    {
        public Mapping(Window parentWindow) :
            base(parentWindow)
        {
            this.InitializeComponent();
            tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        /// <summary>
        /// Only an OK result copies the chosen path into the text box; cancelling the dialog leaves
        /// the current path as it was.
        /// </summary>
        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dia = new OpenFileDialog();
            dia.Title = "Browse for CSV file";
            dia.InitialDirectory = "c:\\";
            dia.Filter = "All files (*.*)|*.*|All files (*.*)|*.*";
            dia.FilterIndex = 2;
            dia.RestoreDirectory = true;

            if (dia.ShowDialog() == DialogResult.OK)
            {
                csvFileName.Text = dia.FileName;
            }
        }
        /// <summary>
        /// Returns false when the user cancels the no-CSV warning or couple creation fails, and
        /// true only when the migrator reports success.
        /// </summary>
        public override bool HandleNextPage()
        {
            int retVal = 0;
            // Clears the red border and status text left by an earlier failed attempt before
            // validating again.
            csvFileName.BorderBrush = System.Windows.Media.Brushes.Black;
            ((MainWindow)this.ParentWindow).StatusText = "";
            if (string.IsNullOrEmpty(csvFileName.Text))
            {
                if (System.Windows.MessageBox.Show("No CSV file is specified. Click Ok to create an automatic mapping of all users or cancel to specify a CSV file.", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
                {
                    // Cancel returns before any setting is written, so the migrator keeps its
                    // previous coupling configuration.
                    return false;
                }

                // Automatic mapping uses "Exchange" when either side is Exchange and "PST"
                // otherwise; for example, a PST source with an Exchange destination gives
                // "Exchange".
                if ((((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("datasource_type") == "Exchange") ||
                    (((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("destination_type") == "Exchange"))
                {
                    ((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("coupling_type", "Exchange");
                }
                else
                {
                    ((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("coupling_type", "PST");
                }
            }
            else
            {
                ((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("coupling_type", "CSV");
            }
            ((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("coupling_csv_file_path", csvFileName.Text);
            // An empty delimiter is replaced with a comma before the couples are built.
            if(csvDelimeter.Text.Length == 0)
            {
                csvDelimeter.Text = ",";
            }
            ((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("coupling_csv_delimeter", csvDelimeter.Text);

            // The couples are built from the settings written just above, so all three must be set
            // before this call; any nonzero result counts as failure.
            retVal = ((MainWindow)this.ParentWindow).Migrator.initDataMigratorCouple();

            if (retVal != 0)
            {
                // The failure code is shown as eight uppercase hex digits; for example, 255
                // appears as "hr=0x000000FF".
                csvFileName.BorderBrush = System.Windows.Media.Brushes.Red;
                ((MainWindow)this.ParentWindow).StatusText = "Creating couples failed check log file for details hr=0x" + retVal.ToString("X8");
                return false;
            }

            ((MainWindow)this.ParentWindow).StatusText = "Creating couples successful";
            return true;
        }
        /// <summary>
        /// Sets the main window's title and instruction for this page and shows the Next button.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            ((MainWindow)this.ParentWindow).LocalTitle = "Mapping";
            ((MainWindow)this.ParentWindow).MainInstruction = "Account User Mapping";
            ((MainWindow)this.ParentWindow).NextButtonVisibility = System.Windows.Visibility.Visible;

            // Fields are refilled only for a loaded configuration, and an empty saved delimiter
            // falls back to a comma, the same default HandleNextPage applies.
            if (((MainWindow)this.ParentWindow).IsLoadConfig)
            {
                csvFileName.Text = ((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("coupling_csv_file_path");
                csvDelimeter.Text = ((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("coupling_csv_delimeter");
                if(csvDelimeter.Text.Length == 0)
                {
                    csvDelimeter.Text = ",";
                }
            }
        }
    }
}
