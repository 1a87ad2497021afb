namespace Priberen.MobileFramework
{
	/// <summary>
	/// The logged-in user: its id, its linked accounts, purchases and push notifications.
	/// </summary>
	public class PMFUser
	{
		public PMFUser(string userId)
		{
			UserId = userId;
			Connection = PMFConnectionHandler.Create();
			Purchases = new PMFInAppPurchases();
			PushNotification = new PMFPushNotification();
		}

		/// <summary>
		/// The numeric user id as decimal text.
		/// </summary>
		public string UserId { get; internal set; }

		public PMFConnectionHandler Connection { get; private set; }

		public PMFInAppPurchases Purchases { get; private set; }

		public PMFPushNotification PushNotification { get; private set; }

		public void UpdateAccounts(PMFResponseShadowAccountArrayData accounts)
		{
			Connection.UpdateConnections(accounts);
		}

		/// <summary>
		/// Friends of the linked account of this type; null when no such account is linked.
		/// </summary>
		public void GetFriends(string type, PMFConnection.FriendsCallback callback)
		{
			PMFConnection connection = Connection.GetCached(type);
			if (connection == null)
			{
				callback(null);
				return;
			}
			connection.GetFriends(callback);
		}
	}

	/// <summary>
	/// Push notifications of the user. This host has no push service, so no device is registered;
	/// the server's setting is kept.
	/// </summary>
	public class PMFPushNotification
	{
		public string Status { get; private set; }

		public void SetUp(PMFResponseTextData status, bool isNewUser)
		{
			Status = status != null ? status.Text : null;
		}
	}
}
