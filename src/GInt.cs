/*
 * Observable int that converts implicitly to int.
 */
using UnityEngine;

public class GInt : GData<int>
{
    public GInt(int val){
        Data = val;
    }

    public static implicit operator int(GInt v){ return v.Data; }
    /// <summary>
    /// These operators change the left operand in place through Data, which notifies its listeners,
    /// and return that same object instead of a new one.
    /// </summary>
    public static GInt operator +(GInt v1, GInt v2){ v1.Data += v2.Data; return v1; }
    public static GInt operator -(GInt v1, GInt v2){ v1.Data -= v2.Data; return v1; }

    public static GInt operator ++(GInt v){ v.Data ++; return v; }
    public static GInt operator --(GInt v){ v.Data --; return v; }
}
