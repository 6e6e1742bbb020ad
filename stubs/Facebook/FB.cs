// Stands in for the Facebook Unity SDK (Facebook.Unity): init, login, Graph API calls and app requests, answered by the in-process graph (Graph.cs).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }
    public enum OGActionType { SEND }

    public interface IResult { string Error { get; } bool Cancelled { get; } string RawResult { get; } }
    public interface IGraphResult : IResult { }
    public interface ILoginResult : IResult { }
    public interface IAppRequestResult : IResult { }

    internal class Result : IGraphResult, ILoginResult, IAppRequestResult
    {
        public string Error { get; }
        public bool Cancelled => false; // no dialog is shown, so nothing can be cancelled
        public string RawResult { get; }
        internal Result(string error, string raw) { Error = error; RawResult = raw; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public IEnumerable<string> Permissions { get; }
        internal AccessToken(IEnumerable<string> permissions) { Permissions = permissions.ToList(); }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;
        public static string AppId => Graph.AppId;

        // Reloads the graph file and starts logged out; the callback comes next frame.
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            Graph.Load();
            AccessToken.CurrentAccessToken = null;
            IsInitialized = true;
            if (onInitComplete != null) EngineHost.Defer(() => onInitComplete());
        }

        public static void ActivateApp() { } // an app event; nothing to record here

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) => LogIn(permissions, callback);

        // Sign-in always succeeds as the graph's user; granted permissions add up while logged in.
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            List<string> asked = (permissions ?? Enumerable.Empty<string>()).ToList();
            EngineHost.Defer(() =>
            {
                Result r = Graph.NotInitialized();
                if (r == null)
                {
                    AccessToken.CurrentAccessToken = new AccessToken((AccessToken.CurrentAccessToken?.Permissions ?? Enumerable.Empty<string>()).Union(asked));
                    r = Graph.Login(AccessToken.CurrentAccessToken.Permissions);
                }
                callback?.Invoke(r);
            });
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Result r = Graph.NotInitialized() ?? Graph.Api(query, method, formData, AccessToken.CurrentAccessToken?.Permissions);
            if (callback != null) EngineHost.Defer(() => callback(r));
        }

        // Generic so that a bare null form still picks the dictionary overload above.
        public static void API<TForm>(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, TForm formData) where TForm : WWWForm => API(query, method, callback);

        /// <summary>
        /// filters, excludeIds, maxRecipients and title are not used and no dialog opens, so the
        /// request goes straight to the given ids; the SDK shows a request dialog built from these
        /// arguments, where the user confirms or picks recipients.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Result r = Graph.NotInitialized() ?? Graph.AppRequest(message, to, data, AccessToken.CurrentAccessToken?.Permissions);
            if (r.Error == null) Debug.Log("FB: app request " + r.RawResult);
            if (callback != null) EngineHost.Defer(() => callback(r));
        }

        /// <summary>
        /// actionType and objectId are dropped, so this sends a plain request; the SDK attaches the
        /// action and the object to it.
        /// </summary>
        public static void AppRequest(string message, OGActionType actionType, string objectId, IEnumerable<string> to, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null) => AppRequest(message, to, null, null, null, data, title, callback);
    }
}
