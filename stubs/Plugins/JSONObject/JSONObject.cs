// Stand-in for JSONObject (Matt Schoen / Defective Studios): real JSON, handed on to System.Text.Json.
using System.Text.Json;

public class JSONObject
{
    private readonly JsonElement element;

    /// <summary>
    /// The value when this object is a JSON string, else null.
    /// </summary>
    public string str;

    public JSONObject(string str) : this(JsonDocument.Parse(str).RootElement)
    {
    }

    private JSONObject(JsonElement element)
    {
        this.element = element;
        if (element.ValueKind == JsonValueKind.String)
        {
            this.str = element.GetString();
        }
    }

    public JSONObject this[string index]
    {
        get { return this.GetField(index); }
    }

    public JSONObject GetField(string name)
    {
        JsonElement field;
        if (this.element.ValueKind == JsonValueKind.Object && this.element.TryGetProperty(name, out field))
        {
            return new JSONObject(field);
        }
        return null;
    }
}
