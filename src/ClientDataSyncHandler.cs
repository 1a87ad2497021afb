/*
 * Keeps the client's data directories in memory, keyed by directory name, and keeps them in step
 * with the server. Awake loads the persisted directories, then fills any gaps from bundled
 * fallback text assets. GetRequestClientFilesData reports the stored hash of each directory.
 * UpdateClientFiles takes the server's changed directories, each as base64 gzip text, and hashes
 * and unpacks each one. It then replaces the entries and raises OnDirectoryContentChanged. Callers
 * reach the single component through Instance and read entries with GetDirectory.
 */
using Galvomex;
using System.Collections.Generic;
using System;
using System.Text;

using System.IO;
using ICSharpCode.SharpZipLib.GZip;
using System.Xml.Serialization;

public class ClientDataSyncHandler : UnityEngine.MonoBehaviour
{
    public event Action<string> OnDirectoryContentChanged;
    public event Action SyncResponseHandled;

    private Dictionary<string, PersistentClientData> m_data = new Dictionary<string, PersistentClientData>();

    /// <summary>
    /// Set true once the first sync response has been processed, and cleared only by the Instance
    /// getter when it first sets up the instance.
    /// </summary>
    private bool alreadyReceivedSomeSyncRequestResponse = false;
    
    private static ClientDataSyncHandler m_instance = null;
    public static ClientDataSyncHandler Instance
    {
        get
        {
            if (m_instance != null)
            {
                return m_instance;
            }

            // After the first setup the getter never creates a new object, so once OnDestroy
            // clears the instance it returns null.
            if (m_created)
            {
                return null;
            }

            var go = UnityEngine.GameObject.Find("Client Sync");
            if (go == null)
            {
                go = new UnityEngine.GameObject("Client Sync", typeof(ClientDataSyncHandler));
            }

            UnityEngine.Object.DontDestroyOnLoad(go);
            // GetComponent gives null when an existing Client Sync object lacks this component.
            m_instance = go.GetComponent<ClientDataSyncHandler>();
            m_created = true;
            m_instance.alreadyReceivedSomeSyncRequestResponse = false;
            return m_instance;
        }
    }

    public bool IsSyncHandled { get { return this.alreadyReceivedSomeSyncRequestResponse; } }

    private void Awake()
    {
        // A second component is reported as a critical error and skips all loading, but it is not
        // removed.
        if (m_wokenUp)
        {
            ClientErrorHandler.Instance.ThrowCriticalError("duplicated sync handler!", (int)ExceptionType.CLIENT_SCRIPT_ERROR, false);
            UnityEngine.Debug.LogError("Synchandler is in the scene already!");
            return;
        }

        m_wokenUp = true;

        // Subscribed before loading, so each persisted directory also triggers the locale reload
        // and the cache clear.
        OnDirectoryContentChanged += OnDirectoryContentChangedHandle;

        var dataList = PersistentClientData.CreateAll();
        foreach (var pcd in dataList)
        {
            // Add throws ArgumentException if two persisted entries share a directory name.
            m_data.Add(pcd.Data.Directory, pcd);

            if (OnDirectoryContentChanged != null)
            {
                OnDirectoryContentChanged(pcd.Data.Directory);
            }
        }

        // Runs after the persisted data, so fallbacks fill only directories that are still
        // missing, and they raise no change event.
        loadFallBack();
    }


    private static bool m_created = false;
    private static bool m_wokenUp = false;
    void OnDestroy()
    {
        if (m_instance == this)
        {
            m_instance = null;
        }
    }


    void loadFallBack()
    {
        var allFalls = UnityEngine.Resources.LoadAll<UnityEngine.TextAsset>("Fallback/");

        foreach (var fallback in allFalls)
        {
            if (m_data.ContainsKey(fallback.name))
            {
                continue;
            }
            Galvomex.Debug.Log("<color=orange>Client:</color> Client Data using FALLBACK for directory: " + fallback.name);
            var data = PersistentClientData.CreateFallback(fallback.text);
            m_data.Add(fallback.name, data);
        }
    }
           
