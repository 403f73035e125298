// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in service that is not rebuilt here: the
// person that the host set signs in (nobody set: a cancelled login), and the Graph API answers that
// person's profile. Answers come on the next frame, as from the real login dialog.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityStandIn;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
    }

    /// <summary>
    /// Unlike the SDK's AccessToken, which carries the token string, user id and granted
    /// permissions, this one holds only the signed-in person's first name, last name and email.
    /// </summary>
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        internal string email, firstName, lastName;
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity)
        {
            IsInitialized = true;
            onInitComplete();
        }

        /// <summary>
        /// Sends no app activation event, unlike the SDK, which logs one to Facebook's app events.
        /// </summary>
        public static void ActivateApp()
        {
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// The permissions are ignored, and every field in the profile can be read afterwards; the
        /// SDK asks for these permissions and grants only what the person allows.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string[] person = FacebookUser.Person;
            Engine.nextFrame.Add(() =>
            {
                if (person != null)
                {
                    AccessToken.CurrentAccessToken = new AccessToken { firstName = person[0], lastName = person[1], email = person[2] };
                }
                callback(new Result { Cancelled = person == null });
            });
        }

        /// <summary>
        /// Only the comma-separated list after "fields=" in the query is read, and method and
        /// formData are ignored, where the SDK sends the whole Graph request. The id is a hex
        /// string made from the email, not a numeric app-scoped id.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData)
        {
            AccessToken token = AccessToken.CurrentAccessToken;
            Engine.nextFrame.Add(() =>
            {
                if (token == null)
                {
                    callback(new Result { Error = "No one is logged in." });
                    return;
                }
                Dictionary<string, object> profile = new Dictionary<string, object>
                {
                    { "id", Derived("id", token.email) },
                    { "first_name", token.firstName },
                    { "last_name", token.lastName },
                    { "email", token.email },
                    { "token_for_business", Derived("business", token.email) }
                };
                Dictionary<string, object> answer = new Dictionary<string, object>();
                foreach (string field in query.Substring(query.IndexOf("fields=") + 7).Split(','))
                {
                    answer[field] = profile[field];
                }
                callback(new Result { ResultDictionary = answer });
            });
        }

        static string Derived(string kind, string email)
        {
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(kind + ":" + email.ToLowerInvariant()));
            return Convert.ToHexString(hash, 0, 12).ToLowerInvariant();
        }
    }
}

namespace UnityStandIn
{
    /// <summary>
    /// Who signs in at the Facebook stand-in: first name, last name and email, or null for nobody.
    /// </summary>
    public static class FacebookUser
    {
        public static string[] Person;
    }
}
