using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using belnerix.ectools.migrator.ui;

namespace Wizard
{
	public partial class PST : WizardPageBase
	{
		/// <summary>
		/// Page for a PST file, used as source or as destination depending on datasource_type.
		/// </summary>
		public PST(Window parentWindow)
            :base(parentWindow)
		{
			this.InitializeComponent();
			this.tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

        /// <summary>
        /// Always returns false; success advances through NextPage directly.
        /// </summary>
        public override bool HandleNextPage()
        {
			// Check whether required fields are filled
			if(this.pathToPstFile.Text.Equals(""))
			{
				// An empty path blocks silently without marking the field.
				return false;
			}

            ((MainWindow)this.ParentWindow).StatusText = "";
			this.pathToPstFile.BorderBrush = Brushes.Black;

			// Change settings
			// When pst file is source, set pst_store_host
			if (((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("datasource_type") == "PST") {
				((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("pst_store_host", this.pathToPstFile.Text, false);
			} else {
				((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("destination_locale", this.localeComboBox.Text, false);
				((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("pst_store_host", this.pathToPstFile.Text, false);
				
				// As destination, the file name without extension must appear inside the name of
				// an existing .pst file in the same folder; for C:\x\mail.pst a file mailbox.pst
				// matches.
				CultureInfo enCulture = new CultureInfo("en");
				CompareInfo enComp = enCulture.CompareInfo;
				// Throws if the path has no directory part or the folder does not exist.
				FileInfo fi = new FileInfo(Path.GetDirectoryName(this.pathToPstFile.Text));
				IEnumerable<FileInfo> fileList = from file in fi.Directory.EnumerateFiles()
												 where enComp.IndexOf(file.Name.ToLower(), Path.GetFileNameWithoutExtension(this.pathToPstFile.Text).ToLower(), CompareOptions.IgnoreCase) >= 0
												 && Path.GetExtension(file.Name).ToLower().Equals(".pst")
												 select file;

				// No matching .pst file means the destination is refused before initPstStore is
				// called.
				if (fileList.Count() == 0)
				{
					this.pathToPstFile.BorderBrush = Brushes.Red;
					((MainWindow)this.ParentWindow).StatusText = "Inittializing destination PST Store failed";
					return false;
				}
			}
			
			this.pathToPstFile.BorderBrush = Brushes.Black;

			// Start initializing PST Store
			((MainWindow)this.ParentWindow).StatusText = "";
			// Runs on the UI thread, so the window stays unresponsive until the store is opened.
			uint result = ((MainWindow)this.ParentWindow).Migrator.initPstStore();

            if (result == MAPI_E_NOT_FOUND)
            {
                this.pathToPstFile.BorderBrush = Brushes.Red;
                ((MainWindow)this.ParentWindow).StatusText = "Inittializing PST Store failed, MAPI_E_NOT_FOUND";
			} 
            else if (result != 0)
            {
                this.pathToPstFile.BorderBrush = Brushes.Red;
                
                ((MainWindow)this.ParentWindow).StatusText = "Inittializing PST Store failed 0x" + result.ToString("X8");

			} 
            else
            {
                ((MainWindow)this.ParentWindow).StatusText = "Sucessfully initialized PST Store";
                ((MainWindow)this.ParentWindow).NextPage();
			}
			
            // Returning false keeps the wizard here; NextPage above already moved on when result
            // is 0.
            return false;
        }

        /// <summary>
        /// The path is always refilled from pst_store_host, whether or not IsLoadConfig is set.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
			((MainWindow)this.ParentWindow).LocalTitle = "PST Store";
			((MainWindow)this.ParentWindow).MainInstruction = "Please provide PST File details";
			
			// Fill with most recent values
			this.pathToPstFile.Text = ((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("pst_store_host");
			
			// Check whether pstfile is source
			if (((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("datasource_type") == "PST") {
				// Hidden keeps the layout space; the locale only matters when PST is the
				// destination.
				this.localeComboBox.Visibility = Visibility.Hidden;
				this.LabelLanguage.Visibility = Visibility.Hidden;
			} else {
				this.localeComboBox.Visibility = Visibility.Visible;
				this.LabelLanguage.Visibility = Visibility.Visible;
			}
        }
	}
}
