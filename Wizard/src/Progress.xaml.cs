/*
 * Runs the migration and shows its progress at three levels: mailboxes, folders within a mailbox,
 * and messages within a folder. The start button hands the migrator an ECMigratorCaller that
 * carries the nested CSharpCallback, and the engine's progress calls go through that callback to
 * this page's setters. Each setter applies its UI change through Dispatcher.Invoke, so the
 * callbacks can arrive on a thread other than the UI thread. m_bIsMigrationRunning gates the three
 * progress setters and is set only after a successful start. Cancelling or finishing detaches the
 * callback and restores the navigation buttons. The constructor also fixes the path of the HTML
 * report and passes it to the migrator.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Reflection;
using System.Windows.Threading;

using belnerix.ectools.migrator.ui;

namespace Wizard
{
    /// <summary>
    /// Interaction logic for Progress.xaml
    /// </summary>
    public partial class Progress : WizardPageBase
    {
        /// <summary>
        /// Last mailbox progress values received; the dispatched delegate in setMailBoxProgress
        /// reads them when it runs on the UI thread.
        /// </summary>
        private int m_CurrentMailbox = 0;
        private int m_NumOfMailboxes = 0;
        private string m_StoreName = "";
        private string m_TargetUser = "";

        /// <summary>
        /// Handed to the migrator on start; it carries m_CSCallBack, and resetCallback on it stops
        /// progress from reaching this page.
        /// </summary>
        private ECMigratorCaller m_Caller = new ECMigratorCaller();
        private CSharpCallback m_CSCallBack = new CSharpCallback();
        /// <summary>
        /// True from a successful start until stop or finish; while false, the three progress
        /// setters return without touching the UI.
        /// </summary>
        private bool m_bIsMigrationRunning = false;
        public Progress(Window parentWindow) :
            base(parentWindow)
        {
            this.InitializeComponent();
            // Runs after InitializeComponent and relies on ParentWindow having been set by the
            // base constructor, because the report path is pushed to the migrator at once.
            CreateHTMLReportFullPath();
            tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
        public override bool HandleNextPage()
        {
            ((MainWindow)this.ParentWindow).NextButtonVisibility = System.Windows.Visibility.Hidden;
            // Hides Next and always allows the wizard to move on to the next page.
            return true;
        }
        public void CreateHTMLReportFullPath()
        {
            // The report goes into a fixed subfolder of the user's local application data, and the
            // folder is created first if it is missing.
            String folderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\Belnerix Migration Tool";

            if (!System.IO.Directory.Exists(folderPath))
            {
                System.IO.Directory.CreateDirectory(folderPath);
            }
            HTMLReportFullPath = folderPath + "\\Migrator_Report.htm";
            ((MainWindow)this.ParentWindow).Migrator.SetHTMLReportFileName(HTMLReportFullPath);
        }
        /// <summary>
        /// Where the engine writes the report of the run; the Result page shows it.
        /// </summary>
        public string HTMLReportFullPath { get; private set; }

        private void startMigrationBT_Click(object sender, RoutedEventArgs e)
        {
            int ret = 0;

            // All three bars start from zero so that values left from an earlier run are not
            // shown.
            progressBar.Value = 0.0;
            progressBarFolders.Value = 0.0;
            progressBarMessages.Value = 0.0;
            
            ((MainWindow)this.ParentWindow).NextButtonVisibility = System.Windows.Visibility.Hidden;
            ((MainWindow)this.ParentWindow).bCanGoBack = false;
            
            // Start is disabled before the engine is called so that a second click cannot begin
            // another run.
            startMigrationBT.IsEnabled = false;

            progressText.Text = "Initializing ...";

            // The owner is set before the callback is installed, because every callback method
            // forwards through m_Owner.
            m_CSCallBack.SetOwner(this);
            m_Caller.setCallback(m_CSCallBack);
            ret = ((MainWindow)this.ParentWindow).Migrator.startMigration(m_Caller);

            // A nonzero result means the run did not start, so navigation and the start button are
            // restored and the cancel button is disabled.
            if (ret != 0)
            {
                progressText.Text = "Initialize failed, check log and configuration";
                ((MainWindow)this.ParentWindow).NextButtonVisibility = System.Windows.Visibility.Visible;
                ((MainWindow)this.ParentWindow).bCanGoBack = true;
                startMigrationBT.IsEnabled = true;
                cancelMigrationBT.IsEnabled = false;
                return;
            }

            // Progress callbacks that arrive before this flag is set are ignored by the setters.
            m_bIsMigrationRunning = true;
            cancelMigrationBT.IsEnabled = true;
            ((MainWindow)this.ParentWindow).StatusText = "";
            return;
        }
        // can be called from outside the wizard to cancel a running migration
        public void stopMigration(bool bForce)
        {
            // The callback is detached first so the engine stops reporting to this page; the
            // migrator is only told to stop when a run is active, and bForce is passed through
            // unchanged.
            m_Caller.resetCallback();
            if( m_bIsMigrationRunning == true)
            {
                //Wait to allow the callback to finish
                System.Threading.Thread.Sleep(10);
                m_bIsMigrationRunning = false;
                ((MainWindow)this.ParentWindow).Migrator.stopMigration(bForce);
            }
            // The buttons are reset even when no run was active; Next stays hidden, so the user
            // can only start again or go back.
            startMigrationBT.IsEnabled = true;
            cancelMigrationBT.IsEnabled = false;
            ((MainWindow)this.ParentWindow).NextButtonVisibility = System.Windows.Visibility.Hidden;
            ((MainWindow)this.ParentWindow).bCanGoBack = true;
            // Send priority runs the status update at the highest dispatcher priority, and Invoke
            // waits for it to finish.
            Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(
            delegate
            {
                ((MainWindow)this.ParentWindow).StatusText = "Migration stopped";
            }));
        }

        private void cancelMigrationBT_Click(object sender, RoutedEventArgs e)
        {
            // The cancel button always asks for a non-forced stop.
            stopMigration(false);
        }
        private void OnLoad(object sender, RoutedEventArgs e)
        {
            ((MainWindow)this.ParentWindow).LocalTitle = "Migration";
            ((MainWindow)this.ParentWindow).MainInstruction = "Migration Progress";
            ((MainWindow)this.ParentWindow).NextButtonVisibility = System.Windows.Visibility.Hidden;
        }

        public void setMailBoxProgress(int currentMailbox, int numOfMailboxes, string storeName, string targetUser)
        {
            if (m_bIsMigrationRunning != true)
            {
                return;
            }
            
            m_CurrentMailbox = currentMailbox;
            m_NumOfMailboxes = numOfMailboxes;
            m_StoreName = storeName;
            m_TargetUser = targetUser;
            
            progressBar.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate
            {
                // The maximum is the mailbox count plus one, so the bar fills only on the final
                // call; with 3 mailboxes the bar reaches 3 of 4 while mailbox 3 is migrating and 4
                // of 4 when the engine reports (4, 3).
                progressBar.Maximum = (m_NumOfMailboxes + 1);
                progressBar.Minimum = 0;    
                progressBar.Value = m_CurrentMailbox;

            }));

            progressText.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate
            {
                // A current mailbox above the total means the run is done, for example (4, 3)
                // gives "Migrated 3 / 3 Mailboxes. Done."; (0, 0) is instead used to show
                // targetUser as a free text message.
                if( (currentMailbox > numOfMailboxes) || (currentMailbox == 0 && numOfMailboxes == 0))
                {
                    progressText.Width = 200;
                    
                    if(currentMailbox == 0 && numOfMailboxes == 0)
                    {
                        progressText.Width = 400;
                        progressText.Text = targetUser;
                        return;
                    }
                    progressText.Text = "Migrated " + numOfMailboxes + " / " + numOfMailboxes + " Mailboxes. Done.";
                }
                else if (currentMailbox <= numOfMailboxes)
                {
                    progressText.Width = 400;
                    progressText.Text = m_CurrentMailbox + " / " + m_NumOfMailboxes + " Mailboxes.  Store: " + m_StoreName + " User: " + m_TargetUser;
                }
            }));
        }

        /// <summary>
        /// Updates the folder bar and text; when both counts are equal the folder is marked done,
        /// so (0, 0) reads "Migrated folder 0/0 [DONE]".
        /// </summary>
        private void setFolderInfoTextBox(int numberOfFolderToMigrate, int currentlyMigrated, string szNameOfFolderBeingMigrated)
        {
            if(m_bIsMigrationRunning != true)
            {
                return;
            }

            progressBarFolders.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate
            {
                progressBarFolders.Maximum = numberOfFolderToMigrate;
                progressBarFolders.Minimum = 0;
                progressBarFolders.Value = currentlyMigrated;
            }));

            folderProgress.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate
            {
                if (numberOfFolderToMigrate == currentlyMigrated)
                    folderProgress.Text = "Migrated folder " + currentlyMigrated + "/" + numberOfFolderToMigrate + " [DONE]";
                else
                    folderProgress.Text = "Migrating folder " + currentlyMigrated + "/" + numberOfFolderToMigrate + " [" + szNameOfFolderBeingMigrated + "]";
            }));
        }

        private void setMessageInfoTextBox(int numberOfMessagesToMigrate, int currentlyMigrated, string szNameOfMessageBeingMigrated)
        {
            if(m_bIsMigrationRunning != true)
            {
                return;
            }

            progressBarFolders.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate
            {
                // With nothing to migrate, the bar is shown full (1 of 1) instead of using a zero
                // maximum, and the name argument is shown as plain text.
                if( (numberOfMessagesToMigrate == 0) && (currentlyMigrated == 0))
                {
                    progressBarMessages.Maximum = 1;
                    progressBarMessages.Minimum = 0;
                    progressBarMessages.Value = 1;
                    return;
                }
                progressBarMessages.Maximum = numberOfMessagesToMigrate;
                progressBarMessages.Minimum = 0;
                progressBarMessages.Value = currentlyMigrated;
            }));

            messageProgress.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate
            {
                if ((numberOfMessagesToMigrate == 0) && (currentlyMigrated == 0))
                {
                    messageProgress.Text = szNameOfMessageBeingMigrated;
                }
                else if(numberOfMessagesToMigrate == currentlyMigrated)
                    messageProgress.Text = "Migrated messages " + currentlyMigrated + "/" + numberOfMessagesToMigrate + " [DONE]";
                else
                    messageProgress.Text = "Migrating message " + currentlyMigrated + "/" + numberOfMessagesToMigrate + " [" + szNameOfMessageBeingMigrated + "]";
            }));
        }

        private void setMigrationFinnished(string szMessage)
        {
            // All finish handling runs on the UI thread: the callback is detached, both buttons
            // are disabled, Next is shown and Back is blocked, so the user can only move forward
            // to the results.
            messageProgress.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
            delegate
            {
                m_Caller.resetCallback();
                startMigrationBT.IsEnabled = false;
                cancelMigrationBT.IsEnabled = false;
                ((MainWindow)this.ParentWindow).NextButtonVisibility = System.Windows.Visibility.Visible;
                ((MainWindow)this.ParentWindow).bCanGoBack = false;
                m_bIsMigrationRunning = false;
                // An empty message gets the default status text; any other message is shown as
                // given.
                if (szMessage.Length == 0)
                {
                    ((MainWindow)this.ParentWindow).StatusText = "Migration has finished";
                    return;
                }
                ((MainWindow)this.ParentWindow).StatusText = szMessage;
                return;
            }));
        }
        /// <summary>
        /// The following implements the callback for the ui
        /// </summary>
        private class CSharpCallback : ECMigratorCallback
        {
            private Progress m_Owner;
            public CSharpCallback()
            {
            }
            public void SetOwner(Progress owner)
            {
                m_Owner = owner;
            }
            /// <summary>
            /// Implement callback so we can send the migration progress message trough to the window.
            /// </summary>
            public override void progress(int currentMailbox, int numOfMailboxes, string storeName, string targetUser)
            {
                m_Owner.setMailBoxProgress(currentMailbox, numOfMailboxes, storeName, targetUser);
            }
            public override void folderMigrationProgress(int numberOfFoldersToMigrate, int currentlyMigrated, string szNameOfFolderBeingMigrated)
            {
                m_Owner.setFolderInfoTextBox(numberOfFoldersToMigrate, currentlyMigrated, szNameOfFolderBeingMigrated);
            }
            public override void messageMigrationProgress(int numberOfMessagesToMigrate, int currentlyMigrated, string szNameOfMessageBeingMigrated)
            {
                m_Owner.setMessageInfoTextBox(numberOfMessagesToMigrate, currentlyMigrated, szNameOfMessageBeingMigrated);
            }
            public override void migrationFinnished(string szMessage)
            {
                m_Owner.setMigrationFinnished(szMessage);
            }
        }
    }
}
