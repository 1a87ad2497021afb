/*
 * Serializes any object with default Json.NET settings to persistentDataPath/filename.txt,
 * overwriting an existing file, then logs the path.
 */
using UnityEngine;
using System.IO;
using Newtonsoft.Json;

public class GameLoaderJSON
{
	public GameLoaderJSON()
	{
		
	}
	
	public static void WriteData(string filename, object data)
	{
		JsonSerializer serializer = new JsonSerializer();
		
		using (StreamWriter sw = new StreamWriter(UnityEngine.Application.persistentDataPath + "/" + filename + ".txt"))
		{
			using (JsonWriter writer = new JsonTextWriter(sw))
			{
				serializer.Serialize(writer, data);
			}
		}
		
		Debug.Log("Saved data in: " + UnityEngine.Application.persistentDataPath + "/" + filename + ".txt");
	}
}
