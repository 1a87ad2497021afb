/*
 * Caches per-user relation data (gift and request eligibility, tournament score, highest level),
 * filled from full lists and from relationship-update messages caught by a filter registered with
 * the messaging handler. It makes the active user's friends HPFriend objects, which read their
 * profile properties and look up this relation data through the client's connection handler. It
 * also links and unlinks login accounts on the active user's connection; removing the Facebook
 * link first creates and links a guest account.
 */
using System;
using System.Collections.Generic;
using Priberen.MobileFramework;
using Newtonsoft.Json;

public class HPConnectionHandler
{

    const string UpdateCategory = "update";

    const string UpdateSubject = "relationships";

    const string EmptyContentType = "none";

    delegate void RelationCallback(bool success, RsSidekickShopInfo sidekickShopInfo);

    MessagingHandler m_messagingHandler;

    string m_lastUpdateID;

    /// <summary>
    /// Keyed by user id, with at most one entry per user; GetRelation returns null for unknown ids.
    /// </summary>
    readonly Dictionary<long, ResponseRelationData> m_relationships = new Dictionary<long, ResponseRelationData>();


    HPConnectionHandler(MessagingHandler messagingHandler)
    {
        m_messagingHandler = messagingHandler;
        m_messagingHandler.RegisterFilter(relationUpdateFilter);


        // From here on the active user's connection builds every friend as an HPFriend, so its
        // Name and relation helpers are available.
        PMF.Instance.ActiveUser.Connection.FriendFactory = data => new HPFriend(data);
    }


    public static HPConnectionHandler Create(MessagingHandler messagingHandler)
    {
        return new HPConnectionHandler(messagingHandler);
    }


    bool relationUpdateFilter(ResponseMessage message)
    {
        // A message whose id matches the last one handled is claimed again without being
        // reapplied, so a repeated delivery changes nothing.
        if (message.MessageId.Equals(m_lastUpdateID)) return true;
        if (!message.Category.Equals(UpdateCategory)) return false;
        if (!message.Subject.Equals(UpdateSubject)) return false;

        // Content type "none" means a signal with no payload: it is claimed and its id recorded,
        // but the cache is untouched.
        if (!message.ContentType.Equals(EmptyContentType))
        {
            ResponseRelationDataList list = JsonConvert.DeserializeObject<ResponseRelationDataList>(message.Message);
            // Each listed relation is upserted, so users missing from the update keep their old
            // entries; friends are then told of the change once.
            foreach (ResponseRelationData data in list.Relations) UpdateRelationData(data);
            PMF.Instance.ActiveUser.Connection.NotifyFriendsChanged();
        }

        m_lastUpdateID = message.MessageId;
        return true;
    }


    public ResponseRelationData GetRelation(PMFFriend friend)
    {
        return GetRelation(friend.UserId);
    }


    public ResponseRelationData GetRelation(long userId)
    {
        return m_relationships.ContainsKey(userId) ? m_relationships[userId] : null;
    }


    public void UpdateRelationData(ResponseRelationData data)
    {
        // Removing before adding makes Add a replacement instead of throwing on a duplicate key.
        if (m_relationships.ContainsKey(data.UserId)) m_relationships.Remove(data.UserId);
        m_relationships.Add(data.UserId, data);
    }


    void FillRelationships(ResponseRelationDataList data)
    {
        // A full list replaces the whole cache; within the list a later entry for the same user
        // overwrites an earlier one.
        m_relationships.Clear();
        foreach (ResponseRelationData relation in data.Relations)
        {
            if (m_relationships.ContainsKey(relation.UserId))
            {
                m_relationships[relation.UserId] = relation;
            }
            else
            {
                m_relationships.Add(relation.UserId, relation);
            }
        }
    }


    public void UpdateRelationships(ResponseRelationDataList data)
    {
        FillRelationships(data);
    }


    public void Add(string type, string name, string password, PMFConnectionHandler.ConnectionCallback callback, string server = "")
    {
        PMFRequestAccountAuthentication auth = new PMFRequestAccountAuthentication();
        auth.AccountType = type;

        // Facebook accounts pass the name as an access token, other types as a login; Password and
        // ServerId are always sent, ServerId defaulting to empty.
        if (type.Equals("Facebook"))
        {
            auth.AuthenticationInfo.Add("AccessToken", name);
        }
        else
        {
            auth.AuthenticationInfo.Add("Login", name);
        }
        auth.AuthenticationInfo.Add("Password", password);
        auth.AuthenticationInfo.Add("ServerId", server);

        PMF.Instance.ActiveUser.Connection.Add(auth, (error, connection) =>
            {
                if (connection == null)
                {
                    callback(error, null);
                    return;
                }
                // The caller's callback runs before the Facebook-only steps that switch on custom
                // login and clear the stored guest token.
                callback(error, connection);
                if (type.Equals("Facebook"))
                {
                    PMF.Instance.SetCustomLogin(true);
                    PMFCredStore.ClearGuestToken();
                }
            });
    }


