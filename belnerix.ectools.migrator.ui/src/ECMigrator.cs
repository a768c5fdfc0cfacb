/*
 * Concrete migrator that managed code creates with new ECMigrator(), which owns its native object.
 * The class keeps the raw pointer itself, while the base class receives the pointer returned by
 * migratorPINVOKE.ECMigratorUpcast.
 */
namespace belnerix.ectools.migrator.ui {

using System;
using System.Runtime.InteropServices;

public class ECMigrator : ECIMigratorInterface {
  private HandleRef swigCPtr;

  internal ECMigrator(IntPtr cPtr, bool cMemoryOwn) : base(migratorPINVOKE.ECMigratorUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(ECMigrator obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~ECMigrator() {
    Dispose();
  }

  public override void Dispose() {
    lock(this) {
      if(swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          // Clearing ownership before base.Dispose makes the base skip
          // delete_ECIMigratorInterface, so the native object is deleted only once, through
          // delete_ECMigrator.
          swigCMemOwn = false;
          migratorPINVOKE.delete_ECMigrator(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
      base.Dispose();
    }
  }

  public ECMigrator() : this(migratorPINVOKE.new_ECMigrator(), true) {
  }

}

}
