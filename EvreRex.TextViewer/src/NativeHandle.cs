/*
 * Holds one IntPtr in a sequential-layout struct, with implicit conversions both ways so a
 * NativeHandle and an IntPtr can be passed where the other is expected.
 */
#region Using directives

using System;
using System.Runtime.InteropServices;

#endregion

[StructLayout(LayoutKind.Sequential)]
internal struct NativeHandle
{
  public IntPtr Value;

  #region Constructors

  private NativeHandle(IntPtr value)
  {
    Value = value;
  }

  #endregion

  #region Overloaded operators

  public static implicit operator IntPtr(NativeHandle handle)
  {
    return handle.Value;
  }

  public static implicit operator NativeHandle(IntPtr value)
  {
    return new NativeHandle(value);
  }

  #endregion
}
