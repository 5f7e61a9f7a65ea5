/*
 * Observable int pair that converts to the ratio value1/value2; value2 changes only through the
 * constructor or Reset, while value1 can be set directly or as a fraction.
 */
using UnityEngine;

public struct int2{
	public int value1, value2;

    /// <summary>
    /// Gives 0 when value2 is 0.
    /// </summary>
    public static implicit operator float(int2 v){
        return (v.value2 != 0) ? (float)v.value1/(float)v.value2 : 0f;
    }
}

public class GInt2 : GData<int2>
{
    private float divByZeroValue;

    private bool clamp;

	public GInt2(int val1, int val2, float valueIfDivByZero=0, bool clampValue1=false){
        divByZeroValue = valueIfDivByZero;
        clamp = clampValue1;

		Data = new int2{value1= val1, value2= val2};
	}

	/// <summary>
	/// Unlike the base Reset, this keeps the listeners and notifies them if the pair changed.
	/// </summary>
	public void Reset(int val1, int val2){
		Data = new int2{value1= val1, value2= val2};
	}


    public int value1{
        get { return _data.value1; }
        set {
            if (_data.value1 == value) return;

            // With clamping on and value2 non-zero, value1 stays in 0..value2: with value2 = 10,
            // 15 becomes 10 and -3 becomes 0.
            _data.value1 = (clamp && value2 != 0) ? Mathf.Max(0, Mathf.Min(value2, value)) : value;
            if(_onChange !=null)
                _onChange(_data);
        }
    }

    public int value2{
        get { return _data.value2; }
    }

	public GInt2 SetFloat(float val){
		val = Mathf.Clamp01(val);
		// With value2 = 10, a fraction of 0.26 gives round(2.6) = 3.
		int ret = Mathf.RoundToInt(_data.value2*val);
        if (ret == _data.value1) return this;

		_data.value1 = ret;
        if (_onChange !=null)
            _onChange(_data);

		return this;
	}

    public static implicit operator float(GInt2 v){
        // divByZeroValue replaces the struct's 0 when value2 is 0; otherwise {3, 10} gives 0.3.
        return (v.Data.value2 == 0) ? v.divByZeroValue : v.Data;
    }
}
