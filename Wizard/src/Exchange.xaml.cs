/*
 * Collects the Exchange source settings and initialises the data source. The settings are either a
 * server address with an admin user and password, or a profile name, and they are written under
 * the exchange_source_ keys of the shared migrator configuration. Two radio buttons,
 * setServerAddress and setProfile, switch between these modes: their click handlers uncheck each
 * other and swap which fields are visible. The checked button also decides how the fields are
 * validated and which ones turn red after a failure. HandleNextPage writes the settings and starts
 * a BackgroundWorker whose DoWork runs initDataSource on the UI thread through the dispatcher.
 * Only a 0 result moves the wizard on, via NextPage.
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
	public partial class Exchange : WizardPageBase
	{
		public  Exchange(Window parentWindow)
            :base(parentWindow)
		{
			this.InitializeComponent();
			this.tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
		}


        /// <summary>
        /// The check depends on the mode. In server mode the page is held back only when user and
        /// password are both empty, and in profile mode only when the profile is empty. The server
        /// address is not checked in either mode.
        /// </summary>
        public override bool HandleNextPage()
        {
			// Check for filled in required fields 
            if ((setServerAddress.IsChecked == true && this.adminUserTextBox.Text.Equals("") && adminPasswordTextBox.Password.Equals("")) ||
                (setProfile.IsChecked == true && this.adminProfileTextBox.Text.Equals("")))
            {
                // Returning here keeps any red borders from an earlier attempt, since the reset
                // below comes after this check.
                return false;
            }

			// Borders and status text are reset before each new attempt.
			this.serverAddressTextBox.BorderBrush = Brushes.Black;
			this.adminUserTextBox.BorderBrush = Brushes.Black;
			this.adminPasswordTextBox.BorderBrush = Brushes.Black;
			this.adminProfileTextBox.BorderBrush = Brushes.Black;
			((MainWindow)this.ParentWindow).StatusText = "";

            // Change Exchange settings
            if (setServerAddress.IsChecked == true)
            {
                // In server mode the profile box is emptied, so an empty exchange_source_profile
                // is stored. In profile mode the hidden user, password and address keep their
                // values and are still written below.
                this.adminProfileTextBox.Text = "";
            }
            ((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("exchange_source_host", this.serverAddressTextBox.Text, false);
            ((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("exchange_source_admin_user", this.adminUserTextBox.Text, false);
            ((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("exchange_source_admin_password", this.adminPasswordTextBox.Password, false);
            ((MainWindow)this.ParentWindow).Migrator.changeConfigurationSetting("exchange_source_profile", this.adminProfileTextBox.Text, false);
			
			// Work is being done in a thread to prevent locking up the UI. However, any time the UI needs to be updated, a Dispatcher Invoke call is needed
			this.serverAddressTextBox.Dispatcher.Invoke(DispatcherPriority.Send, (Action)(() =>
			{
				((MainWindow)this.ParentWindow).StatusText = "Trying to connect to Exchange server please wait ... ";
			}));
			
			// HandleNextPage returns false, so the wizard waits until DoWork calls NextPage after
			// a 0 result.
			BackgroundWorker backgroundWorker = new BackgroundWorker();
			backgroundWorker.DoWork += backgroundWorkerDoWork;
			backgroundWorker.RunWorkerAsync(1);

            return false;
        }

		private void backgroundWorkerDoWork(object sender, DoWorkEventArgs e)
		{
			// Connecting is done through a Dispatcher Invoke, as it updates the GUI
			this.serverAddressTextBox.Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
			{
				((MainWindow)this.ParentWindow).StatusText = "Trying to connect to Exchange server please wait ... ";
      			// This always calls initDataSource, because this page only configures a source.
      			// The int result is cast to uint so codes print as unsigned hex.
      			uint result = (uint)((MainWindow)this.ParentWindow).Migrator.initDataSource();

	            // Red marks go only on visible fields. In profile mode the profile box stands in
	            // for the address, user and password.
	            if (result == MAPI_E_LOGON_FAILED)
	            {
	                if (setServerAddress.IsChecked == true)
	                {
	                    this.adminUserTextBox.BorderBrush = Brushes.Red;
	                    this.adminPasswordTextBox.BorderBrush = Brushes.Red;
	                } 
	                else 
	                {
	                    this.adminProfileTextBox.BorderBrush = Brushes.Red;
				    }
				    ((MainWindow)this.ParentWindow).StatusText = "Connecting to Exchange, MAPI_E_LOGON_FAILED";
	            } 
	            else if (result == MAPI_E_NETWORK_ERROR)
	            {
	                // A network error points at the server address, or at the profile when profile
	                // mode is active.
	                if (setServerAddress.IsChecked == true)
	                {
	                    this.serverAddressTextBox.BorderBrush = Brushes.Red;
	                } 
	                else 
	                {
	                    this.adminProfileTextBox.BorderBrush = Brushes.Red;
	                }
	                ((MainWindow)this.ParentWindow).StatusText = "Connecting to Exchange, MAPI_E_NETWORK_ERROR";
	            }
	            else if (result != 0)
	            {
	                // An unknown non-zero code marks every field of the active mode. The code is
	                // then shown as eight hex digits, for example 0x000000FF for 255.
	                if (setServerAddress.IsChecked == true)
	                {
	                    this.serverAddressTextBox.BorderBrush = Brushes.Red;
	                    this.adminUserTextBox.BorderBrush = Brushes.Red;
	                    this.adminPasswordTextBox.BorderBrush = Brushes.Red;
	                }
	                else 
	                {
	                    this.adminProfileTextBox.BorderBrush = Brushes.Red;
	                }

	                ((MainWindow)this.ParentWindow).StatusText = "Connecting to Exchange failed 0x" + result.ToString("X8");
	            }
	            else
	            {
	                ((MainWindow)this.ParentWindow).StatusText = "Successfully connected to Exchange";
	                ((MainWindow)this.ParentWindow).NextPage();
	            }
			}));
		}

		#region GUI interaction functions

		/// <summary>
        /// Function to only show profile fields
        /// </summary>
        private void showProfileFields()
        {
            // Collapsed, not Hidden, so the removed fields and their headers take no layout space.
            this.serverAddressTextBox.Visibility = Visibility.Collapsed;
            this.ServerHeaderLarge.Visibility = Visibility.Collapsed;
            this.ServerHeaderSmall.Visibility = Visibility.Collapsed;
            this.adminUserTextBox.Visibility = Visibility.Collapsed;
            this.UserHeaderLarge.Visibility = Visibility.Collapsed;
            this.UserHeaderSmall.Visibility = Visibility.Collapsed;
            this.adminPasswordTextBox.Visibility = Visibility.Collapsed;
            this.PassWordHeaderLarge.Visibility = Visibility.Collapsed;
            this.PassWordHeaderSmall.Visibility = Visibility.Collapsed;

            this.adminProfileTextBox.Visibility = Visibility.Visible;
            this.ProfileHeaderSmall.Visibility = Visibility.Visible;
            this.ProfileHeaderLarge.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Function to only show server/user/password fields 
        /// </summary>
        private void showAdminServerUserFields()
        {
            // The exact inverse of showProfileFields. Used together, the two keep a single input
            // mode on screen.
            this.serverAddressTextBox.Visibility = Visibility.Visible;
            this.ServerHeaderLarge.Visibility = Visibility.Visible;
            this.ServerHeaderSmall.Visibility = Visibility.Visible;
            this.adminUserTextBox.Visibility = Visibility.Visible;
            this.UserHeaderLarge.Visibility = Visibility.Visible;
            this.UserHeaderSmall.Visibility = Visibility.Visible;
            this.adminPasswordTextBox.Visibility = Visibility.Visible;
            this.PassWordHeaderLarge.Visibility = Visibility.Visible;
            this.PassWordHeaderSmall.Visibility = Visibility.Visible;

            this.adminProfileTextBox.Visibility = Visibility.Collapsed;
            this.ProfileHeaderSmall.Visibility = Visibility.Collapsed;
            this.ProfileHeaderLarge.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Function to show all GUI components
        /// </summary>
        private void showAllFields()
        {
            // Unlike the two methods above, this leaves the fields of both modes visible at once.
            // Each header pair follows its text box.
            this.serverAddressTextBox.Visibility = Visibility.Visible;
            this.ServerHeaderLarge.Visibility = Visibility.Visible;
            this.ServerHeaderSmall.Visibility = Visibility.Visible;
            this.adminUserTextBox.Visibility = Visibility.Visible;
            this.UserHeaderLarge.Visibility = Visibility.Visible;
            this.UserHeaderSmall.Visibility = Visibility.Visible;
            this.adminPasswordTextBox.Visibility = Visibility.Visible;
            this.PassWordHeaderLarge.Visibility = Visibility.Visible;
            this.PassWordHeaderSmall.Visibility = Visibility.Visible;

            this.adminProfileTextBox.Visibility = Visibility.Visible;
            this.ProfileHeaderSmall.Visibility = Visibility.Visible;
            this.ProfileHeaderLarge.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// OnLoad runs whenever the page loads, so the mode returns to server address each time,
        /// even when a profile was saved.
        /// </summary>
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            ((MainWindow)this.ParentWindow).LocalTitle = "MS Exchange";
            ((MainWindow)this.ParentWindow).MainInstruction = "Please fill in MS Exchange Settings";

            // Default radio button check should be setServerAddress
            this.setServerAddress.IsChecked = true;

            // Load config
            if (((MainWindow)this.ParentWindow).IsLoadConfig)
            {
                // Each key read here is one that HandleNextPage writes. The profile box is filled
                // too, but it stays collapsed until setProfile is chosen.
                this.serverAddressTextBox.Text = ((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("exchange_source_host");
                this.adminUserTextBox.Text = ((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("exchange_source_admin_user");
                this.adminPasswordTextBox.Password = ((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("exchange_source_admin_password");
                this.adminProfileTextBox.Text = ((MainWindow)this.ParentWindow).Migrator.getConfigurationSetting("exchange_source_profile");
            }

            // Show needed components for exchange
            this.showAdminServerUserFields();
        }
		
        /// <summary>
        /// Function to call when setServerAddress is checked
        /// </summary>
        private void setServerAddress_Click(Object sender, RoutedEventArgs e)
        {
			// Unchecking the other button keeps the two modes exclusive, which validation and red
			// marking rely on.
			if (setServerAddress.IsChecked == true)
            {
                this.showAdminServerUserFields();
                this.setProfile.IsChecked = false;
            }
        }


        /// <summary>
        /// Function to call when setProfile is checked
        /// </summary>
        private void setProfile_Click(Object sender, RoutedEventArgs e)
        {
            // Mirror of setServerAddress_Click. It shows only the profile fields and clears
            // setServerAddress.
            if (setProfile.IsChecked == true)
            {
                this.showProfileFields();
                this.setServerAddress.IsChecked = false;
            }
        }

		#endregion
	}
}
