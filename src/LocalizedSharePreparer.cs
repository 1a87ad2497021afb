/*
 * Supplies share text, links and pictures for one share key and starts a share on Facebook or
 * Twitter. Every getter looks the key up in ShareDataHolder again on each call, with no caching.
 * Name, caption and description go through LocText.Text with the stored arguments. Links and
 * pictures are returned unchanged. Sharer calls back into these getters while it builds the
 * Facebook dialog or the Twitter post.
 */
using UnityEngine;

internal class LocalizedSharePreparer : ISharePreparer
{
    readonly string m_key;
    readonly string[] m_args;

    /// <summary>
    /// Arguments are kept in the order given and applied to every localized field, for example a
    /// highscore first and then a level.
    /// </summary>
    public LocalizedSharePreparer(string key, params string[] args)
    {
        m_key = key;
        m_args = args;
    }

    public string GetShortLink()
    {
        return ShareDataHolder.Get(m_key).ShortLink;
    }

    public string GetLink()
    {
        return ShareDataHolder.Get(m_key).Link;
    }

    public string GetName()
    {
        return LocText.Text(ShareDataHolder.Get(m_key).Name, m_args);
    }

    public string GetCaption()
    {
        return LocText.Text(ShareDataHolder.Get(m_key).Caption, m_args);
    }

    public string GetDescription()
    {
        return LocText.Text(ShareDataHolder.Get(m_key).Description, m_args);
    }

    public string GetPicture()
    {
        return ShareDataHolder.Get(m_key).Picture;
    }

    public string GetTwitterPicture()
    {
        return ShareDataHolder.Get(m_key).TwitterPic;
    }

    /// <summary>
    /// The button is handed to Sharer before dispatch, so a successful share can hide it later.
    /// This happens even when the platform is unsupported and only an error is logged.
    /// </summary>
    public void Share(SharePlatform platform, GameObject button)
    {
        if (button != null)
        {
            Sharer.DisableButton(button);
        }
        switch (platform)
        {
            case SharePlatform.Facebook:
                Sharer.ShareOnFacebook(this);
                break;
            case SharePlatform.Twitter:
                Sharer.ShareOnTwitter(this);
                break;
            default:
                Debug.LogError("share on platform not supported: " + platform);
                break;
        }
    }
}
