// Stand-in for JSONObject (Matt Schoen / Defective Studios): real JSON, handed on to Facebook.MiniJSON.Json.
using System.Collections.Generic;
using Facebook.MiniJSON;

public class JSONObject
{
    private readonly object value;

    /// <summary>
    /// The value when this object is a JSON string, else null.
    /// </summary>
    public string str;

    public JSONObject(string str) : this(Json.Deserialize(str))
    {
    }

    private JSONObject(object value)
    {
        this.value = value;
        this.str = value as string;
    }

    public JSONObject this[string index]
    {
        get { return this.GetField(index); }
    }

    public JSONObject GetField(string name)
    {
        var fields = this.value as Dictionary<string, object>;
        object field;
        return fields != null && fields.TryGetValue(name, out field) ? new JSONObject(field) : null;
    }
}
