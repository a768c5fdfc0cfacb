/*
 * Main creates the application, wires ApplicatonStartup to Startup and runs it. Startup builds and
 * shows the wizard window. If a native DLL fails to load during type initialisation, startup shows
 * a fatal message box and exits with code 1. The application ends when the main window closes.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using System.Linq;
using System.Text;

namespace Wizard
{
	public class MyApp : Application
	{
		private MainWindow myWindow;

		public MyApp()
		{
			this.ShutdownMode = ShutdownMode.OnMainWindowClose;
		}

		private void ApplicatonStartup(Object sender, StartupEventArgs e)
		{
			try
			{
				// Initialize MainWindow wizard
				myWindow = new MainWindow();
				this.myWindow.WindowState = WindowState.Normal;
				this.myWindow.Show();
			}
			catch (TypeInitializationException err)
			{
				// Only a type initializer that failed because a DLL was not found gets the MAPI
				// hint. Any other type-initialisation failure shows its own message.
				if(err.InnerException.GetType() ==  typeof(TypeInitializationException) &&
				   err.InnerException.InnerException.GetType() ==  typeof(DllNotFoundException))
				{
					StringBuilder sb = new StringBuilder();
					sb.AppendLine(err.InnerException.InnerException.Message);
					sb.AppendLine("The most likely cause for this failure is that the MAPI subsystem is unavailable.");
					sb.Append("Please make sure a 32-bit version of Outlook is installed.");
					
					MessageBox.Show(sb.ToString(), "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				}
				else
				{
					MessageBox.Show(err.Message, "Fatal Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				}
				// Exit code 1 tells the caller that startup failed.
				Shutdown(1);
			}
		}

       [System.Diagnostics.DebuggerNonUserCode]
       public void InitializeComponent() {
           this.Startup += new System.Windows.StartupEventHandler(this.ApplicatonStartup);
       }
    
       /// <summary>
       ///  Application Entry Point.
       /// </summary>
       [System.Diagnostics.DebuggerNonUserCode()]
       [System.STAThreadAttribute()]
       public static void Main() {
           MyApp app = new MyApp();
           app.InitializeComponent();
           app.Run();
       }
	}
}
