/*
 * Opaque, non-owning holder for the native function pointer passed to setProgressCallBack. getCPtr
 * turns a null holder into a zero pointer, and the protected constructor leaves subclasses with a
 * zero pointer too.
 */
namespace belnerix.ectools.migrator.ui {

using System;
using System.Runtime.InteropServices;

public class SWIGTYPE_p_f_int_int_p_q_const__char_p_q_const__char_p_void__void {
  private HandleRef swigCPtr;

  internal SWIGTYPE_p_f_int_int_p_q_const__char_p_q_const__char_p_void__void(IntPtr cPtr, bool futureUse) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  protected SWIGTYPE_p_f_int_int_p_q_const__char_p_q_const__char_p_void__void() {
    swigCPtr = new HandleRef(null, IntPtr.Zero);
  }

  internal static HandleRef getCPtr(SWIGTYPE_p_f_int_int_p_q_const__char_p_q_const__char_p_void__void obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

}

}
