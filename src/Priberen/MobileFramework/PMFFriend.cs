/*
 * Wraps one account record as a friend, exposing its type and ids and comparing users by numeric
 * user id.
 */
namespace Priberen.MobileFramework
{
	public class PMFFriend
	{	
		public PMFFriend (PMFResponseShadowAccountData data)
		{
			this.AccountData = data;
		}

		public PMFResponseShadowAccountData AccountData { get; private set; }

        public string AccountType
        {
            get
            {
                return this.AccountData.AccountType;
            }
        }

        public long UserId
        {
            get
            {
                return this.AccountData.UserId;
            }
        }

        public string AccountID
        {
            get
            {
                return this.AccountData.AccountId;
            }
        }

		/// <summary>
		/// A user id of 0 never matches, so two friends both at 0 are not the same user.
		/// </summary>
		public bool IsSameUser (PMFFriend other)
		{
			if (this.UserId == 0) 
			{
				return false;
			}

			return this.UserId.Equals (other.UserId);
		}

		/// <summary>
		/// Compares the id as a decimal string with the active user's string id, e.g. 42 matches
		/// "42".
		/// </summary>
		public bool IsUser ()
		{
			return this.UserId.ToString () == PMF.Instance.ActiveUser.UserId;
		}
	}
}
