// Stand-in for Firebase Remote Config (Firebase.RemoteConfig, the static pre-7.1 API): a working
// replacement of the remote server. The server's values are the members of the JSON object in the
// file that the setting REMOTE_CONFIG_FILE names (unset or missing file: no values). FetchAsync
// reads them and completes at once; ActivateFetched makes the fetched values the ones GetValue
// answers with; a missing key reads as the empty string. Cleared on Engine.Resetting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        readonly string value;
        internal ConfigValue(string value) { this.value = value; }
        public string StringValue => value ?? "";
    }

    public static class FirebaseRemoteConfig
    {
        static Dictionary<string, string> fetched, active = new Dictionary<string, string>();

        static FirebaseRemoteConfig()
        {
            Engine.Resetting += () => { fetched = null; active = new Dictionary<string, string>(); };
        }

        public static Task FetchAsync()
        {
            var values = new Dictionary<string, string>();
            var file = Environment.GetEnvironmentVariable("REMOTE_CONFIG_FILE");
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                foreach (var p in JObject.Parse(File.ReadAllText(file)).Properties())
                    values[p.Name] = p.Value.Type == JTokenType.String ? (string)p.Value : p.Value.ToString(Newtonsoft.Json.Formatting.None);
            }
            fetched = values;
            return Task.CompletedTask;
        }

        /// <summary>True when there were fetched values to activate.</summary>
        public static bool ActivateFetched()
        {
            if (fetched == null) return false;
            active = fetched;
            fetched = null;
            return true;
        }

        public static ConfigValue GetValue(string key, string configNamespace) =>
            new ConfigValue(active.TryGetValue(key, out var v) ? v : "");
    }
}
