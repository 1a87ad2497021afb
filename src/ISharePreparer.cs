using UnityEngine;

/// <summary>
/// The texts and links of one share, and the share itself on a platform.
/// </summary>
public interface ISharePreparer
{
	string GetShortLink();
	string GetLink();
	string GetName();
	string GetCaption();
	string GetDescription();
	string GetPicture();
	string GetTwitterPicture();
	void Share(SharePlatform platform, GameObject button);
}
