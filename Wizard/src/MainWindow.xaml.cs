/*
 * Main wizard window. It sets up BugTrap crash reporting and builds the list of pages. It also
 * holds the single migrator that every page reads and writes through the Migrator property. The
 * page slot constants match the order in which pages are added, and the type-choice handlers of
 * this partial class replace the pages at slots 2 and 3.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using belnerix.ectools.migrator.ui;

using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Wizard
{
	public partial class MainWindow : AeroWizard
    {
        private const int dataSourcePage = 2;
        private const int dataDestinationPage = 3;
        private const int progressPage = 5;
        /// <summary>
        /// Created once with the window and shared by every page, so settings written by one page
        /// are visible to the next.
        /// </summary>
        ECIMigratorInterface m_Migrator = new ECMigrator();

        /// <summary>
        /// Constructor which creates all pages for the wizard
        /// </summary>
        public MainWindow()
        {
			IntelleSoft.BugTrap.ExceptionHandler.AppName = AppDomain.CurrentDomain.FriendlyName;
			IntelleSoft.BugTrap.ExceptionHandler.Flags = IntelleSoft.BugTrap.FlagsType.DetailedMode
													| IntelleSoft.BugTrap.FlagsType.EditMail
													| IntelleSoft.BugTrap.FlagsType.AttachReport
													| IntelleSoft.BugTrap.FlagsType.ScreenCapture
													| IntelleSoft.BugTrap.FlagsType.NativeInfo;
			IntelleSoft.BugTrap.ExceptionHandler.ReportFormat = IntelleSoft.BugTrap.ReportFormatType.Xml;
			IntelleSoft.BugTrap.ExceptionHandler.DumpType = IntelleSoft.BugTrap.MinidumpType.WithPrivateReadWriteMemory; 

			IntelleSoft.BugTrap.ExceptionHandler.SupportEMail = "support@migrator.example";
			IntelleSoft.BugTrap.ExceptionHandler.SupportURL = "http://www.migrator.example";
			
			
			Microsoft.Win32.RegistryKey rootKey = Microsoft.Win32.Registry.LocalMachine; 
			// Opened read-only. The Host and Port values override the support host and port only
			// when both are present.
			Microsoft.Win32.RegistryKey belnerixKey = rootKey.OpenSubKey("SOFTWARE\\Belnerix\\BugTrap", false);
			if(belnerixKey != null)
			{
				object hostValue = belnerixKey.GetValue("Host");
				object portValue = belnerixKey.GetValue("Port");
				
				if(hostValue != null && portValue != null)
				{	
					IntelleSoft.BugTrap.ExceptionHandler.SupportHost = (string)hostValue;
					// Port must be stored as a DWORD: the boxed value is unboxed as int and then
					// narrowed to short.
					IntelleSoft.BugTrap.ExceptionHandler.SupportPort = (short)(int)portValue;
				}
				belnerixKey.Close();
			}
			
            // Order fixes the indexes in the constants above, which the OnExchange and related
            // handlers use; slots 2 and 3 are replaced once a wizard type is chosen.
            this.Pages.Add(new Welcome(this));  
            this.Pages.Add( new DateFilterLogging(this));
            this.Pages.Add( new Exchange(this));
            this.Pages.Add( new Belnerix(this));
            this.Pages.Add( new Mapping(this));
            // With Welcome at 0, this Progress page lands at index 5, which is the value of
            // progressPage.
            this.Pages.Add( new Progress(this));
            this.Pages.Add( new Result(this));
            

            this.InitializeComponent();
        }
        
        /// <summary>
        /// Belnerix, Exchange and PST read this in OnLoad to decide whether to prefill their fields
        /// from the configuration.
        /// </summary>
        private bool isLoadConfig = false;
        public bool IsLoadConfig 
        {
            get { return isLoadConfig; }
            set { isLoadConfig = value; }
        }

        public ECIMigratorInterface Migrator
        {
            get { return this.m_Migrator; }
        }
    }
}
