/*
 * Wraps one linked account's data and caches that account's friend list. The callback form of
 * GetFriends answers from the cache when it is set. Otherwise it sends a friends request carrying
 * the account type and fills the cache from the response, building each friend through the active
 * user's connection FriendFactory. UpdateFriends replaces the cache from account data already at
 * hand. The parameterless GetFriends returns the cache, turning an unset cache into an empty
 * array.
 */
using Priberen.MobileFramework;
using UnityEngine;

namespace Priberen.MobileFramework
{
    public class PMFConnection
    {

        /// <summary>
        /// Request name passed to PMFNetRequest when the friend list is fetched.
        /// </summary>
        private const string GetFriendRequest = "pmf_get_friends";

        private PMFResponseShadowAccountData m_accountData;

        /// <summary>
        /// Private, so instances are made only through Create.
        /// </summary>
        private PMFConnection(PMFResponseShadowAccountData accountData)
        {
            m_accountData = accountData;
        }

        public PMFResponseShadowAccountData AccountData
        {
            get
            {
                return m_accountData;
            }
        }

        public string ConnectionType
        {
            get
            {
                return m_accountData.AccountType;
            }
        }

        public string ID
        {
            get
            {
                return m_accountData.AccountId;
            }
        }

        public long UserID
        {
            get
            {
                return m_accountData.UserId;
            }
        }

        /// <summary>
        /// Cached friend list: null means not loaded yet or last fetch failed, while an empty array
        /// means loaded with no friends.
        /// </summary>
        private PMFFriend[] Friends
        {
            get;
            set;
        }

        internal static PMFConnection Create(PMFResponseShadowAccountData accountData)
        {
            return new PMFConnection(accountData);
        }

        /// <summary>
        /// If the cache is set, the callback runs at once with it and no request is sent.
        /// </summary>
        public void GetFriends(FriendsCallback callback)
        {
            if (Friends != null)
            {
                callback(Friends);
                return;
            }

            // The request body carries only this connection's account type string.
            PMFRequestTextData data = new PMFRequestTextData();
            data.Text = this.ConnectionType;

            PMFNetRequest<PMFRequestTextData, PMFResponseShadowAccountArrayData> request =
                new PMFNetRequest<PMFRequestTextData, PMFResponseShadowAccountArrayData>(
                    GetFriendRequest, response =>
                    {
                        // On failure the callback gets null and the cache stays unset, so a later
                        // call sends the request again.
                        if (!response.Success)
                        {
                            callback(null);
                            Friends = null;
                            return;
                        }

                        PMFFriend[] result;
                        // A missing list still counts as loaded: a null AccountList stores an
                        // empty array, and later calls skip the request.
                        if (response.Data.AccountList != null)
                        {
                            result = new PMFFriend[response.Data.AccountList.Length];
                            for (int i = 0; i < result.Length; ++i)
                                result[i] = PMF.Instance.ActiveUser.Connection.FriendFactory(response.Data.AccountList[i]);
                        }
                        else
                        {
                            result = new PMFFriend[0];
                        }
                        this.Friends = result;
                        callback(this.Friends);
                    },
                    data);

            request.Send();
        }

        /// <summary>
        /// Replaces the cache from given account data without any request or event, treating null
        /// as an empty list.
        /// </summary>
        public void UpdateFriends(PMFResponseShadowAccountData[] data)
        {
            PMFFriend[] result;
            if (data != null)
            {
                result = new PMFFriend[data.Length];
                for (int i = 0; i < result.Length; ++i)
                    result[i] = PMF.Instance.ActiveUser.Connection.FriendFactory(data[i]);
            }
            else
            {
                result = new PMFFriend[0];
            }
            this.Friends = result;
        }

        /// <summary>
        /// If nothing was cached, this stores an empty array, after which the callback overload
        /// treats the list as loaded and won't fetch.
        /// </summary>
        public PMFFriend[] GetFriends()
        {
            if (Friends == null)
            {
                Friends = new PMFFriend[0];
            }

            return Friends;
        }

        /// <summary>
        /// Receives the friend array, or null when the fetch failed.
        /// </summary>
        public delegate void FriendsCallback(PMFFriend[] friends);
    }
}
