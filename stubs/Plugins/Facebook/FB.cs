// Stand-in for the Facebook SDK for Unity (Facebook.Unity): no network is reached. Init succeeds
// at once; a login signs in one local identity (a fixed user id and token); FB.API answers from
// that identity (id and name as JSON, a blank picture) and keeps the paths posted to; app links are empty; Canvas payments
// answer unpaid; app events are kept in a list.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    public interface IAccessTokenRefreshResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IPayResult : IResult
    {
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    internal class Result : ILoginResult, IGraphResult, IAppLinkResult, IAccessTokenRefreshResult, IPayResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public AccessToken AccessToken { get; set; }
        public Texture2D Texture { get; set; }
        public string Url { get; set; }

        public override string ToString()
        {
            return RawResult;
        }
    }

    public static class FB
    {
        public const string LocalUserId = "100000000000001";
        public const string LocalUserName = "Local Player";
        public const string LocalToken = "local-access-token";

        private static readonly List<string> loggedEvents = new List<string>();

        public static string AppId { get; private set; }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>The graph paths posted to so far while logged in (e.g. "me/photos").</summary>
        public static IList<string> Posted
        {
            get { return posted; }
        }

        private static readonly List<string> posted = new List<string>();

        /// <summary>The app events logged so far (name only).</summary>
        public static IList<string> LoggedEvents
        {
            get { return loggedEvents; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            AppId = "local-app";
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            // Both read and publish logins come here and ignore the permissions: no dialog is
            // shown, and the login never fails or is cancelled, where the real SDK asks the user.
            LogIn(callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(callback);
        }

        private static void LogIn(FacebookDelegate<ILoginResult> callback)
        {
            AccessToken.CurrentAccessToken = new AccessToken(LocalToken, LocalUserId);
            if (callback != null)
            {
                callback(new Result { AccessToken = AccessToken.CurrentAccessToken, RawResult = "{\"user_id\":\"" + LocalUserId + "\",\"access_token\":\"" + LocalToken + "\"}" });
            }
        }

        /// <summary>
        /// This overload ignores the method and form data and never adds to Posted, even for a POST
        /// while logged in; the real SDK sends the request to the Graph API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Answer(query, callback);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, WWWForm formData)
        {
            if (method == HttpMethod.POST && IsLoggedIn)
            {
                posted.Add(query);
            }
            Answer(query, callback);
        }

        private static void Answer(string query, FacebookDelegate<IGraphResult> callback)
        {
            Result result = new Result();
            if (!IsLoggedIn)
            {
                result.Error = "Not logged in";
            }
            else if (query.TrimStart('/').StartsWith("me/picture"))
            {
                // Leading slashes are trimmed and only the prefix is tested, so
                // "/me/picture?type=large" also lands here.
                result.Texture = new Texture2D(128, 128);
                result.RawResult = string.Empty;
            }
            else
            {
                result.RawResult = "{\"id\":\"" + LocalUserId + "\",\"name\":\"" + LocalUserName + "\"}";
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            // The value to sum and the parameters are dropped, where the real SDK sends them with
            // the event.
            loggedEvents.Add(logEvent);
        }

        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            callback(new Result { Url = string.Empty, RawResult = "{}" });
        }

        public static class Canvas
        {
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                if (callback != null)
                {
                    callback(new Result { Error = "unpaid", RawResult = "{}" });
                }
            }
        }

        public static class Mobile
        {
            public static void RefreshCurrentAccessToken(FacebookDelegate<IAccessTokenRefreshResult> callback = null)
            {
                // No server is asked: the current token comes back unchanged.
                Result result = new Result { AccessToken = AccessToken.CurrentAccessToken, RawResult = "{}" };
                if (result.AccessToken == null)
                {
                    result.Error = "Not logged in";
                }
                if (callback != null)
                {
                    callback(result);
                }
            }

            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback = null)
            {
                if (callback != null)
                {
                    callback(new Result { Url = string.Empty, RawResult = "{}" });
                }
            }
        }
    }
}
