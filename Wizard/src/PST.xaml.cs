/*
 * Configures PST file storage as the migration source, the destination, or both, depending on
 * datasource_type and destination_type in the shared migrator configuration. The folder picked
 * through BrowseButton_Click and the Unicode check box are written under pst_source_ or
 * pst_destination_ keys. The matching init call then runs synchronously in HandleNextPage, whose
 * return value lets the wizard advance directly. OnLoad prefills from the same keys and sets help
 * text that says whether files are read or saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Media;
using belnerix.ectools.migrator.ui;

namespace Wizard
{
	public partial class PST : WizardPageBase
	{
		public PST(Window parentWindow)
            :base(parentWindow)
		{
			this.InitializeComponent();
			this.tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

        private void BrowseButton_Click(object sender, RoutedEventArgs e)
        {
            // The dialog picks a folder, not a file. A cancelled dialog leaves the path unchanged.
            FolderBrowserDialog dia = new FolderBrowserDialog();
            dia.Description = "Browse for PST file location";
            dia.ShowNewFolderButton = true;

            if (dia.ShowDialog() == DialogResult.OK)
            {
                pstFolderPath.Text = dia.SelectedPath;
            }
        }
        public override bool HandleNextPage()
        {
            MainWindow parentWindow = this.ParentWindow as MainWindow;
            ECIMigratorInterface migrator = parentWindow.Migrator;
            // retVal starts at 0, so when neither type is PST the method falls through to success.
            int retVal = 0;
            if (migrator.getConfigurationSetting("datasource_type") == "PST")
            {
                // An unchecked box stores an empty format instead of a named one.
                migrator.changeConfigurationSetting("pst_source_format", isUnicodeFileFormat.IsChecked == true ? "UNICODE" : "");
                migrator.changeConfigurationSetting("pst_source_path", pstFolderPath.Text);
                
                // If both source and destination are PST, a source failure skips the destination
                // init and is reported below.
                retVal = migrator.initDataSource();
                if (retVal == 0)
                {
                    parentWindow.StatusText = "Init of PST source successful";
                }
            }
            // The destination step runs only if the source step did not fail, so the first
            // non-zero code is the one reported.
            if (retVal == 0 && migrator.getConfigurationSetting("destination_type") == "PST")
            {
                migrator.changeConfigurationSetting("pst_destination_format", isUnicodeFileFormat.IsChecked == true ? "UNICODE" : "");
                migrator.changeConfigurationSetting("pst_destination_path", pstFolderPath.Text);

                retVal = migrator.initDataDestination();
                if (retVal == 0)
                {
                    parentWindow.StatusText = "Init of PST destination successful";
                }
            }
            if (retVal != 0)
            {
                // X8 gives eight hex digits of the int's bits, so a return of -1 shows as
                // 0xFFFFFFFF.
                parentWindow.StatusText = "Init failed check log files for details 0x" + retVal.ToString("X8");
                return false;
            }
            return true;
        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            MainWindow parentWindow = this.ParentWindow as MainWindow;
            ECIMigratorInterface migrator = parentWindow.Migrator;

            parentWindow.LocalTitle = "PST File";
            parentWindow.MainInstruction = "PST File Location Configuration";

            if (parentWindow.IsLoadConfig)
            {
                // Any datasource_type other than PST reads the destination keys, which matches the
                // page's role in the Belnerix-to-PST setup.
                if (migrator.getConfigurationSetting("datasource_type") == "PST")
                {
                    isUnicodeFileFormat.IsChecked = (migrator.getConfigurationSetting("pst_source_format") == "UNICODE");
                    pstFolderPath.Text = migrator.getConfigurationSetting("pst_source_path");
                }
                else
                {
                    isUnicodeFileFormat.IsChecked = (migrator.getConfigurationSetting("pst_destination_format") == "UNICODE");
                    pstFolderPath.Text = migrator.getConfigurationSetting("pst_destination_path");
                }
            }

            // The help text is set whether or not the configuration was loaded.
            if (migrator.getConfigurationSetting("datasource_type") == "PST")
            {
                fileLocationComment.Text = "Specifiy the directory where PST files are read from, default is the migrator program directory";
            }
            else
            {
                fileLocationComment.Text = "Specifiy the directory where PST files are saved to, default is the migrator program directory";
            }
        }
    }
}