    void OnDirectoryContentChangedHandle(string obj)
    {
        Debug.Log("<color=orange>Client:</color> Client Data <color=white>'" + obj + "'</color> changed.");

        // Only the localization directory reloads the locale, while every change clears
        // ClientHandlerInfo.
        if (obj.Equals("localization"))
        {
            LocText.ReloadLocale();
        }

        ClientHandlerInfo.Clear();
    }


    private void NotifySyncHandled()
    {
        // Handlers run before the flag is set, so on the first response IsSyncHandled still reads
        // false inside SyncResponseHandled.
        if (SyncResponseHandled != null)
        {
            SyncResponseHandled();
        }
        alreadyReceivedSomeSyncRequestResponse = true;
    }

    public void UpdateClientFiles(ResponseClientFiles clientFiles)
    {
        UpdateDirectories(clientFiles);
        NotifySyncHandled();
    }

    public RequestClientFiles GetRequestClientFilesData()
    {
        var requestClientFilesData = new RequestClientFiles();
        foreach (var directory in m_data.Keys)
        {
            // Every held entry is reported with its stored hash, fallback entries included.
            requestClientFilesData.DirectoryChecksums.Add(directory, m_data[directory].Data.Hash);
        }
        return requestClientFilesData;
    }

    void UpdateDirectories(ResponseClientFiles clientFiles)
    {
        foreach (var directory in clientFiles.ChangedDirectories.Keys)
        {
            var content = clientFiles.ChangedDirectories[directory];
            // The hash is taken over the base64-decoded compressed bytes, not over the unpacked
            // text.
            var pcd = PersistentClientData.Create(directory, CalculateMD5Hash(content), DecompressString(content));
            m_data[directory] = pcd;

            if (OnDirectoryContentChanged != null)
            {
                OnDirectoryContentChanged(directory);
            }
        }
    }

    public PersistentClientData GetDirectory(string directory, bool depend = true)
    {
        if (m_data.ContainsKey(directory))
        {
            return m_data[directory];
        }

        UnityEngine.Debug.LogError("The '" + directory + "'-directory isn't in the client data");
        // With depend false a missing directory yields null; otherwise a critical error is raised
        // and a placeholder from CreateNull is returned.
        if (depend)
        {
            ClientErrorHandler.Instance.ThrowCriticalError(directory + " client data", (int)ExceptionType.CLIENT_SCRIPT_ERROR, false);
            return PersistentClientData.CreateNull(directory);
        }
        return null;
    }

    /// <summary>
    /// Decodes the base64 input, hashes it with MD5 and returns 32 lowercase hex digits; input that
    /// is not valid base64 throws FormatException.
    /// </summary>
    public static string CalculateMD5Hash(string input)
    {
        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();
        byte[] fromBase64 = Convert.FromBase64String(input);
        byte[] hash = md5.ComputeHash(fromBase64);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("X2"));
        }
        return sb.ToString().ToLower();

    }

    public string CompressString(string text)
    {
        byte[] uncompressed = Encoding.UTF8.GetBytes(text);
        MemoryStream ms = new MemoryStream();

        byte[] compressed = null;
        using (GZipOutputStream gzip = new GZipOutputStream(ms))
        {
            gzip.Write(uncompressed, 0, uncompressed.Length);
            gzip.Finish();
            // Read after Finish so that the gzip trailer is included in the array.
            compressed = ms.ToArray();
        }

        return Convert.ToBase64String(compressed);
    }

    public string DecompressString(string compressedText)
    {
        MemoryStream ms = new MemoryStream();
        byte[] data = Convert.FromBase64String(compressedText);

        ms.Write(data, 0, data.Length);
        ms.Position = 0;

        List<byte> dest = new List<byte>();
        using (GZipInputStream gzip = new GZipInputStream(ms, data.Length))
        {
            // Reads one byte at a time until ReadByte returns -1 at the end of the stream, then
            // decodes the collected bytes as UTF-8.
            int sign = gzip.ReadByte();
            while (sign != -1)
            {
                dest.Add((byte)sign);
                sign = gzip.ReadByte();
            }
        }
        return Encoding.UTF8.GetString(dest.ToArray());
    }
}
