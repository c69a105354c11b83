// Stand-in for the Facebook SDK (Facebook.Unity): initialises and answers every log-in as not logged in, with an error text; only a test's own call sets it logged in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        string Error { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public string TokenString { get; private set; }

        public static AccessToken CurrentAccessToken { get; internal set; }

        internal AccessToken(string tokenString) { TokenString = tokenString; }
    }

    public static class FB
    {
        class LoginResult : ILoginResult
        {
            public string Error { get; set; }
            public AccessToken AccessToken { get; set; }
        }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(Action onInitComplete = null, Action<bool> onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) Host.Post(onInitComplete);
        }

        /// <summary>Answers on the next frame: logged in only after SetLoggedInForTest, else an error text.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, Action<ILoginResult> callback = null)
        {
            var result = new LoginResult { AccessToken = AccessToken.CurrentAccessToken };
            if (result.AccessToken == null) result.Error = "Facebook sign-in is not available here";
            int generation = NetState.generation;
            if (callback != null) Host.Post(() => { if (generation == NetState.generation) callback(result); });
        }

        /// <summary>Test API: log-ins succeed with this token from now on; null logs out again.</summary>
        public static void SetLoggedInForTest(string token)
        {
            AccessToken.CurrentAccessToken = token == null ? null : new AccessToken(token);
        }

        internal static void Clear() { IsInitialized = false; AccessToken.CurrentAccessToken = null; }
    }
}
