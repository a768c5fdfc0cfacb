/*
 * Holds a native object that setCallback gives an ECMigratorCallback. The callX methods then
 * forward to native entry points whose arguments match the five callback methods one for one. As
 * with the other wrappers, the public constructor owns the native object and Dispose deletes it at
 * most once.
 */
namespace belnerix.ectools.migrator.ui {

using System;
using System.Runtime.InteropServices;

public class ECMigratorCaller : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal ECMigratorCaller(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ECMigratorCaller obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ECMigratorCaller() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          migratorPINVOKE.delete_ECMigratorCaller(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public ECMigratorCaller() : this(migratorPINVOKE.new_ECMigratorCaller(), true) {
  }

  public void delCallback() {
    migratorPINVOKE.ECMigratorCaller_delCallback(swigCPtr);
  }

  /// <summary>
  /// Only the native pointer of cb is passed, and nothing here keeps a managed reference to cb. If
  /// cb becomes unreachable, its finalizer deletes the native object it owns, so cb must stay
  /// referenced while it is set. A null cb passes a zero pointer.
  /// </summary>
  public void setCallback(ECMigratorCallback cb) {
    migratorPINVOKE.ECMigratorCaller_setCallback(swigCPtr, ECMigratorCallback.getCPtr(cb));
  }

  public void resetCallback() {
    migratorPINVOKE.ECMigratorCaller_resetCallback(swigCPtr);
  }

  public void callProgress(int currentMailbox, int numOfMailboxes, string storeName, string targetUser) {
    migratorPINVOKE.ECMigratorCaller_callProgress(swigCPtr, currentMailbox, numOfMailboxes, storeName, targetUser);
    // Rethrows any exception the native layer recorded during the call. Each callX method does the
    // same.
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public void callLogging(string buffer) {
    migratorPINVOKE.ECMigratorCaller_callLogging(swigCPtr, buffer);
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public void callFolderMigrationProgress(int numberOfFoldersToMigrate, int currentlyMigrated, string szNameOfFolderBeingMigrated) {
    migratorPINVOKE.ECMigratorCaller_callFolderMigrationProgress(swigCPtr, numberOfFoldersToMigrate, currentlyMigrated, szNameOfFolderBeingMigrated);
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public void callMessageMigrationProgress(int numberOfMessagesToMigrate, int currentlyMigrated, string szNameOfMessageBeingMigrated) {
    migratorPINVOKE.ECMigratorCaller_callMessageMigrationProgress(swigCPtr, numberOfMessagesToMigrate, currentlyMigrated, szNameOfMessageBeingMigrated);
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public void callMigrationFinnished(string szMessage) {
    migratorPINVOKE.ECMigratorCaller_callMigrationFinnished(swigCPtr, szMessage);
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Each call wraps the returned pointer in a new, non-owning ECMigratorCallback rather than
  /// returning the instance passed to setCallback. Its runtime type is exactly ECMigratorCallback,
  /// so its methods take the ordinary native entry points, and disposing it never deletes the
  /// native object. A zero pointer yields null.
  /// </summary>
  public ECMigratorCallback GetCallback() {
    IntPtr cPtr = migratorPINVOKE.ECMigratorCaller_GetCallback(swigCPtr);
    ECMigratorCallback ret = (cPtr == IntPtr.Zero) ? null : new ECMigratorCallback(cPtr, false);
    return ret;
  }

}

}
