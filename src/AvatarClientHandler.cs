using Priberen.MobileFramework;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class AvatarClientHandler
{
	/// <summary>
	/// Prevents a default instance of the <see cref="AvatarClientHandler"/> class from being created. 
	/// </summary>
	private AvatarClientHandler() { }

	/// <summary>
	/// Error image to draw if no other avatar exists
	/// </summary>
	public static Texture2D ErrorImage = null;

	/// <summary>
	/// Dictionary for all textures
	/// </summary>
	private Dictionary<string, TextureReference> m_textures = new Dictionary<string, TextureReference>();

	/// <summary>
	/// List of all currently loading textures
	/// </summary>
	private List<TextureReference> m_loading = new List<TextureReference>();

	/// <summary>
	/// Const string for default image
	/// </summary>
	private const string DEFAULT_AVATAR_PORTRAIT = "GameMain/Avatars/Avatar_MaleDefault_128x128";
	
	/// <summary>
	/// Creates a new avatar client handler
	/// </summary>
	/// <returns>client handler</returns>
	public static AvatarClientHandler Create()
	{
		return new AvatarClientHandler();
	}

	/// <summary>
	/// Gets a teture from the specified url. The URL differentiates between multiple images.
	/// The hash is just used as an ID in case of, for example, other properties.
	/// </summary>
	/// <param name="url">url of avatar</param>
	/// <param name="hash">hash of avatar</param>
	/// <param name="callback">callback when avatar is loaded</param>
	public void GetTexture(string url, string hash, Action<Texture2D> callback, bool useProperties ,bool allowNull = true, bool useBuffer = true)
	{
		// The useBuffer argument is handed on as the buffer flag of the internal call; the name
		// forcerequest does not change its meaning.
		bool forcerequest = useBuffer;
		
		//load default sizes
		GetTextureIntern(url, hash, callback, useProperties, allowNull, 840, 1224, 0, 0, 1f, 1f, forcerequest);
			}

	/// <summary>
	/// Internal method to get texture with the given range parameters
	/// </summary>
	/// <param name="url">url to the avatar image</param>
	/// <param name="hash">hash of the avatar</param>
	/// <param name="callback">callback when texture is loaded</param>
	/// <param name="useBuffer">use the local image buffer</param>
	private void GetTextureIntern(string url, string hash, Action<Texture2D> callback, bool useProperties, bool allowNull, int rw = 840, int rh = 1224, float dxr = 0, float dyr = 0, float dwr = 1, float dhr = 1, bool useBuffer = true)
	{
		// Ratios scale the reference size into pixels, e.g. dxr 360/840 of rw 840 gives dx 360;
		// casts truncate toward zero.
		int dx = (int)(rw * dxr);
		int dy = (int)(rh * dyr);
		int dw = (int)(rw * dwr);
		int dh = (int)(rh * dhr);

		// Empty or blank URLs answer null at once and never create a cache entry.
		if (url == null || url.Trim().Length == 0)
		{
			callback(null);
			return;
		}

		if (useProperties)
		{
			// Crop parameters are appended before the hash fallback, so when hash is null the key
			// includes them and each crop is cached separately.
			url += ";rw=" + rw + ";rh=" + rh + ";dx=" + dx + ";dy=" + dy + ";dw=" + dw + ";dh=" + dh;
		}
		if (hash == null)
		{
			hash = url;
		}

		// The first request for a key starts the load; later requests with the same key reuse it
		// even if the URL or flags differ.
		if (!m_textures.ContainsKey(hash))
		{
			TextureReference newref = new TextureReference(url, hash, allowNull, useBuffer);
			m_textures.Add(hash, newref);
			m_loading.Add(newref);
		}

		TextureReference tref = m_textures[hash];
		// Callbacks run synchronously when the texture is already loaded, otherwise they wait for
		// Update to finish the load.
		if (tref.Loaded)
		{
			callback(tref.Texture);
		}
		else
		{
			tref.Callbacks.Add(callback);
		}
	}

	/// <summary>
	/// Gets the main avatar, which is the major pilot of the user
	/// </summary>
	/// <param name="callback">callback when avatar is loaded</param>
	public void GetMainAvatar(Action<Texture2D> callback)
	{
		// Without a cached connection the larger 350x510 default is returned, not the 128x128
		// portrait used for friends.
		PMFConnection connection = PMF.Instance.ActiveUser.Connection.GetCached("HeroZero");
		if(connection == null)
		{
			Texture2D clippedTexture = Resources.Load<Texture2D>("GameMain/Avatars/Avatar_MaleDefault_350x510");
			callback(clippedTexture);
		}
		else //Else load the avatar/portrait
		{
			GetTexture(connection.AccountData.GetProperty("Avatar", string.Empty), connection.AccountData.GetProperty("AvatarHash", string.Empty), callback, true);	
		}
	}

	/// <summary>
	/// Gets a friends avatar, assuming his friend info doesn't need to be updated
	/// </summary>
	/// <param name="url">url of friend</param>
	/// <param name="callback">callback when friend is loaded</param>
	public void GetFriendAvatar(string url, string hash, Action<Texture2D> callback)
	{
		int rw = 840;
		int rh = 1224;
		// A 240x240 square at x 360, y 100 of an 840x1224 image: dxr 360/840, dwr 240/840, dhr
		// 240/1224.
		float dxr = 360f / rw;
		float dyr = 100f / rh;
		float dwr = 240f / rw;
		float dhr = 240f / rh;

		if (url == null)
		{
			PassDefaultPortrait(callback);
			return;
		}

		if (url == null || hash == null)
		{
			PassDefaultPortrait(callback);
			return;
		}

		// The "avatar_" prefix keeps these keys apart from the "image_" keys made by GetImage.
		GetTextureIntern(url, "avatar_" + hash, callback, true, false, rw, rh, dxr, dyr, dwr, dhr);
	}

	/// <summary>
	/// Gets a friend's avatar
	/// </summary>
	/// <param name="friend">friend</param>
	/// <param name="callback">callback when friend is loaded</param>
	public void GetFriendAvatar(PMFFriend friend, Action<Texture2D> callback)
	{
		int rw = 840;
		int rh = 1224;
		float dxr = 360f / rw;
		float dyr = 100f / rh;
		float dwr = 240f / rw;
		float dhr = 240f / rh;

		if (friend == null)
		{
			PassDefaultPortrait(callback);
			return;
		}

		if(friend.AccountType.Equals("HeroZero"))
		{
			string avclip = friend.AccountData.GetProperty("Avatar", null);
			string avhash = friend.AccountData.GetProperty("AvatarHash", null);
			if(avclip == null || avhash == null)
			{
				PassDefaultPortrait(callback);
				return;
			}

			GetTextureIntern(avclip, "avatar_" + avhash, callback, true, false, rw, rh, dxr, dyr, dwr, dhr);
		}
		else
		{
			string avclip = friend.AccountData.GetProperty("Avatar", null);
			if (avclip == null)
			{
				PassDefaultPortrait(callback);
				return;
			}

			// For other account types the URL is the key, no crop parameters are added, and the
			// disk buffer is skipped.
			GetTexture(avclip, null, callback, false, false, false);
		}
	}

	private void PassDefaultPortrait(Action<Texture2D> callback)
	{
		Texture2D clippedTexture = Resources.Load<Texture2D>(DEFAULT_AVATAR_PORTRAIT);
		callback(clippedTexture);
	}

	/// <summary>
	/// Gets an image from an URL
	/// </summary>
	/// <param name="url">url of image</param>
	/// <param name="callback">callback when image is loaded</param>
	public void GetImage(string url, Action<Texture2D> callback)
	{
		if (url == null || url.Trim().Length == 0)
		{
			callback(null);
			return;
		}

		// The key is an MD5 of the Base64 of the URL's ASCII bytes, giving a fixed-length name
		// that is also used as the cache file name.
		byte[] encbytes = Encoding.ASCII.GetBytes(url);
		string hash = ClientDataSyncHandler.CalculateMD5Hash(Convert.ToBase64String(encbytes));

		GetTexture(url, "image_" + hash, callback, false, true, false);
	}

	/// <summary>
	/// Called regulary, update!
	/// </summary>
	public void Update()
	{
		// Entries stay in m_textures after loading; only m_loading is drained here.
		if(m_loading.Count == 0) { return; }

		// Finished entries are removed after the loop because removing while enumerating m_loading
		// would throw.
		List<TextureReference> finished = new List<TextureReference>();

		foreach (TextureReference reference in m_loading)
		{
			reference.UpdateTexture();
			if (reference.Loaded)
			{
				finished.Add(reference);
			}
		}

		foreach (TextureReference reference in finished)
		{
			m_loading.Remove(reference);
		}
	}

	/// <summary>
	/// Clears the image buffer.
	/// </summary>
	public void ClearBuffer()
	{
		// Only the disk files are deleted; textures already held in m_textures stay cached in
		// memory.
		string bufferPath = Application.persistentDataPath + "/Avatars/";
		if (!System.IO.Directory.Exists(bufferPath))
		{
			return;
		}
		string[] files = System.IO.Directory.GetFiles(bufferPath);
		foreach (string file in files)
		{
			File.Delete(file);
		}
	}

	/// <summary>
	/// Texture refernce class for loading purposes
	/// </summary>
	private class TextureReference
	{
		/// <summary>
		/// Gets a list of callbacks
		/// </summary>
		public List<Action<Texture2D>> Callbacks { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the texture can be fetched now
		/// </summary>
		public bool Loaded { get; private set; }

		/// <summary>
		/// Final texture
		/// </summary>
		private Texture2D m_finishedTexture;

		/// <summary>
		/// Web connection
		/// </summary>
		private WWW m_connection;

		/// <summary>
		/// hash of image
		/// </summary>
		private string m_hash;

		/// <summary>
		/// file path of image
		/// </summary>
		private string m_filePath;

		/// <summary>
		/// if true, use image buffer
		/// </summary>
		private bool m_useBuffer;

		private bool m_webloaded;

		private bool m_allowNull;

		/// <summary>
		/// Gets the finished texture
		/// </summary>
		public Texture2D Texture { get { return m_finishedTexture; } }

		/// <summary>
		/// Creates a new texture reference
		/// </summary>
		/// <param name="url">url of image</param>
		/// <param name="hash">hash of image</param>
		/// <param name="allowNull">set to false for returning the default image instead of null</param>
		/// <param name="useBuffer">set to true to load image buffer</param>
		public TextureReference(string url, string hash, bool allowNull = true, bool useBuffer = true)
		{
			m_useBuffer = useBuffer;
			m_hash = hash;
			m_allowNull = allowNull;
			Loaded = false;
			Callbacks = new List<Action<Texture2D>>();
			// The hash is used as the file name, so it must be valid in a path.
			m_filePath = Application.persistentDataPath + "/Avatars/" + m_hash + ".png";
			try
			{
				string filePath = "file:///" + m_filePath;
				// A cached file is read only when buffering is on; otherwise the URL is fetched
				// and m_webloaded marks it for saving.
				if (useBuffer && File.Exists(m_filePath))
				{
					m_connection = new WWW(filePath);
				}
				else
				{
					m_connection = new WWW(url);
					m_webloaded = true;
				}
			}
			catch(Exception e)
			{
				Debug.LogError(e);
				// On failure the web request is retried directly, so m_connection is always set.
				m_connection = new WWW(url);
				m_webloaded = true;
			}
		}

		/// <summary>
		/// Updates the texture download
		/// </summary>
		public void UpdateTexture()
		{
			if (Loaded) { return; }

			if (!m_connection.isDone)
			{
				return;
			}

			bool error = !string.IsNullOrEmpty(m_connection.error);

			// Loaded is set before callbacks run, so a callback that requests the same key again
			// is answered at once and not queued.
			Loaded = true;

			if (error)
			{
				if (AvatarClientHandler.ErrorImage == null)
				{
					AvatarClientHandler.ErrorImage = Resources.Load<Texture2D>(AvatarClientHandler.DEFAULT_AVATAR_PORTRAIT);
				}
				// With allowNull the callback receives null on error; otherwise the shared default
				// portrait, loaded once on first error.
				m_finishedTexture = m_allowNull ? null : AvatarClientHandler.ErrorImage;
			}
			else
			{
				m_finishedTexture = m_connection.texture;
			}

			//Only save to file if it wasn't loaded from file already
			if (m_webloaded && m_useBuffer && !error)
			{
				byte[] pngBytes = m_finishedTexture.EncodeToPNG();
				// The directory is created before the write; CreateDirectory does nothing if it
				// already exists.
				Directory.CreateDirectory(Application.persistentDataPath + "/Avatars/");
				try
				{
					File.WriteAllBytes(m_filePath, pngBytes);
				}
				catch (Exception e)
				{
					Debug.LogError(e);
				}
			}

			// Callbacks are not cleared, but Loaded stops UpdateTexture from reaching this loop
			// again.
			foreach (Action<Texture2D> action in Callbacks)
			{
				action(m_finishedTexture);
			}
        }

	}
}
