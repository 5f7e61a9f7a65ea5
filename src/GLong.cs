/*
 * Observable long that converts implicitly to long.
 */
using UnityEngine;

public class GLong : GData<long>
{
    public GLong(long val){
        Data = val;
    }

    public static implicit operator long(GLong v){ return v.Data; }
    /// <summary>
    /// These operators change the left operand in place through Data, which notifies its listeners,
    /// and return that same object.
    /// </summary>
    public static GLong operator +(GLong v1, GLong v2){ v1.Data += v2.Data; return v1; }
    public static GLong operator -(GLong v1, GLong v2){ v1.Data -= v2.Data; return v1; }

    public static GLong operator ++(GLong v){ v.Data ++; return v; }
    public static GLong operator --(GLong v){ v.Data --; return v; }
}
