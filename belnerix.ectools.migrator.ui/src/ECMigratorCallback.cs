/*
 * Lets managed code receive migration events from native code by subclassing and overriding
 * progress, logging, folderMigrationProgress, messageMigrationProgress and migrationFinnished. The
 * public constructor creates an owned native object. It then registers delegates only for the
 * methods the runtime type overrides, and the private SwigDirector forwarders route native calls
 * into those overrides. Calling a virtual method from managed code goes the other way, into the
 * native implementation. Instances built by the internal constructor, such as those returned by
 * ECMigratorCaller.GetCallback, register no delegates.
 */
namespace belnerix.ectools.migrator.ui {

using System;
using System.Runtime.InteropServices;

public class ECMigratorCallback : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ECMigratorCallback(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ECMigratorCallback obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ECMigratorCallback() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          migratorPINVOKE.delete_ECMigratorCallback(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// An instance whose exact type is ECMigratorCallback calls the ordinary native entry point. Any
  /// subclass calls the SwigExplicitECMigratorCallback entry, which runs the native base
  /// implementation directly, so base.progress inside an override does not loop back into that
  /// override. The four methods below follow the same split.
  /// </summary>
  public virtual void progress(int currentMailbox, int numOfMailboxes, string storeName, string targetUser) {
    if (this.GetType() == typeof(ECMigratorCallback))
      migratorPINVOKE.ECMigratorCallback_progress(swigCPtr, currentMailbox, numOfMailboxes, storeName, targetUser);
    else
      migratorPINVOKE.ECMigratorCallback_progressSwigExplicitECMigratorCallback(swigCPtr, currentMailbox, numOfMailboxes, storeName, targetUser);
    // An exception recorded on the native side during the call is rethrown here in managed code.
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void logging(string buffer) {
    if (this.GetType() == typeof(ECMigratorCallback))
      migratorPINVOKE.ECMigratorCallback_logging(swigCPtr, buffer);
    else
      migratorPINVOKE.ECMigratorCallback_loggingSwigExplicitECMigratorCallback(swigCPtr, buffer);
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void folderMigrationProgress(int numberOfFoldersToMigrate, int currentlyMigrated, string szNameOfFolderBeingMigrated) {
    if (this.GetType() == typeof(ECMigratorCallback))
      migratorPINVOKE.ECMigratorCallback_folderMigrationProgress(swigCPtr, numberOfFoldersToMigrate, currentlyMigrated, szNameOfFolderBeingMigrated);
    else
      migratorPINVOKE.ECMigratorCallback_folderMigrationProgressSwigExplicitECMigratorCallback(swigCPtr, numberOfFoldersToMigrate, currentlyMigrated, szNameOfFolderBeingMigrated);
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void messageMigrationProgress(int numberOfMessagesToMigrate, int currentlyMigrated, string szNameOfMessageBeingMigrated) {
    if (this.GetType() == typeof(ECMigratorCallback))
      migratorPINVOKE.ECMigratorCallback_messageMigrationProgress(swigCPtr, numberOfMessagesToMigrate, currentlyMigrated, szNameOfMessageBeingMigrated);
    else
      migratorPINVOKE.ECMigratorCallback_messageMigrationProgressSwigExplicitECMigratorCallback(swigCPtr, numberOfMessagesToMigrate, currentlyMigrated, szNameOfMessageBeingMigrated);
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void migrationFinnished(string szMessage) {
    if (this.GetType() == typeof(ECMigratorCallback))
      migratorPINVOKE.ECMigratorCallback_migrationFinnished(swigCPtr, szMessage);
    else
      migratorPINVOKE.ECMigratorCallback_migrationFinnishedSwigExplicitECMigratorCallback(swigCPtr, szMessage);
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public ECMigratorCallback() : this(migratorPINVOKE.new_ECMigratorCallback(), true) {
    // Registration has to come after this(...), because director_connect needs the native pointer
    // that constructor has just stored.
    SwigDirectorConnect();
  }

  /// <summary>
  /// A delegate left null marks a method the subclass does not override. All five slots go to
  /// director_connect in fixed order, from progress to migrationFinnished. Example: a subclass that
  /// overrides only logging connects swigDelegate1 and passes null for the other four.
  /// </summary>
  private void SwigDirectorConnect() {
    if (SwigDerivedClassHasMethod("progress", swigMethodTypes0))
      swigDelegate0 = new SwigDelegateECMigratorCallback_0(SwigDirectorprogress);
    if (SwigDerivedClassHasMethod("logging", swigMethodTypes1))
      swigDelegate1 = new SwigDelegateECMigratorCallback_1(SwigDirectorlogging);
    if (SwigDerivedClassHasMethod("folderMigrationProgress", swigMethodTypes2))
      swigDelegate2 = new SwigDelegateECMigratorCallback_2(SwigDirectorfolderMigrationProgress);
    if (SwigDerivedClassHasMethod("messageMigrationProgress", swigMethodTypes3))
      swigDelegate3 = new SwigDelegateECMigratorCallback_3(SwigDirectormessageMigrationProgress);
    if (SwigDerivedClassHasMethod("migrationFinnished", swigMethodTypes4))
      swigDelegate4 = new SwigDelegateECMigratorCallback_4(SwigDirectormigrationFinnished);
    migratorPINVOKE.ECMigratorCallback_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3, swigDelegate4);
  }

  private bool SwigDerivedClassHasMethod(string methodName, Type[] methodTypes) {
    // For a subclass that inherits a method without overriding it, the match's DeclaringType is
    // ECMigratorCallback itself. IsSubclassOf is false for a type compared with itself, so no
    // delegate is connected for that method.
    System.Reflection.MethodInfo methodInfo = this.GetType().GetMethod(methodName, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, methodTypes, null);
    bool hasDerivedMethod = methodInfo.DeclaringType.IsSubclassOf(typeof(ECMigratorCallback));
    return hasDerivedMethod;
  }

  /// <summary>
  /// Called from native code through swigDelegate0. Invoking the virtual method dispatches to the
  /// subclass override.
  /// </summary>
  private void SwigDirectorprogress(int currentMailbox, int numOfMailboxes, string storeName, string targetUser) {
    progress(currentMailbox, numOfMailboxes, storeName, targetUser);
  }

  private void SwigDirectorlogging(string buffer) {
    logging(buffer);
  }

  private void SwigDirectorfolderMigrationProgress(int numberOfFoldersToMigrate, int currentlyMigrated, string szNameOfFolderBeingMigrated) {
    folderMigrationProgress(numberOfFoldersToMigrate, currentlyMigrated, szNameOfFolderBeingMigrated);
  }

  private void SwigDirectormessageMigrationProgress(int numberOfMessagesToMigrate, int currentlyMigrated, string szNameOfMessageBeingMigrated) {
    messageMigrationProgress(numberOfMessagesToMigrate, currentlyMigrated, szNameOfMessageBeingMigrated);
  }

  private void SwigDirectormigrationFinnished(string szMessage) {
    migrationFinnished(szMessage);
  }

  /// <summary>
  /// The delegates are kept in fields so they stay reachable as long as this object. Native code
  /// holds only function pointers to them, which the garbage collector does not track.
  /// </summary>
  private SwigDelegateECMigratorCallback_0 swigDelegate0;
  private SwigDelegateECMigratorCallback_1 swigDelegate1;
  private SwigDelegateECMigratorCallback_2 swigDelegate2;
  private SwigDelegateECMigratorCallback_3 swigDelegate3;
  private SwigDelegateECMigratorCallback_4 swigDelegate4;

  /// <summary>
  /// Parameter lists used by SwigDerivedClassHasMethod. The lists for folderMigrationProgress and
  /// messageMigrationProgress are equal, so only the method name tells those two apart.
  /// </summary>
  private static Type[] swigMethodTypes0 = new Type[] { typeof(int), typeof(int), typeof(string), typeof(string) };
  private static Type[] swigMethodTypes1 = new Type[] { typeof(string) };
  private static Type[] swigMethodTypes2 = new Type[] { typeof(int), typeof(int), typeof(string) };
  private static Type[] swigMethodTypes3 = new Type[] { typeof(int), typeof(int), typeof(string) };
  private static Type[] swigMethodTypes4 = new Type[] { typeof(string) };
  /// <summary>
  /// Each delegate signature mirrors one virtual method. The number suffix is the slot index used
  /// in SwigDirectorConnect.
  /// </summary>
  public delegate void SwigDelegateECMigratorCallback_0(int currentMailbox, int numOfMailboxes, string storeName, string targetUser);
  public delegate void SwigDelegateECMigratorCallback_1(string buffer);
  public delegate void SwigDelegateECMigratorCallback_2(int numberOfFoldersToMigrate, int currentlyMigrated, string szNameOfFolderBeingMigrated);
  public delegate void SwigDelegateECMigratorCallback_3(int numberOfMessagesToMigrate, int currentlyMigrated, string szNameOfMessageBeingMigrated);
  public delegate void SwigDelegateECMigratorCallback_4(string szMessage);
}

}
