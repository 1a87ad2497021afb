/*
 * Swaps the room texture per block of twenty levels, so levels 1 to 20 load Stage0 and 21 to 40
 * Stage1. It does nothing when the client should not be used or the texture is missing.
 */
using UnityEngine;

public class RoomVisualChanger : MonoBehaviour 
{
	void Start()
	{
		if(!ClientHandler.RecommendedToUse) return;
		
		int levelToLoad = ClientHandler.Instance.MainGameClient.LevelToLoad;
		int index = Mathf.FloorToInt((levelToLoad - 1) / 20.0f);
		
		Texture2D tex = Resources.Load<Texture2D>("GameMain/Room/Stage" + index);
		if(tex == null) return;
		
		tk2dSpriteFromTexture sftt = gameObject.GetComponent<tk2dSpriteFromTexture>();
		sftt.texture = tex;
		sftt.ForceBuild();
	}
}
