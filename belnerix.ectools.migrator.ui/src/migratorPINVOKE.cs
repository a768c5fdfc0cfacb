namespace belnerix.ectools.migrator.ui {

using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native entry points of the migrator library. The helpers below are set up by the type
/// initializer, so a missing library fails the first use of this class with a
/// TypeInitializationException around the helper's TypeInitializationException.
/// </summary>
class migratorPINVOKE {

  /// <summary>
  /// Registers with the native side the functions through which it raises exceptions. The native
  /// side queues them as pending, and the wrappers rethrow them once the native call has returned.
  /// </summary>
  protected class SWIGExceptionHelper {

    public delegate void ExceptionDelegate(string message);
    public delegate void ExceptionArgumentDelegate(string message, string paramName);

    static ExceptionDelegate applicationDelegate = new ExceptionDelegate(SetPendingApplicationException);
    static ExceptionArgumentDelegate argumentNullDelegate = new ExceptionArgumentDelegate(SetPendingArgumentNullException);

    [DllImport("migrator", EntryPoint="SWIGRegisterExceptionCallbacks_migrator")]
    public static extern void SWIGRegisterExceptionCallbacks_migrator(ExceptionDelegate applicationDelegate, ExceptionArgumentDelegate argumentNullDelegate);

    static void SetPendingApplicationException(string message) {
      SWIGPendingException.Set(new ApplicationException(message, SWIGPendingException.Retrieve()));
    }

    static void SetPendingArgumentNullException(string message, string paramName) {
      Exception e = SWIGPendingException.Retrieve();
      if (e != null) message = message + " Inner Exception: " + e.Message;
      SWIGPendingException.Set(new ArgumentNullException(paramName, message));
    }

    static SWIGExceptionHelper() {
      SWIGRegisterExceptionCallbacks_migrator(applicationDelegate, argumentNullDelegate);
    }
  }

  protected static SWIGExceptionHelper swigExceptionHelper = new SWIGExceptionHelper();

  /// <summary>
  /// One pending exception per thread, set by the native side and taken by the wrapper that made
  /// the call.
  /// </summary>
  public class SWIGPendingException {
    [ThreadStatic]
    private static Exception pendingException = null;
    private static int numExceptionsPending = 0;
    private static object exceptionsLock = new object();

    public static bool Pending {
      get {
        return numExceptionsPending > 0 && pendingException != null;
      }
    }

    public static void Set(Exception e) {
      if (pendingException != null)
        throw new ApplicationException("FATAL: An earlier pending exception from unmanaged code is missing a check for exceptions", e);
      pendingException = e;
      lock(exceptionsLock) {
        numExceptionsPending++;
      }
    }

    public static Exception Retrieve() {
      Exception e = null;
      if (numExceptionsPending > 0 && pendingException != null) {
        e = pendingException;
        pendingException = null;
        lock(exceptionsLock) {
          numExceptionsPending--;
        }
      }
      return e;
    }
  }

  /// <summary>
  /// Strings returned by the native side are made through this callback: the runtime allocates
  /// the native copy, and frees it again when it marshals the return value.
  /// </summary>
  protected class SWIGStringHelper {

    public delegate string SWIGStringDelegate(string message);
    static SWIGStringDelegate stringDelegate = new SWIGStringDelegate(CreateString);

    [DllImport("migrator", EntryPoint="SWIGRegisterStringCallback_migrator")]
    public static extern void SWIGRegisterStringCallback_migrator(SWIGStringDelegate stringDelegate);

    static string CreateString(string cString) {
      return cString;
    }

    static SWIGStringHelper() {
      SWIGRegisterStringCallback_migrator(stringDelegate);
    }
  }

  static protected SWIGStringHelper swigStringHelper = new SWIGStringHelper();

  // An explicit type initializer keeps the helpers above from being initialised lazily.
  static migratorPINVOKE() {
  }

  [DllImport("migrator", EntryPoint="delete_ECIMigratorInterface")]
  public static extern void delete_ECIMigratorInterface(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_CreateMigrator")]
  public static extern IntPtr ECIMigratorInterface_CreateMigrator();

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_initialize")]
  public static extern int ECIMigratorInterface_initialize(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_initDataSource")]
  public static extern int ECIMigratorInterface_initDataSource(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_initDataDestination")]
  public static extern int ECIMigratorInterface_initDataDestination(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_initDataMigratorCouple")]
  public static extern int ECIMigratorInterface_initDataMigratorCouple(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_startMigration__SWIG_0")]
  public static extern int ECIMigratorInterface_startMigration__SWIG_0(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_startMigration__SWIG_1")]
  public static extern int ECIMigratorInterface_startMigration__SWIG_1(HandleRef jarg1, HandleRef jarg2);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_stopMigration")]
  public static extern int ECIMigratorInterface_stopMigration(HandleRef jarg1, bool jarg2);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_changeConfigurationSetting__SWIG_0")]
  public static extern int ECIMigratorInterface_changeConfigurationSetting__SWIG_0(HandleRef jarg1, string jarg2, string jarg3, bool jarg4);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_changeConfigurationSetting__SWIG_1")]
  public static extern int ECIMigratorInterface_changeConfigurationSetting__SWIG_1(HandleRef jarg1, string jarg2, string jarg3);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_writeConfigurationSettingsToFile")]
  public static extern int ECIMigratorInterface_writeConfigurationSettingsToFile(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_getConfigurationSetting")]
  public static extern string ECIMigratorInterface_getConfigurationSetting(HandleRef jarg1, string jarg2);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_setDateTimeFilter")]
  public static extern int ECIMigratorInterface_setDateTimeFilter(HandleRef jarg1, string jarg2);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_setProgressCallBack")]
  public static extern void ECIMigratorInterface_setProgressCallBack(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_setLogCallBack")]
  public static extern void ECIMigratorInterface_setLogCallBack(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_setSyncerProgressCallBack")]
  public static extern void ECIMigratorInterface_setSyncerProgressCallBack(HandleRef jarg1, HandleRef jarg2, HandleRef jarg3);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_setLogFile")]
  public static extern void ECIMigratorInterface_setLogFile(HandleRef jarg1, string jarg2, string jarg3);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_SetHTMLReportFileName")]
  public static extern void ECIMigratorInterface_SetHTMLReportFileName(HandleRef jarg1, string jarg2);

  [DllImport("migrator", EntryPoint="ECIMigratorInterface_setCaller")]
  public static extern void ECIMigratorInterface_setCaller(HandleRef jarg1, HandleRef jarg2);

  [DllImport("migrator", EntryPoint="new_ECMigrator")]
  public static extern IntPtr new_ECMigrator();

  [DllImport("migrator", EntryPoint="delete_ECMigrator")]
  public static extern void delete_ECMigrator(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="delete_ECMigratorCallback")]
  public static extern void delete_ECMigratorCallback(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_progress")]
  public static extern void ECMigratorCallback_progress(HandleRef jarg1, int jarg2, int jarg3, string jarg4, string jarg5);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_progressSwigExplicitECMigratorCallback")]
  public static extern void ECMigratorCallback_progressSwigExplicitECMigratorCallback(HandleRef jarg1, int jarg2, int jarg3, string jarg4, string jarg5);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_logging")]
  public static extern void ECMigratorCallback_logging(HandleRef jarg1, string jarg2);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_loggingSwigExplicitECMigratorCallback")]
  public static extern void ECMigratorCallback_loggingSwigExplicitECMigratorCallback(HandleRef jarg1, string jarg2);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_folderMigrationProgress")]
  public static extern void ECMigratorCallback_folderMigrationProgress(HandleRef jarg1, int jarg2, int jarg3, string jarg4);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_folderMigrationProgressSwigExplicitECMigratorCallback")]
  public static extern void ECMigratorCallback_folderMigrationProgressSwigExplicitECMigratorCallback(HandleRef jarg1, int jarg2, int jarg3, string jarg4);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_messageMigrationProgress")]
  public static extern void ECMigratorCallback_messageMigrationProgress(HandleRef jarg1, int jarg2, int jarg3, string jarg4);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_messageMigrationProgressSwigExplicitECMigratorCallback")]
  public static extern void ECMigratorCallback_messageMigrationProgressSwigExplicitECMigratorCallback(HandleRef jarg1, int jarg2, int jarg3, string jarg4);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_migrationFinnished")]
  public static extern void ECMigratorCallback_migrationFinnished(HandleRef jarg1, string jarg2);

  [DllImport("migrator", EntryPoint="ECMigratorCallback_migrationFinnishedSwigExplicitECMigratorCallback")]
  public static extern void ECMigratorCallback_migrationFinnishedSwigExplicitECMigratorCallback(HandleRef jarg1, string jarg2);

  [DllImport("migrator", EntryPoint="new_ECMigratorCallback")]
  public static extern IntPtr new_ECMigratorCallback();

  [DllImport("migrator", EntryPoint="ECMigratorCallback_director_connect")]
  public static extern void ECMigratorCallback_director_connect(HandleRef jarg1, ECMigratorCallback.SwigDelegateECMigratorCallback_0 delegate0, ECMigratorCallback.SwigDelegateECMigratorCallback_1 delegate1, ECMigratorCallback.SwigDelegateECMigratorCallback_2 delegate2, ECMigratorCallback.SwigDelegateECMigratorCallback_3 delegate3, ECMigratorCallback.SwigDelegateECMigratorCallback_4 delegate4);

  [DllImport("migrator", EntryPoint="new_ECMigratorCaller")]
  public static extern IntPtr new_ECMigratorCaller();

  [DllImport("migrator", EntryPoint="delete_ECMigratorCaller")]
  public static extern void delete_ECMigratorCaller(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECMigratorCaller_delCallback")]
  public static extern void ECMigratorCaller_delCallback(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECMigratorCaller_setCallback")]
  public static extern void ECMigratorCaller_setCallback(HandleRef jarg1, HandleRef jarg2);

  [DllImport("migrator", EntryPoint="ECMigratorCaller_resetCallback")]
  public static extern void ECMigratorCaller_resetCallback(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECMigratorCaller_callProgress")]
  public static extern void ECMigratorCaller_callProgress(HandleRef jarg1, int jarg2, int jarg3, string jarg4, string jarg5);

  [DllImport("migrator", EntryPoint="ECMigratorCaller_callLogging")]
  public static extern void ECMigratorCaller_callLogging(HandleRef jarg1, string jarg2);

  [DllImport("migrator", EntryPoint="ECMigratorCaller_callFolderMigrationProgress")]
  public static extern void ECMigratorCaller_callFolderMigrationProgress(HandleRef jarg1, int jarg2, int jarg3, string jarg4);

  [DllImport("migrator", EntryPoint="ECMigratorCaller_callMessageMigrationProgress")]
  public static extern void ECMigratorCaller_callMessageMigrationProgress(HandleRef jarg1, int jarg2, int jarg3, string jarg4);

  [DllImport("migrator", EntryPoint="ECMigratorCaller_callMigrationFinnished")]
  public static extern void ECMigratorCaller_callMigrationFinnished(HandleRef jarg1, string jarg2);

  [DllImport("migrator", EntryPoint="ECMigratorCaller_GetCallback")]
  public static extern IntPtr ECMigratorCaller_GetCallback(HandleRef jarg1);

  [DllImport("migrator", EntryPoint="ECMigratorUpcast")]
  public static extern IntPtr ECMigratorUpcast(IntPtr jarg1);
}

}
