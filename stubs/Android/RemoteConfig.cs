// Stand-in for the remote-config service on the Java side: it serves the JSON file that the
// REMOTE_CONFIG setting names ({} when unset); a key it lacks gives the caller's default.
using System;
using System.IO;
using SimpleJSON;

namespace Android
{
    public static class RemoteConfig
    {
        static string config;

        /// <summary>The whole config as JSON text; type 1 (a re-update) reads the file anew.</summary>
        public static string getConfigString(int type)
        {
            if (config == null || type == 1)
            {
                var path = Environment.GetEnvironmentVariable("REMOTE_CONFIG");
                config = string.IsNullOrEmpty(path) ? "{}" : File.ReadAllText(path);
            }
            return config;
        }

        static JSONNode Get(string key) => JSON.Parse(getConfigString(0))[key];

        public static int getValue(string key, int defaultValue) => Get(key) == null ? defaultValue : Get(key).AsInt;

        /// <summary>On as remote config reads a flag: true, or a number other than 0.</summary>
        public static bool isEnabled(string key) => Get(key).Value == "true" || Get(key).AsDouble != 0;
    }
}
