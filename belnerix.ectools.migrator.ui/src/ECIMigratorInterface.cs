/*
 * Wraps a native migrator object behind a managed handle and forwards each call to
 * migratorPINVOKE, passing the stored pointer first. A caller gets an instance from CreateMigrator
 * or through the ECMigrator subclass. It sets the instance up with the init, configuration,
 * filter, log-file and callback methods, then runs it with startMigration and stopMigration.
 * Integer results come back from native code unchanged. Dispose deletes the native object only
 * when this wrapper owns it, and the handle is zero afterwards.
 */
namespace belnerix.ectools.migrator.ui {

using System;
using System.Runtime.InteropServices;

public class ECIMigratorInterface : IDisposable {
  /// <summary>
  /// HandleRef ties the native pointer to this wrapper, so the garbage collector cannot finalize
  /// the wrapper while a P/Invoke call that received the pointer is still running.
  /// </summary>
  private HandleRef swigCPtr;
  /// <summary>
  /// True only while this wrapper must delete the native object. Dispose clears it before deleting,
  /// so a second Dispose or the finalizer cannot delete twice.
  /// </summary>
  protected bool swigCMemOwn;

  internal ECIMigratorInterface(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ECIMigratorInterface obj) {
    // A null wrapper maps to a zero pointer, so null can be passed wherever a wrapper argument is
    // expected.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ECIMigratorInterface() {
    Dispose();
  }

  public virtual void Dispose() {
    // Locking on this serializes concurrent Dispose calls. Once the handle is zero, every later
    // call skips the native delete.
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          migratorPINVOKE.delete_ECIMigratorInterface(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public static ECIMigratorInterface CreateMigrator() {
    IntPtr cPtr = migratorPINVOKE.ECIMigratorInterface_CreateMigrator();
    // The wrapper is built with ownership false, so disposing or finalizing it never calls
    // delete_ECIMigratorInterface. A zero pointer from native code becomes null.
    ECIMigratorInterface ret = (cPtr == IntPtr.Zero) ? null : new ECIMigratorInterface(cPtr, false);
    return ret;
  }

  public virtual int initialize() {
    int ret = migratorPINVOKE.ECIMigratorInterface_initialize(swigCPtr);
    return ret;
  }

  public virtual int initDataSource() {
    int ret = migratorPINVOKE.ECIMigratorInterface_initDataSource(swigCPtr);
    return ret;
  }

  public virtual int initDataDestination() {
    int ret = migratorPINVOKE.ECIMigratorInterface_initDataDestination(swigCPtr);
    return ret;
  }

  public virtual int initDataMigratorCouple() {
    int ret = migratorPINVOKE.ECIMigratorInterface_initDataMigratorCouple(swigCPtr);
    return ret;
  }

  public virtual int startMigration() {
    int ret = migratorPINVOKE.ECIMigratorInterface_startMigration__SWIG_0(swigCPtr);
    return ret;
  }

  /// <summary>
  /// Only the native pointer of caller is handed over, and this class keeps no reference to the
  /// caller wrapper. The wrapper therefore has to stay referenced for as long as the native side
  /// may use it.
  /// </summary>
  public virtual int startMigration(ECMigratorCaller caller) {
    int ret = migratorPINVOKE.ECIMigratorInterface_startMigration__SWIG_1(swigCPtr, ECMigratorCaller.getCPtr(caller));
    return ret;
  }

  public virtual int stopMigration(bool arg0) {
    int ret = migratorPINVOKE.ECIMigratorInterface_stopMigration(swigCPtr, arg0);
    return ret;
  }

  public virtual int changeConfigurationSetting(string szConfigName, string szConfigValue, bool bSaveToFile) {
    int ret = migratorPINVOKE.ECIMigratorInterface_changeConfigurationSetting__SWIG_0(swigCPtr, szConfigName, szConfigValue, bSaveToFile);
    return ret;
  }

  public virtual int changeConfigurationSetting(string szConfigName, string szConfigValue) {
    int ret = migratorPINVOKE.ECIMigratorInterface_changeConfigurationSetting__SWIG_1(swigCPtr, szConfigName, szConfigValue);
    return ret;
  }

  public virtual int writeConfigurationSettingsToFile() {
    int ret = migratorPINVOKE.ECIMigratorInterface_writeConfigurationSettingsToFile(swigCPtr);
    return ret;
  }

  public virtual string getConfigurationSetting(string szConfigName) {
    string ret = migratorPINVOKE.ECIMigratorInterface_getConfigurationSetting(swigCPtr, szConfigName);
    return ret;
  }

  public virtual int setDateTimeFilter(string pszDateTime) {
    int ret = migratorPINVOKE.ECIMigratorInterface_setDateTimeFilter(swigCPtr, pszDateTime);
    return ret;
  }

  /// <summary>
  /// The function and context arguments are opaque pointer holders. getCPtr turns a null holder
  /// into a zero pointer.
  /// </summary>
  public virtual void setProgressCallBack(SWIGTYPE_p_f_int_int_p_q_const__char_p_q_const__char_p_void__void lpFunction, SWIGTYPE_p_void lpCbObj) {
    migratorPINVOKE.ECIMigratorInterface_setProgressCallBack(swigCPtr, SWIGTYPE_p_f_int_int_p_q_const__char_p_q_const__char_p_void__void.getCPtr(lpFunction), SWIGTYPE_p_void.getCPtr(lpCbObj));
  }

  public virtual void setLogCallBack(SWIGTYPE_p_f_unsigned_int_p_q_const__char_p_void__void lpFunction, SWIGTYPE_p_void lpCbObj) {
    migratorPINVOKE.ECIMigratorInterface_setLogCallBack(swigCPtr, SWIGTYPE_p_f_unsigned_int_p_q_const__char_p_void__void.getCPtr(lpFunction), SWIGTYPE_p_void.getCPtr(lpCbObj));
  }

  public virtual void setSyncerProgressCallBack(SWIGTYPE_p_f_double_unsigned_long_p_void_int_int__void lpFunction, SWIGTYPE_p_void lpCbObj) {
    migratorPINVOKE.ECIMigratorInterface_setSyncerProgressCallBack(swigCPtr, SWIGTYPE_p_f_double_unsigned_long_p_void_int_int__void.getCPtr(lpFunction), SWIGTYPE_p_void.getCPtr(lpCbObj));
  }

  public virtual void setLogFile(string cwDir, string logFile) {
    migratorPINVOKE.ECIMigratorInterface_setLogFile(swigCPtr, cwDir, logFile);
    // Native code can record an exception during the call instead of returning a code, and it is
    // rethrown here. Only this setter and SetHTMLReportFileName check for one.
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void SetHTMLReportFileName(string reportFileName) {
    migratorPINVOKE.ECIMigratorInterface_SetHTMLReportFileName(swigCPtr, reportFileName);
    if (migratorPINVOKE.SWIGPendingException.Pending) throw migratorPINVOKE.SWIGPendingException.Retrieve();
  }

  public virtual void setCaller(ECMigratorCaller caller) {
    migratorPINVOKE.ECIMigratorInterface_setCaller(swigCPtr, ECMigratorCaller.getCPtr(caller));
  }

}

}
