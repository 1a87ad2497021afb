// Stands in for the Google Play OBB Downloader plug-in: GooglePlayDownloader. The expansion folder is
// <persistentDataPath>/Android/obb; an expansion file is a main.*.obb / patch.*.obb file in it, and none ships here.
// Fetching cannot download one (there is no Play Store), so the game waits for a file to be put there.
using System.IO;
using UnityEngine;

public static class GooglePlayDownloader
{
	private static string s_publicKey;

	public static void SetPublicKey(string publicKey)
	{
		s_publicKey = publicKey;
	}

	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "Android/obb");
	}

	public static string GetMainOBBPath(string expansionFilePath)
	{
		return Find(expansionFilePath, "main.*.obb");
	}

	public static string GetPatchOBBPath(string expansionFilePath)
	{
		return Find(expansionFilePath, "patch.*.obb");
	}

	public static void FetchOBB()
	{
		Debug.Log("GooglePlayDownloader: no Play Store here, no expansion file can be fetched" + (s_publicKey == null ? " (no public key set)" : ""));
	}

	private static string Find(string folder, string pattern)
	{
		if (folder == null || !Directory.Exists(folder)) return null;
		string[] files = Directory.GetFiles(folder, pattern);
		return files.Length > 0 ? files[0] : null;
	}
}
