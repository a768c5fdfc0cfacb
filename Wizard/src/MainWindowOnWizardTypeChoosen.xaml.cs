using System;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;

namespace Wizard
{
	public partial class MainWindow : belnerix.ectools.migrator.ui.AeroWizard
	{
        /// <summary>
        /// Function which is called when the data source is exchange
        /// </summary>
        public void OnExchange (object sender, RoutedEventArgs e)
        {
            // Change the pages of the wizard
            this.Pages[dataSourcePage] = new Exchange(this);
            // Fresh page instances replace slots 2 and 3, so values typed on a previous route are
            // not kept.
            this.Pages[dataDestinationPage] = new Belnerix(this);
            
            // Change the destination type and data source to exchange
            this.m_Migrator.changeConfigurationSetting("datasource_type", "Exchange", false);
            // Page OnLoad and HandleNextPage handlers read datasource_type and destination_type,
            // so these must be set before NextPage shows them.
            this.m_Migrator.changeConfigurationSetting("destination_type", "Belnerix", false);

            // Go to next page
            this.NextPage();
        }

        /// <summary>
        /// Function which is called when the data source is a pst file 
        /// </summary>
        public void OnPSTFile (object sender, RoutedEventArgs e)
        {
            // Change the pages of the wizard
            this.Pages[dataSourcePage] = new PST(this);
            // PST as source and the groupware server as destination.
            this.Pages[dataDestinationPage] = new Belnerix(this);
   
            // Change the destination type and data source to pst file
            this.m_Migrator.changeConfigurationSetting("destination_type", "Belnerix", false);
            // PST.OnLoad reads datasource_type, so it is set before NextPage.
            this.m_Migrator.changeConfigurationSetting("datasource_type", "PST", false);	

            // Go to next page
            this.NextPage();

        }

        /// <summary>
        /// Function which is called when the data source is belnerix and the destination is a pst file
        /// </summary>
        public void OnBelnerixToPSTFile(object sender, RoutedEventArgs e)
        {
            // Change the pages of the wizard
            this.Pages[dataSourcePage] = new Belnerix(this);
            // Reverse route: the server page is the source and PST the destination.
            this.Pages[dataDestinationPage] = new PST(this);
   
            // Change the destination type and data source to pst file
            this.m_Migrator.changeConfigurationSetting("destination_type", "PST", false);
            // Belnerix reads datasource_type "Belnerix" to save its fields under the source keys.
            this.m_Migrator.changeConfigurationSetting("datasource_type", "Belnerix", false);

            // Go to next page
            this.NextPage();
        }

		/// <summary>
        /// Pops up a message to ask if config is to be saved before closing.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
		{
            String message = "Do you want to save configuration to config.cfg, before closing?"; 
			String caption = "Migrator Wizard";
			MessageBoxButton button = MessageBoxButton.YesNoCancel;
			MessageBoxImage icon = MessageBoxImage.Exclamation;

            var listOfPages = belnerix.ectools.migrator.ui.AeroWizard.GetPages(this);
            // The progress page is recognised by position; a changed page order would make this
            // test miss it.
            var indexOfCurrentPage = listOfPages.IndexOf((Page)this.ContentArea.Content);
            
			// The migration is stopped only after the question, when the window closes; on Cancel
			// it goes on.
			MessageBoxResult result = MessageBox.Show(message, caption, button, icon);
            if(progressPage == indexOfCurrentPage && result != MessageBoxResult.Cancel)
            {
	  			((Progress)listOfPages[progressPage]).stopMigration(false);
            }
			switch(result)
			{
				case MessageBoxResult.Yes:
	                // No stays closed without saving; Cancel keeps the window open.
	                this.m_Migrator.writeConfigurationSettingsToFile();
					break;
					
				case MessageBoxResult.Cancel:
	                e.Cancel = true;
					break;
			}
		}
	}
}
