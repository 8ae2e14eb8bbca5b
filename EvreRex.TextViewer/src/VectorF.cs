/*
 * A two-component single-precision vector with sequential layout, component-wise addition and
 * subtraction, and exact equality tests.
 */
#region Using statements

using System;
using System.Runtime.InteropServices;

#endregion

[StructLayout(LayoutKind.Sequential)]
internal struct VectorF
{
  public Single X;
  public Single Y;

  #region Constructors

  public VectorF(VectorF vector)
  {
    X = vector.X;
    Y = vector.Y;
  }

  public VectorF(float x, float y)
  {
    X = x;
    Y = y;
  }

  #endregion

  #region Overloaded operators

  public static VectorF operator +(VectorF left, VectorF right)
  {
    return new VectorF(left.X + right.X, left.Y + right.Y);
  }

  public static VectorF operator -(VectorF left, VectorF right)
  {
    return new VectorF(left.X - right.X, left.Y - right.Y);
  }

  #endregion

  public override Boolean Equals(object obj)
  {
    // Null or any object that is not a VectorF compares unequal; otherwise the components are
    // compared exactly.
    if (obj == null || !(obj is VectorF))
      return false;
    return EqualsVector((VectorF)obj);
  }

  public Boolean EqualsVector(VectorF other)
  {
    return X == other.X && Y == other.Y;
  }

  public Boolean IsZero()
  {
    // Uses an exact comparison, so a tiny component such as 1e-7 is not zero, while -0.0 counts as
    // zero.
    return X == 0.0 && Y == 0.0;
  }
}
