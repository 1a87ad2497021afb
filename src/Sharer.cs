/*
 * Runs social sharing for Facebook and Twitter using an ISharePreparer. The share button comes in
 * through DisableButton and is kept in shared static state. Facebook's share-succeeded event and a
 * confirmed Twitter post both hide that button. Twitter sharing first makes sure the user is
 * logged in, then asks for confirmation. It then downloads the share picture and posts the status
 * with the image, or without it if the download fails.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

public static class Sharer
{
    /// <summary>
    /// Button from the most recent share attempt, written by DisableButton and hidden by the
    /// success paths.
    /// </summary>
    private static GameObject m_lastDisabledButton;
    private static bool m_fbInit = false;

    public static void InitTwitter()
    {
        string twitter_consumerKey = "YOUR_TWITTER_CONSUMER_KEY";
        string twitter_consumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
        TwitterCombo.init(twitter_consumerKey, twitter_consumerSecret);
    }

    public static void ShareOnFacebook(ISharePreparer preparer)
    {
        // A tracking request is sent on every Facebook share attempt, before the dialog opens.
        ClientHandler.Instance.Tracking.NotifyFBRequest(TrackingConstants.TrackingEvents.FBRequestTriggered. RequestTypeValues.Share.ToString());

        // Hooks the success handler into FacebookManager, so a completed dialog hides the recorded
        // button.
        if (!m_fbInit)
        {
            FacebookManager.shareDialogSucceededEvent += FBShareDialogSucceededEvent;
        }
        // Each dialog field is filled from the preparer, so localized name, caption and
        // description are resolved at this point.
        FacebookCombo.showFacebookShareDialog(new Dictionary<string, object>()
            {
                {"link", preparer.GetLink()},
				{"name", preparer.GetName()},
				{"caption", preparer.GetCaption()},
                {"description", preparer.GetDescription()},
				{"picture", preparer.GetPicture()},
			});
    }

    /// <summary>
    /// Hides the recorded button, then forgets it, so a later success event does nothing until a
    /// new button is recorded.
    /// </summary>
    private static void FBShareDialogSucceededEvent(Dictionary<string, object> obj)
    {
        if (m_lastDisabledButton != null)
        {
            m_lastDisabledButton.SetActive(false);
        }
        m_lastDisabledButton = null;
    }

    /// <summary>
    /// A null button is ignored, which leaves any earlier recorded button in place.
    /// </summary>
    public static void DisableButton(GameObject button)
    {
        if (button == null)
        {
            return;
        }
        m_lastDisabledButton = button;
    }

    /// <summary>
    /// A logged-in user goes straight to the confirmation popup. Otherwise the share is postponed
    /// until a login attempt succeeds.
    /// </summary>
    public static void ShareOnTwitter(ISharePreparer preparer)
    {
        Debug.Log("Twitter: " + preparer.GetDescription());
        if (TwitterCombo.isLoggedIn())
        {
            DoShareOnTwitter(preparer);
        }
        else
        {
            // clear is declared before the handlers so both lambdas can capture it. Whichever
            // login result fires first unsubscribes both, so the share or the failure popup
            // happens once.
            Action clear = null;
            Action<string> loginSuccess = (s) =>
            {
                DoShareOnTwitter(preparer);
                clear();
            };

            Action<string> loginFail = (s) =>
            {
                UIPopup.OpenGeneric(UIPopup.PopupType.Confirmation, "popup/loginTwitterFail/header", "popup/loginTwitterFail/text", "popup/loginTwitterFail/button", "Icon_Error_Default", null, null);
                clear();
            };

            clear = () =>
            {
                TwitterManager.loginSucceededEvent -= loginSuccess;
                TwitterManager.loginFailedEvent -= loginFail;
            };

            TwitterManager.loginSucceededEvent += loginSuccess;
            TwitterManager.loginFailedEvent += loginFail;
            TwitterCombo.showLoginDialog();
        }
    }

    /// <summary>
    /// The post only happens if the user confirms the decision popup. Declining leaves the recorded
    /// button visible.
    /// </summary>
    private static void DoShareOnTwitter(ISharePreparer preparer)
    {
        UIPopup.OpenGeneric(UIPopup.PopupType.Decision
            , "popup/shareTwitter/header"
            , "popup/shareTwitter/text"
            , "popup/shareTwitter/button"
            , "Button_Social_Twitter"
            , null
            , (confirmed) =>
            {
                if (confirmed)
                {
                    Async.Get(preparer.GetTwitterPicture(), (success, w) =>
                    {
                        if (success)
                        {
                            byte[] bytes = w.bytes;
                            // Status text is the description and short link on two lines, for
                            // example "New record!\n<short link>".
                            string statusMessage = string.Format("{0}\n{1}", preparer.GetDescription(), preparer.GetShortLink());
                            // The picture is written to a fixed file under persistentDataPath,
                            // overwriting the previous one, and that path is passed to the post.
                            string file = Application.persistentDataPath + "/share_image.png";
                            File.WriteAllBytes(file, bytes);
                            TwitterCombo.postStatusUpdate(statusMessage, file);
                            Debug.Log("sharing on twitter with image");
                        }
                        else
                        {
                            TwitterCombo.postStatusUpdate(string.Format("{0}\n{1}", preparer.GetDescription(), preparer.GetShortLink()));
                            Debug.Log("sharing on twitter without image");
                        }
                    }, false);
                    // Runs right after the download starts, not inside its callback, so the button
                    // hides and the success popup opens without waiting for the post.
                    if (m_lastDisabledButton != null)
                    {
                        m_lastDisabledButton.SetActive(false);
                    }
                    UIPopup.OpenGeneric(UIPopup.PopupType.Confirmation, "popup/shareTwitterSuccess/header", "popup/shareTwitterSuccess/text", "popup/shareTwitterSuccess/button", "Icon_Check", null, null);
                }
            }
            );
    }
}
