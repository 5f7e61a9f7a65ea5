/*
 * Observable float that converts implicitly to float.
 */
using UnityEngine;

public class GFloat : GData<float>
{
    public GFloat(float val){
        Data = val;
    }

    public static implicit operator float(GFloat v){ return v.Data; }
}
