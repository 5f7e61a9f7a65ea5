/*
 * Observable bool that converts implicitly to bool; the ! operator flips this same object in
 * place, notifies its listeners and returns it.
 */
using UnityEngine;

public class GBool : GData<bool>
{
    public GBool(bool val=false){
        Data = val;
    }

    public static implicit operator bool(GBool v){ return v.Data; }
    public static GBool operator !(GBool v){ v.Data = !v.Data; return v; }
}
