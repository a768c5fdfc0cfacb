namespace belnerix.ectools.migrator.ui {

using System.Windows;
using System.Windows.Controls;

/// <summary>
/// The page every wizard page's XAML roots on: it knows its wizard window, and the MAPI codes the
/// pages compare engine results with.
/// </summary>
public class WizardPageBase : Page {
  public const uint MAPI_E_LOGON_FAILED = 0x80040111;
  public const uint MAPI_E_NETWORK_ERROR = 0x80040115;

  public WizardPageBase(Window parentWindow) {
    ParentWindow = parentWindow;
  }

  public Window ParentWindow { get; private set; }

  /// <summary>
  /// Called when Next is pressed on this page; the wizard moves on only when it returns true.
  /// </summary>
  public virtual bool HandleNextPage() {
    return true;
  }
}

}
