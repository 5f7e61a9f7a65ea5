using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// The game's bridge to the Facebook SDK. Each callback gets the SDK result as a dictionary, with
/// "cancelled" and "error" added when the SDK reports them; a login adds "access_token".
/// </summary>
public static class NativeToolkit
{
    public static void FacebookInit(Action onComplete)
    {
        FB.Init(() => onComplete());
    }

    public static void FacebookLogin(Action<Dictionary<string, object>> onComplete)
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, result =>
        {
            Dictionary<string, object> data = ToDictionary(result);
            if (FB.IsLoggedIn)
            {
                data["access_token"] = AccessToken.CurrentAccessToken.TokenString;
            }
            onComplete(data);
        });
    }

    public static void FacebookLogout()
    {
        FB.LogOut();
    }

    /// <summary>
    /// Shares the link with name as its title; an empty picture shares none.
    /// </summary>
    public static void FacebookPostToWall(string name, string caption, string description, string picture, string link, Action<Dictionary<string, object>> onComplete)
    {
        FB.ShareLink(new Uri(link), name, description, string.IsNullOrEmpty(picture) ? null : new Uri(picture), result => onComplete(ToDictionary(result)));
    }

    private static Dictionary<string, object> ToDictionary(IResult result)
    {
        var data = result.ResultDictionary == null ? new Dictionary<string, object>() : new Dictionary<string, object>(result.ResultDictionary);
        if (result.Cancelled)
        {
            data["cancelled"] = true;
        }
        if (result.Error != null)
        {
            data["error"] = result.Error;
        }
        return data;
    }
}
