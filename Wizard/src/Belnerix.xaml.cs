/*
 * Collects a Belnerix server address, admin credentials and an SSL choice, stores them in the
 * shared migrator configuration and initialises the connection. HandleNextPage checks the fields
 * and starts a BackgroundWorker whose DoWork passes all of its work back to the UI thread through
 * the dispatcher, so the configuration writes, the init call and the red field marking all run
 * there. The value of datasource_type decides whether the fields go under the belnerix_source_ or
 * belnerix_destination_ keys and whether initDataSource or initDataDestination is called. OnLoad
 * uses the same test to prefill the fields from those keys.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using System.Reflection;
using System.Windows.Media;
using belnerix.ectools.migrator.ui;
using System.Windows.Threading;

namespace Wizard
{
	public partial class Belnerix : WizardPageBase
	{
		public Belnerix(Window parentWindow)
            :base(parentWindow)
		{
			this.InitializeComponent();
			this.tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}

		public override bool HandleNextPage()
        {
			// Borders go back to black first so red marks from an earlier failed attempt don't
			// linger during the new one.
			this.serverAddressTextBox.BorderBrush = Brushes.Black;
			this.adminUserTextBox.BorderBrush = Brushes.Black;
			this.adminPasswordTextBox.BorderBrush = Brushes.Black;
			((MainWindow)this.ParentWindow).StatusText = "";

			// Check for filled in required fields 
			if((this.adminUserTextBox.Text.Equals("") || this.adminPasswordTextBox.Password.Equals("") || this.serverAddressTextBox.Text.Equals("")))
			{
				// Blocks when any of the three fields is empty.
				return false;
			}

			// Work is being done in a thread to prevent locking up the UI
			// Any time the UI needs to be updated, a Dispatcher Invoke call is needed
			this.serverAddressTextBox.Dispatcher.Invoke(DispatcherPriority.Send, (Action)(() =>
			{
				((MainWindow)this.ParentWindow).StatusText = "Trying to connect to Belnerix server please wait ... ";
			}));
						
			// A new worker is made on each click. Its DoWork hands its whole body to the
			// dispatcher, so the connection attempt itself runs on the UI thread.
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += backgroundWorkerDoWork;
			backgroundWorker.RunWorkerAsync(1);

            // Always false, because the result isn't known yet. On success DoWork calls NextPage
            // itself.
            return false;
        }

		private void backgroundWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// Connecting is done through a Dispatcher Invoke, as it updates the GUI
			this.serverAddressTextBox.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
			{
				MainWindow mainWindow = this.ParentWindow as MainWindow;
				ECIMigratorInterface migrator = mainWindow.Migrator;
				uint result = 0;

    			// As destination belnerix type is saved in different config settings
				// For the source => belnerix_source and for the destination => belnerix_destination
				if (migrator.getConfigurationSetting("datasource_type") == "Belnerix") {
					// Source keys are used when Belnerix is what is read from, which is the
					// Belnerix-to-PST setup.
					migrator.changeConfigurationSetting("belnerix_source_host", this.serverAddressTextBox.Text, false);
					migrator.changeConfigurationSetting("belnerix_source_admin_user", this.adminUserTextBox.Text, false);
					migrator.changeConfigurationSetting("belnerix_source_admin_password", this.adminPasswordTextBox.Password, false);
					// IsChecked is a bool?, so this stores "True" or "False", or an empty string
					// when it is null.
					migrator.changeConfigurationSetting("belnerix_source_use_ssl", this.useSSL.IsChecked.ToString(), false);
					// The int status is cast to uint so that failure codes print as unsigned hex.
					result = (uint)migrator.initDataSource();
				} else {
					migrator.changeConfigurationSetting("belnerix_destination_host", this.serverAddressTextBox.Text, false);
					migrator.changeConfigurationSetting("belnerix_destination_admin_user", this.adminUserTextBox.Text, false);
					migrator.changeConfigurationSetting("belnerix_destination_admin_password", this.adminPasswordTextBox.Password, false);
					migrator.changeConfigurationSetting("belnerix_destination_use_ssl", this.useSSL.IsChecked.ToString(), false);	
					result = (uint)migrator.initDataDestination();
				}

				// A logon failure marks the credentials and a network error marks the address. Any
				// other non-zero code marks all three fields.
				if (result == MAPI_E_LOGON_FAILED) {
					this.adminUserTextBox.BorderBrush = Brushes.Red;
					this.adminPasswordTextBox.BorderBrush = Brushes.Red;
					mainWindow.StatusText = "Connecting to Belnerix failed, MAPI_E_LOGON_FAILED";
				} else if (result == MAPI_E_NETWORK_ERROR) {
					this.serverAddressTextBox.BorderBrush = Brushes.Red;
					mainWindow.StatusText = "Connecting to Belnerix failed, MAPI_E_NETWORK_ERROR";
				} else if (result != 0) {
					this.serverAddressTextBox.BorderBrush = Brushes.Red;
					this.adminUserTextBox.BorderBrush = Brushes.Red;
					this.adminPasswordTextBox.BorderBrush = Brushes.Red;
					// X8 pads to eight upper-case hex digits, so a result of 255 shows as
					// 0x000000FF.
					mainWindow.StatusText = "Connecting to Belnerix failed, 0x" + result.ToString("X8");
				} else {
					mainWindow.StatusText = "Successfully connected to Belnerix";
					// The wizard advances here rather than in HandleNextPage, because only here is
					// the result known.
					mainWindow.NextPage();
				}
			}));
		}

        private void OnLoad(object sender, RoutedEventArgs e)
        {
            MainWindow mainWindow = this.ParentWindow as MainWindow;
            ECIMigratorInterface migrator = mainWindow.Migrator;

			mainWindow.LocalTitle = "Belnerix Server";
			mainWindow.MainInstruction = "Please fill in Belnerix Server Settings";

			// Load config
            if (mainWindow.IsLoadConfig && migrator.getConfigurationSetting("datasource_type") == "Belnerix") {
                // The keys read here mirror the ones DoWork writes, chosen by the same
                // datasource_type test.
                this.serverAddressTextBox.Text = migrator.getConfigurationSetting("belnerix_source_host");
                this.adminUserTextBox.Text = migrator.getConfigurationSetting("belnerix_source_admin_user");
                this.adminPasswordTextBox.Password = migrator.getConfigurationSetting("belnerix_source_admin_password");
                // A missing value or one other than "True" or "False" leaves SSL unchecked.
                this.useSSL.IsChecked = Boolean.TryParse(migrator.getConfigurationSetting("belnerix_source_use_ssl"), out bool sourceSsl) && sourceSsl;	
            } else if (mainWindow.IsLoadConfig) {
                this.serverAddressTextBox.Text = migrator.getConfigurationSetting("belnerix_destination_host");
                this.adminUserTextBox.Text = migrator.getConfigurationSetting("belnerix_destination_admin_user");
                this.adminPasswordTextBox.Password = migrator.getConfigurationSetting("belnerix_destination_admin_password");
                this.useSSL.IsChecked = Boolean.TryParse(migrator.getConfigurationSetting("belnerix_destination_use_ssl"), out bool destinationSsl) && destinationSsl;
			}
        }
	}
}
