using System.Collections.Generic;
using Facebook.MiniJSON;

/// <summary>
/// Facebook helpers.
/// </summary>
public class FBWrapper
{
    private static FBWrapper _instance;

    public static FBWrapper Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new FBWrapper();
            }
            return _instance;
        }
    }

    /// <summary>
    /// A Graph API result (raw JSON) as a dictionary, e.g. {"data":[friends]}.
    /// </summary>
    public Dictionary<string, object> DeserializeFBResult(string result)
    {
        return (Dictionary<string, object>)Json.Deserialize(result);
    }
}
