/*
 * Finds the Google Play expansion (OBB) file on Android, asks GooglePlayDownloader to fetch it
 * when it is missing, then loads it as an asset bundle and switches to NextScene. OnEnable calls
 * RetrieveObb, which starts the LoadLevel coroutine. LoadLevel polls until the main OBB path
 * exists, loads the bundle through WWW, runs LoadingObbCompletedEvt as a coroutine and changes
 * scene. The downloadStarted flag lets only one running LoadLevel get past the polling loop. If
 * the scene index is unchanged once loading ends, the flag is reset and a forced re-download
 * starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;


public class AndroidObbDownloader : MonoBehaviour
{

	public string NextScene = "MenuWelcome";

	public string PublicKey;
	public bool WriteLog = false;
	

	private string expPath;
	private String logtxt;
	bool alreadyLogged = false;
	bool downloadStarted = false;
	string progress = " ";

    /// <summary>
    /// Subscribers return an IEnumerator that is run and awaited as a coroutine before the scene
    /// switch, whether or not the bundle came back null.
    /// </summary>
    public event Func<IEnumerator> LoadingObbCompletedEvt = null;

	/// <summary>
	/// Every message goes to the Unity console with an "OBB " prefix; it is kept for the on-screen
	/// label only when WriteLog is set.
	/// </summary>
	void Log(string t) { if ( WriteLog ) { logtxt += t + "\n"; } Debug.Log("OBB " + t); }

    void Awake()
    {
        // The key is passed on only when one is set in the inspector.
        if ( !string.IsNullOrEmpty( PublicKey ) )
		    GooglePlayDownloader.SetPublicKey( PublicKey );
    }

	void OnEnable()
	{
		Log("Enable on thread: " + Thread.CurrentThread.Name);
		this.RetrieveObb(false);
	}

	void RetrieveObb( bool forceDownload )
	{
        StopCoroutine(LoadLevel());
		expPath = GooglePlayDownloader.GetExpansionFilePath();
		if (expPath == null)
		{
			Log("External storage is not available! ");
		}
		else
		{
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
            string patchPath = GooglePlayDownloader.GetPatchOBBPath(expPath);


			// The first pass logs the paths and starts loading once if the OBB is already present;
			// later calls, such as the forced retry, go only through the fetch branch below.
			if (!alreadyLogged)
			{
				alreadyLogged = true;

				Log("expPath = " + expPath);
				Log("Main = " + mainPath);

				if (mainPath != null)
				{
					Log("Main Sub = " + mainPath.Substring(expPath.Length));
					StartCoroutine(LoadLevel());
				}
			}


			// When the file is absent or a re-download is forced, the fetch is requested and
			// LoadLevel waits for the path to appear.
			if (mainPath == null || forceDownload)
			{
                Log("fetch obb");
				GooglePlayDownloader.FetchOBB();
				StartCoroutine(LoadLevel());
			}
        }
	}

	protected IEnumerator LoadLevel()
	{
        Log("load level");
        string mainPath;
        // wait for expected path to be set in another thread
        do 
        {
            // Polls every 0.2 s, because the main OBB path only becomes non-null once the fetch
            // has placed the file.
            yield return new WaitForSeconds(0.2f);
            mainPath = GooglePlayDownloader.GetMainOBBPath( expPath );
            Log("waiting mainPath " + mainPath);
        } while ( mainPath == null ); 
        
        // Several LoadLevel coroutines can be running at once, and this flag lets only the first
        // one that sees the path load the bundle.
        if (!downloadStarted)
        {
            downloadStarted = true;
            string uri = "file://" + mainPath;
            Log("downloading " + uri);
            // Version 0 lets Unity's cache serve a bundle it already stored for this URL.
            WWW www = WWW.LoadFromCacheOrDownload(uri, 0);

            yield return www;
            while (!www.isDone) 
            {
                progress = Time.time+" time progress";
                yield return null;
            }
            AssetBundle assetBundle = www.assetBundle;

            if (www.error != null)
            {
                Log("wwww error: " + www.error);
            }
            else
            {
                yield return new WaitForEndOfFrame();
                // The current scene index is kept so the check after loading can tell whether
                // NextScene actually replaced it.
                int obbScene = Application.loadedLevel;

                if (assetBundle == null)
                {
                    Log(" asset bundle is null ");
                    if (LoadingObbCompletedEvt != null)
                        yield return StartCoroutine(LoadingObbCompletedEvt());
                    LoadNextScene();
                }
                else
                {
                    Log("load asset bundle");
                    assetBundle.LoadAll();
                    Log(Time.time + " loaded asset bundle");


                    if (LoadingObbCompletedEvt != null)
                        yield return StartCoroutine(LoadingObbCompletedEvt());

                    yield return new WaitForEndOfFrame();
                    LoadNextScene();
                    
                }

                yield return new WaitForSeconds(1.0f);

                while (Application.isLoadingLevel)
                {
                    yield return new WaitForSeconds(1.0f);
                }

                // An unchanged index after the one-second wait and the loading wait counts as a
                // failed load, so a forced re-download starts.
                if (Application.loadedLevel == obbScene)
                {
                    Log(string.Format("could not load level... current level idx: {0} prev level idx: {1} -- re-downloading obb!", Application.loadedLevel, obbScene));
                    downloadStarted = false;
                    RetrieveObb(true);
                }
            }
        }
		
	}

	void OnGUI()
	{
        if ( WriteLog )
		    GUI.Label(new Rect(10, 10, Screen.width-10, Screen.height-10), logtxt + " " + progress);
	}




	private void LoadNextScene()
	{
		Application.LoadLevel(NextScene);
	}
}
