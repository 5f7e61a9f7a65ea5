/*
 * Observable string that converts implicitly to string.
 */
using UnityEngine;

public class GString : GData<string>
{
    public GString(string val){
        Data = val;
    }

    public static implicit operator string(GString v){ return v.Data; }
}
