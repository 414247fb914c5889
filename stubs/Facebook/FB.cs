// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity), only what FacebookLogin uses.
// A sign-in stand-in: Init completes, logging in signs in one fixed local profile, the Graph API
// answers that profile's fields, LogOut clears it. Callbacks arrive on a later frame, as the SDK's do.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IGraphResult : IResult
    {
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; internal set; }
        public string UserId { get; internal set; }
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
    }

    public static class FB
    {
        const string LocalUserId = "100000000000001";
        const string LocalFirstName = "Local";
        const string LocalLastName = "Player";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            Engine.Post(() => onInitComplete?.Invoke());
        }

        /// <summary>
        /// Only writes to the log, whereas the SDK also logs an app-activation event with Facebook.
        /// </summary>
        public static void ActivateApp() => Debug.Log("[Facebook] activate app");

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // Permissions are ignored and login always succeeds without showing a dialog, so the
            // result never carries an error or a cancellation, unlike the SDK.
            AccessToken.CurrentAccessToken = new AccessToken { UserId = LocalUserId, TokenString = "local-" + LocalUserId };
            Debug.Log("[Facebook] logged in " + LocalUserId);
            var result = new Result { RawResult = "{\"user_id\":\"" + LocalUserId + "\"}" };
            Engine.Post(() => callback?.Invoke(result));
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            Debug.Log("[Facebook] logged out");
        }

        /// <summary>
        /// Answers "me" with the fields the query names (id, name, first_name, last_name,
        /// picture); the picture is a blank one written beside the player's data.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // The HTTP method is ignored and every query path is answered from the local profile,
            // whereas the SDK sends the request to the Graph API.
            var result = !IsLoggedIn ? new Result { Error = "No access token" } : new Result { RawResult = Profile(query) };
            Engine.Post(() => callback?.Invoke(result));
        }

        static string Profile(string query)
        {
            int q = query.IndexOf("fields=", StringComparison.Ordinal);
            var fields = q < 0 ? new[] { "id", "name" } : query.Substring(q + 7).Split('&')[0].Split(',');
            var json = new SimpleJSON.JSONObject();
            foreach (var field in fields)
            {
                switch (field.Split('.')[0])
                {
                    case "id": json.Add("id", LocalUserId); break;
                    case "name": json.Add("name", LocalFirstName + " " + LocalLastName); break;
                    case "first_name": json.Add("first_name", LocalFirstName); break;
                    case "last_name": json.Add("last_name", LocalLastName); break;
                    case "picture":
                        var data = new SimpleJSON.JSONObject();
                        data.Add("url", "file://" + PicturePath());
                        var picture = new SimpleJSON.JSONObject();
                        picture.Add("data", data);
                        json.Add("picture", picture);
                        break;
                }
            }
            return json.ToString();
        }

        static string PicturePath()
        {
            var path = Path.Combine(Application.persistentDataPath, "fb_profile.png");
            if (!File.Exists(path))
            {
                File.WriteAllBytes(path, new Texture2D(64, 64).EncodeToPNG());
            }
            return path;
        }
    }
}