    public void DisconnectFacebook(Action<bool> callback)
    {
        // Works in strict order: create guest credentials, link them, store the token, then unlink
        // Facebook. The account therefore has guest login details linked and stored before the
        // Facebook link goes. The callback gets false if either of the first two steps fails, or
        // else the unlink result.
        PMF.Instance.CreateGuestAccount(token =>
            {
                if (token == null)
                {
                    if (callback != null) callback(false);
                    return;
                }

                // The first and second pieces of the token, split on 'x', become the User and
                // Token fields.
                string[] parts = token.Split('x');

                PMFRequestAccountAuthentication auth = new PMFRequestAccountAuthentication();
                auth.AccountType = "Guest";
                auth.AuthenticationInfo.Add("User", parts[0]);
                auth.AuthenticationInfo.Add("Token", parts[1]);

                PMF.Instance.ActiveUser.Connection.Add(auth, (error, connectCallback) =>
                {
                    if (connectCallback == null)
                    {
                        if (callback != null) callback(false);
                        return;
                    }

                    PMFCredStore.StoreGuestToken(token);

                    PMF.Instance.ActiveUser.Connection.DisconnectRaw("Facebook", success =>
                        {
                            if (success)
                            {
                                PMF.Instance.SetCustomLogin(false);

                                // Custom login is switched off and the Facebook session logged out
                                // only when the unlink succeeds.
                                FacebookCombo.logout();
                            }
                            if (callback != null) callback(success);
                        });
                });
            });
    }


    public void Disconnect(string type, Action<bool> callback)
    {
        // Facebook goes through the guest-account path; any other type is unlinked directly, and a
        // null callback is allowed.
        if (type.Equals("Facebook"))
        {
            DisconnectFacebook(callback);
            return;
        }
        PMF.Instance.ActiveUser.Connection.DisconnectRaw(type, success =>
            {
                if (callback != null) callback(success);
            });
    }

}


public class HPFriend : PMFFriend
{

    public HPFriend(PMFResponseShadowAccountData data) : base(data)
    {
    }


    public string Name
    {
        // An empty-string default is passed, for use when the account data has no such property.
        get { return AccountData.GetProperty("Name", string.Empty); }
    }


    string Avatar
    {
        get { return AccountData.GetProperty("Avatar", string.Empty); }
    }


    string AvatarHash
    {
        get { return AccountData.GetProperty("AvatarHash", string.Empty); }
    }


    public ResponseRelationData Relation
    {
        get
        {
            // UserId 0 counts as no real account: in this class it yields a null relation, a score
            // of 0, false for gift and request checks, and no request sent.
            if (UserId == 0) return null;
            return ClientHandler.Instance.Connection.GetRelation(this);
        }
    }

    public int TournamentScore
    {
        get
        {
            if (UserId == 0) return 0;
            ResponseRelationData relation = ClientHandler.Instance.Connection.GetRelation(this);
            return relation == null ? 0 : relation.TournamentScore;
        }
    }


    public bool IsMessageFromFriend(ResponseMessage message)
    {
        // A sender of 0 never matches, even for a friend whose UserId is 0.
        if (message.From == 0) return false;
        return message.From == UserId;
    }


    public bool CanReceiveGift()
    {
        if (UserId == 0) return false;
        return ClientHandler.Instance.Requesting.CanReceiveGift(this);
    }


    public bool CanReceiveRequest()
    {
        if (UserId == 0) return false;
        return ClientHandler.Instance.Requesting.CanReceiveRequest(this);
    }


    public void SendRequest(Action<bool> successCallback = null)
    {
        if (UserId == 0) return;
        ClientHandler.Instance.Requesting.MakeRequest(this, successCallback);
    }


    public void SendGift(Action<bool> successCallback = null)
    {
        if (UserId == 0)
        {
            // Unlike SendRequest, this reports the refusal through the callback.
            if (successCallback != null) successCallback(false);
            return;
        }
        ClientHandler.Instance.Requesting.SendGift(this, successCallback);
    }


    public long GetTimeToReceiveGift()
    {
        if (UserId == 0) return 0;
        ResponseRelationData relation = ClientHandler.Instance.Connection.GetRelation(UserId);
        return relation == null ? 0 : relation.TimeToReceiveGift;
    }

}


[Serializable]
public class ResponseRelationDataList : PMFNetResponseData
{
    public ResponseRelationData[] Relations;
}


[Serializable]
public class ResponseRelationData : PMFNetResponseData
{
    public long UserId;
    public bool CanReceiveGift;
    public bool CanReceiveRequest;
    public int TimeToReceiveGift;
    public int TournamentScore;
    public int HighestLevel;
}
