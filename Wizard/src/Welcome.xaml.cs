using System;
using System.Windows;
using System.Reflection;

using belnerix.ectools.migrator.ui;

namespace Wizard
{
    /// <summary>
    /// Interaction logic for Welcome.xaml: each route button goes to the MainWindow handler that sets
    /// the types, swaps the source and destination pages and moves on.
    /// </summary>
    public partial class Welcome : WizardPageBase
    {
        public Welcome(Window parentWindow) :
            base(parentWindow)
        {
            this.InitializeComponent();
            tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            exchangeButton.Click += ((MainWindow)parentWindow).OnExchange;
            pstFileButton.Click += ((MainWindow)parentWindow).OnPSTFile;
            belnerixToPstFileButton.Click += ((MainWindow)parentWindow).OnBelnerixToPSTFile;
        }
        private void loadConfig_Click(object sender, RoutedEventArgs e)
        {
            ((MainWindow)this.ParentWindow).IsLoadConfig = (loadConfig.IsChecked == true);
        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            ((MainWindow)this.ParentWindow).LocalTitle = "Welcome";
            ((MainWindow)this.ParentWindow).MainInstruction = "Choose the migration to run";
            // The route buttons move the wizard on, so Next is hidden here.
            ((MainWindow)this.ParentWindow).NextButtonVisibility = System.Windows.Visibility.Hidden;
        }
    }
}
