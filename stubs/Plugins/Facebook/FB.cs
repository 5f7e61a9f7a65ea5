// Stand-in for the Facebook SDK for Unity (Facebook.Unity): signs in a local test user, no network.
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    public interface IShareResult : IResult
    {
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    internal class FBResult : IGraphResult, IAppRequestResult, IShareResult, ILoginResult
    {
        public FBResult(Dictionary<string, object> result, string error = null)
        {
            this.ResultDictionary = result;
            this.RawResult = Json.Serialize(result);
            this.Error = error;
            this.AccessToken = AccessToken.CurrentAccessToken;
        }

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get { return false; } }
        public AccessToken AccessToken { get; private set; }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            this.TokenString = tokenString;
            this.UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    public static class FB
    {
        /// <summary>
        /// The local test user that every login signs in.
        /// </summary>
        public const string TestUserId = "100000000000001";
        public const string TestUserName = "Test User";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            // Calls onInitComplete at once and never calls onHideUnity, which the SDK calls when
            // its dialogs hide or show the game.
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// Empty here; the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp()
        {
        }

        /// <summary>
        /// Signs in the test user with a token made on the spot: "userId|random", so the stand-in server knows the user.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // No login dialog is shown and permissions are ignored: unlike the SDK, login always
            // succeeds and is never cancelled.
            AccessToken.CurrentAccessToken = new AccessToken(TestUserId + "|" + Guid.NewGuid().ToString("N"), TestUserId);
            if (callback != null)
            {
                callback(new FBResult(new Dictionary<string, object>
                {
                    { "access_token", AccessToken.CurrentAccessToken.TokenString },
                    { "user_id", TestUserId }
                }));
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Answers from the test user: its id and name, two invitable friends, and an empty list for any other friends query.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            FBResult result;
            // No Graph request is sent; method and formData are ignored, and the answer depends
            // only on the query text.
            if (!IsLoggedIn)
            {
                result = new FBResult(new Dictionary<string, object>
                {
                    { "error", new Dictionary<string, object> { { "message", "An active access token must be used" }, { "type", "OAuthException" } } }
                }, "An active access token must be used");
            }
            else if (query.Contains("invitable_friends"))
            {
                result = new FBResult(new Dictionary<string, object> { { "data", new List<object>
                {
                    new Dictionary<string, object> { { "id", "invitable-1" }, { "name", "Mai" } },
                    new Dictionary<string, object> { { "id", "invitable-2" }, { "name", "Lan" } }
                } } });
            }
            else if (query.Contains("friends"))
            {
                result = new FBResult(new Dictionary<string, object> { { "data", new List<object>() } });
            }
            else
            {
                result = new FBResult(new Dictionary<string, object> { { "id", TestUserId }, { "name", TestUserName } });
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            // No request dialog is shown: the result echoes to as the recipients, and the list is
            // empty when to is null.
            if (callback != null)
            {
                callback(new FBResult(new Dictionary<string, object>
                {
                    { "request", Guid.NewGuid().ToString("N") },
                    { "to", new List<object>(to ?? new string[0]) }
                }));
            }
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null)
            {
                // No share dialog is shown and nothing is posted; the postId is made up.
                callback(new FBResult(new Dictionary<string, object> { { "postId", TestUserId + "_" + Guid.NewGuid().ToString("N") } }));
            }
        }
    }
}
