/*
 * Stores per-directory client data files in a ClientData folder under Unity's persistent data
 * path. Each file is JSON holding a directory name, a hash, and a content string that is itself a
 * JSON object mapping file names to file text. Create(directory, hash, content) builds one entry
 * and writes it to disk. Create(directory) and CreateAll read entries back, and CreateAll drops
 * any that fail to load. GetFile looks up one file in the parsed content and raises a critical
 * client error when a required file is missing.
 */
using Priberen.MobileFramework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

using Newtonsoft.Json;

public class PersistentClientData
{
    
    public class JSONPersistenceData
    {
        public string Directory;
        public string Hash;
        public string Content;

        /// <summary>
        /// Parse cache, filled on first use and reused by every later lookup.
        /// </summary>
        [NonSerialized]
        private Dictionary<string, string> m_parsedContent;

        public Dictionary<string, string> GetParsedContent()
        {
            if (m_parsedContent == null)
            {
                // Parsed only once, so later changes to Content are not picked up; a null parse
                // result is not cached and is retried on the next call.
                m_parsedContent = JsonConvert.DeserializeObject<Dictionary<string, string>>(Content);
            }
            return m_parsedContent;
        }

        public string GetFile(string file, bool depend = true)
        {
            Dictionary<string, string> parsed = GetParsedContent();

            if (parsed != null)
            {
                if (parsed.ContainsKey(file))
                {
                    return parsed[file];
                }
            }

            Debug.LogError("The file '" + file + "' isn't in the client data of directory '" + Directory + "'");
            // A missing required file queues a critical error and returns an empty string, while
            // an optional one returns null, so callers can tell the two cases apart.
            if (depend)
            {
                ClientErrorHandler.Instance.ThrowCriticalError("missing file " + file + " in client data of '" + Directory + "'", (int)ErrorCode.CLIENT_ERROR, false);
                return string.Empty;
            }
            return null;
        }
    }

    private JSONPersistenceData m_Data;

    private PersistentClientData()
    {
    }

    public JSONPersistenceData Data
    {
        get
        {
            return m_Data;
        }
    }

    public static List<PersistentClientData> CreateAll()
    {
        var result = new List<PersistentClientData>();

        // Files in this folder are listed by bare name and reopened through Create; any that
        // cannot be read or parsed get null Data and are skipped.
        string global_path = Application.persistentDataPath + "/ClientData/";

        if (Directory.Exists(global_path))
        {
            var files = Directory.GetFiles(global_path);

            foreach (var file in files)
            {
                var data = Create(Path.GetFileName(file));
                if (data.Data != null)
                {
                    result.Add(data);
                }
            }
        }

        return result;
    }

    public static PersistentClientData Create(string directory)
    {
        PersistentClientData t = new PersistentClientData();
        // Load returns null on any failure, so Data can be null here.
        t.m_Data = t.Load(directory);
        return t;
    }

    public static PersistentClientData CreateFallback(string data)
    {
        return new PersistentClientData() { m_Data = JsonConvert.DeserializeObject<JSONPersistenceData>(data) };
    }

    public static PersistentClientData Create(string directory, string hash, string content)
    {
        var t = new PersistentClientData();
        t.m_Data = new JSONPersistenceData();
        t.m_Data.Directory = directory;
        t.m_Data.Hash = hash;
        t.m_Data.Content = content;
        t.Save();
        return t;
    }

    public static PersistentClientData CreateNull(string directory)
    {
        var t = new PersistentClientData();
        t.m_Data = new JSONPersistenceData();
        t.m_Data.Directory = directory;
        t.m_Data.Hash = string.Empty;
        // Not written to disk; the placeholder content is valid JSON, so GetParsedContent succeeds
        // and lookups for real file names simply miss.
        t.m_Data.Content = "{ \"none\": \"none\" }";
        return t;
    }

    public string GetFile(string file, bool depend = true)
    {
        return Data.GetFile(file, depend);
    }

    private JSONPersistenceData Load(string directory)
    {
        try
        {
            StringBuilder sb = new StringBuilder();
            // Reads the given name with no extension added; CreateAll passes full file names,
            // while Save writes "<directory>.json".
            using (StreamReader sr = new StreamReader(Application.persistentDataPath + "/ClientData/" + directory))
            {
                string line;
                while ((line = sr.ReadLine()) != null)
                {
                    sb.AppendLine(line);
                }
            }
            string message = sb.ToString();

            // A missing file, a read failure, or invalid JSON all end in the catch below and
            // return null.
            return JsonConvert.DeserializeObject<JSONPersistenceData>(message);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("<color=orage>[Client Data] </color>" + e.ToString());

            return null;
        }
    }

    private void Save()
    {
        Galvomex.Debug.Log("<color=orage>[Client Data] </color>Saved directory '" + m_Data.Directory + "'");

        JsonSerializer serializer = new JsonSerializer();

        // Creates the folder if needed; each save overwrites the file for that directory.
        Directory.CreateDirectory(Application.persistentDataPath + "/ClientData/");

        using (StreamWriter sw = new StreamWriter(Application.persistentDataPath + "/ClientData/" + m_Data.Directory + ".json"))
        {
            using (JsonWriter writer = new JsonTextWriter(sw))
            {
                serializer.Serialize(writer, m_Data);
            }
        }
    }
}
