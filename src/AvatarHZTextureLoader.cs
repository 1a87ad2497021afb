/*
 * Requests the main avatar texture from ClientHandler's avatar handler and puts it on this
 * object's sprite, doing nothing if no client handler exists. After rebuilding the sprite, it
 * scales it to a 350 by 510 frame times Scale and shifts it sideways by OffsetX.
 */
using UnityEngine;

public class AvatarHZTextureLoader : MonoBehaviour
{
    public float Scale = 1.2f;
    public float OffsetX = - 0.05f;

	void Start()
	{
		if (ClientHandler.Instance == null)
			return;

        ClientHandler.Instance.AvatarHandler.GetMainAvatar((Texture2D texture) => { SetTexture(texture); });
	}

	public void SetTexture(Texture2D texture)
	{
		if (texture == null)
			return;

		tk2dSpriteFromTexture fromTexture = gameObject.GetComponent<tk2dSpriteFromTexture>();
		fromTexture.texture = texture;
		fromTexture.ForceBuild();
		// A 700 by 1020 texture with Scale 1.2 gets a local scale of 0.6 on both axes.
		float desiredWidth = 350;
		float desiredHeight = 510;

		//fix up scale
		gameObject.transform.localScale = new Vector3(Scale * (desiredWidth/fromTexture.texture.width), Scale * (desiredHeight / fromTexture.texture.height), Scale);

        gameObject.transform.localPosition = new Vector3(OffsetX, 0, 0);
    }
}
