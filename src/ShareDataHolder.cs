/*
 * Lazily loads share entries, keyed by name, from the "ShareData" file in the "balancing" client
 * data directory, and caches them in a static field once parsed. Get always returns an entry,
 * adding a blank one for an unknown key. When the file is missing or empty, a new uncached
 * instance is returned on every access, so entries Get adds to it are lost on the next call.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class ShareDataHolder
{
    public const string ClientDataDirectory = "balancing";

    public class InternData
    {
        public class ShareInfo
        {
            public string ShortLink = string.Empty;
            public string Link = string.Empty;
            public string Name = string.Empty;
            public string Caption = string.Empty;
            public string Description = string.Empty;
            public string Picture = string.Empty;
            public string TwitterPic = string.Empty;
        }

        public Dictionary<string, ShareInfo> Shares = new Dictionary<string, ShareInfo>();
    }

    private static InternData m_data = null;
    public static InternData Data
    {
        get
        {
            if (m_data != null)
            {
                return m_data;
            }
            string file = ClientDataSyncHandler.Instance.GetDirectory(ClientDataDirectory, true).GetFile("ShareData", true);
            if (file == null || file.Length == 0)
            {
                return new InternData(); //empty
            }
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // With this setting, a JSON property that has no matching field in InternData or
            // ShareInfo makes deserialization throw, and nothing is cached.
            settings.MissingMemberHandling = MissingMemberHandling.Error;
            m_data = JsonConvert.DeserializeObject<InternData>(file, settings);
            return m_data;
        }
    }

    public static InternData.ShareInfo Get(string key)
    {
        InternData data = Data;
        // A missing key gets an entry whose fields are all empty strings, so callers never receive
        // null.
        if (!data.Shares.ContainsKey(key))
        {
            data.Shares.Add(key, new InternData.ShareInfo());
        }
        return data.Shares[key];
    }
}
