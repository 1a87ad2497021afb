/*
 * Keeps one PMFConnection per account type and raises events when connections or friends change.
 * Add and DisconnectRaw send connect and disconnect requests. On success they register or
 * unregister the connection and pass the response's accounts, relationships, friends and sidekick
 * shop data to ClientHandler. UpdateConnections rebuilds the whole dictionary from an account
 * list, while GetCached and IsConnected read it by type. FriendFactory sets what friend object
 * each account record becomes and can be replaced.
 */
using System;
using System.Collections.Generic;

namespace Priberen.MobileFramework
{
    public class PMFConnectionHandler
    {
        public const string ConnectRequest = "pmf_connect_account";

        public const string DisconnectRequest = "pmf_disconnect_account";

        public event Action OnFriendChanged;

        public event Action OnConnected;

        public event Action OnClear;

        public delegate void ConnectionCallback(int errorCode, PMFConnection connection);

        /// <summary>
        /// Keyed by ConnectionType; register keeps at most one entry per type, the newest replacing
        /// any earlier one.
        /// </summary>
        private readonly Dictionary<string, PMFConnection> m_connections = new Dictionary<string, PMFConnection>();
        
        /// <summary>
        /// By default each account record becomes a plain PMFFriend; assign another function to
        /// produce a different friend object.
        /// </summary>
        public Func<PMFResponseShadowAccountData, PMFFriend> FriendFactory = data => new PMFFriend(data);

        public static PMFConnectionHandler Create()
        {
            return new PMFConnectionHandler();
        }

        [Obsolete("This adds a connection, to have the custom implementations, use them instead!")]
        public void Add(PMFRequestAccountAuthentication authentication, ConnectionCallback callback)
        {
            // On success the new account comes from the response's pmf_connect_account field.
            var request = new PMFNetRequest<PMFRequestAccountAuthentication, ConnectAccountResponse>(
                ConnectRequest,
                (response) =>
                {
                    if (response.Success)
                    {
                        var connection = PMFConnection.Create(response.Data.pmf_connect_account);
                        // Registration happens before OnConnected fires, so listeners already find
                        // the connection through GetCached; client data is refreshed next and the
                        // caller's callback runs last.
                        register(connection);

                        if (OnConnected != null)
                        {
                            OnConnected();
                        }

                        UpdateClientData(response.Data);
                        callback(response.Error, connection);
                    }
                    else
                    {
                        callback(response.Error, null);
                    }
                },
                authentication);

            request.Send();
        }

        /// <summary>
        /// Shared by connect and disconnect so both refresh ClientHandler's connections,
        /// relationships, friends and sidekick data from the same response.
        /// </summary>
        private void UpdateClientData(AccountResponse data)
        {
            ClientHandler.Instance.UpdateConnections(data.pmf_get_accounts,
                                                    data.getRelationships,
                                                    data.accountFriends);

            ClientHandler.Instance.SidekickClient.UpdateSidekickDataFromGivenInfo(data.getSidekickShopData);
        }

        /// <summary>
        /// True only while a connection of this exact type string is registered.
        /// </summary>
        public bool IsConnected(string type)
        {
            return GetCached(type) != null;
        }

        [Obsolete("This removes a connection, to have the custom implementations, use them instead!")]
        public void DisconnectRaw(string type, Action<bool> callback)
        {
            var request = new PMFNetRequest<PMFRequestTextData, AccountResponse>(
                DisconnectRequest,
                (response) =>
                {
                    // An ACCOUNT_NOT_CONNECTED error is handled like success: the local entry is
                    // dropped and the callback gets true, but client data is not refreshed for
                    // that case.
                    if (!response.Success && response.Error != (int)ErrorCode.ACCOUNT_NOT_CONNECTED)
                    {
                        if (callback != null)
                        {
                            callback(false);
                        }
                        return;
                    }

                    unregister(type);

                    NotifyFriendsChanged();
                    if (response.Success)
                    {
                        UpdateClientData(response.Data);
                    }

                    if (callback != null)
                    {
                        callback(true);
                    }

                    // OnClear fires after the caller's callback on every disconnect that gets this
                    // far.
                    Clear();
                },
                new PMFRequestTextData
                {
                    Text = type
                });

            request.Send();
        }

        /// <summary>
        /// Returns null for an unknown type instead of throwing.
        /// </summary>
        public PMFConnection GetCached(string type)
        {
            if (m_connections.ContainsKey(type))
            {
                return m_connections[type];
            }
            return null;
        }

        /// <summary>
        /// Clearing first drops types absent from the new list; if the list repeats a type, the
        /// last entry wins.
        /// </summary>
        private void RegisterConnections(PMFResponseShadowAccountData[] accounts)
        {
            m_connections.Clear();
            foreach (var account in accounts)
            {
                var connection = PMFConnection.Create(account);
                register(connection);
            }
        }

        /// <summary>
        /// connections.AccountList must not be null, since RegisterConnections iterates it
        /// directly.
        /// </summary>
        public void UpdateConnections(PMFResponseShadowAccountArrayData connections)
        {
            RegisterConnections(connections.AccountList);
        }

        /// <summary>
        /// Only raises OnClear; the dictionary is left as it is.
        /// </summary>
        public void Clear()
        {
            if (OnClear != null)
            {
                OnClear();
            }
        }

        /// <summary>
        /// Remove then Add replaces an existing entry for the same type instead of throwing on a
        /// duplicate key.
        /// </summary>
        private void register(PMFConnection connection)
        {
            if (m_connections.ContainsKey(connection.ConnectionType))
            {
                m_connections.Remove(connection.ConnectionType);
            }
            m_connections.Add(connection.ConnectionType, connection);
        }

        /// <summary>
        /// An unknown type is ignored.
        /// </summary>
        private void unregister(string connectionType)
        {
            if (m_connections.ContainsKey(connectionType))
            {
                m_connections.Remove(connectionType);
            }
        }

        /// <summary>
        /// Public so code outside the handler can announce friend changes; DisconnectRaw raises it
        /// too.
        /// </summary>
        public void NotifyFriendsChanged()
        {
            if (OnFriendChanged != null)
            {
                OnFriendChanged();
            }
        }
    }
}
