/*
 * String names used for tracking. Each class under TrackingEvents is one event: ID is its event
 * name and the other constants are property keys. General lists the keys added to every Properties
 * object. AdjustService compares raw strings such as "Payment", "LevelEnd", "Login" and
 * "TutorialStepComplete", and reads "LevelID", "Success" and "TutorialStepID" from payloads.
 * Changing these values would therefore break those matches.
 */
using UnityEngine;

public class TrackingConstants
{
	public class TrackingEvents
	{
		public class General
		{
			public const string TS = "TS";
			public const string Country = "Country";
			public const string Platform = "Platform";
			public const string Payer = "Payer";
			public const string UID = "UID";
		}

		public class AppStart
		{
			public const string ID = "AppStart";
		}

		public class ConnectToHZ
		{
			public const string ID = "ConnectToHZ";
			public const string HZAccID = "HZAccID";
			public const string HZAccServer = "HZAccServer";
		}

		public class ConnectToFB
		{
			public const string ID = "ConnectToFB";
			public const string FBID = "FBID";
			public const string AmountOfFriends = "AmountOfFriends";
		}

		public class LevelStart
		{
			public const string ID = "LevelStart";
			public const string LevelID = "LevelID";
			public const string CurrentHighestLevel = "CurrentHighestLevel";
			public const string OwnSidekickAttack = "OwnSidekickAttack";
			/// <summary>
			/// The key text differs from the constant name; receivers see
			/// "FriendOwnSidekickAttack".
			/// </summary>
			public const string FriendSidekickAttack = "FriendOwnSidekickAttack";
			public const string ActiveBoosters = "ActiveBoosters";
		}

		public class LevelEnd
		{
			public const string ID = "LevelEnd";
			/// <summary>
			/// AdjustService reads LevelID and Success back from LevelEnd payloads with int.Parse
			/// and bool.Parse.
			/// </summary>
			public const string LevelID = "LevelID";
			public const string Success = "Success";
			public const string Ducks = "Ducks";
			public const string BoughtExtraMoves = "BoughtExtraMoves";
			/// <summary>
			/// The string value, with its lowercase c, is what receivers get.
			/// </summary>
			public const string SoftCurrencyEarned = "SoftcurrencyEarned";
			
		}

		public class TutorialStepComplete
		{
			public const string ID = "TutorialStepComplete";
			/// <summary>
			/// AdjustService reads this key to detect the sidekick tutorial step.
			/// </summary>
			public const string TutorialStepID = "TutorialStepID";
		}
		
		public class ViewOffer
		{
			public const string ID = "ViewOffer";
			public const string OfferScreenType = "OfferScreenType";
		}

		public class Logout
		{
			public const string ID = "Logout";
			/// <summary>
			/// Logout and Login use identical key strings, so both report balances under the same
			/// names.
			/// </summary>
			public const string AmountOfSoftCurrency = "AmountOfSoftCurrency";
			public const string AmountOfPremiumCurrency = "AmountOfPremiumCurrency";
		}

		public class AppClose
		{
			public const string ID = "AppClose";
		}

		public class ZoneUnlock
		{
			public const string ID = "ZoneUnlock";
			public const string ZoneID = "ZoneID";
			public const string UnlockType = "UnlockType";

			/// <summary>
			/// These are the only two values OnAreaUnlock chooses between, based on its bought
			/// flag.
			/// </summary>
			public class UnlockTypeValue
			{
				public const string Bought = "Bought";
				public const string UnlockedWithDucks = "UnlockedWithDucks";
			}
		}

		public class RewardEarned
		{
			public const string ID = "RewardEarned";
			public const string EventType = "EventType";
			public const string TypeOfReward = "TypeOfReward";
			public const string Amount = "Amount";
		}

		public class IngamePurchase
		{
			public const string ID = "IngamePurchase";
			public const string ItemBought = "ItemBought";
			public const string SoftCurrencySpent = "SoftCurrencySpent";
			public const string PremiumCurrencySpent = "PremiumCurrencySpent";
			public const string SoftCurrencyEarned = "SoftCurrencyEarned";
		}

		public class Payment
		{
			/// <summary>
			/// "Payment" is also the Adjust mapping key used for revenue and the trigger for
			/// AdjustService's first-purchase check.
			/// </summary>
			public const string ID = "Payment";
			public const string Cost = "Cost";
			public const string PackageID = "PackageID";
			public const string AmountOfPremiumEarned = "AmountOfPremiumEarned";
			public const string OfferID = "OfferID";
			public const string PromoPackage = "PromoPackage";
		}

		public class Login
		{
			public const string ID = "Login";
			public const string AmountOfSoftCurrency = "AmountOfSoftCurrency";
			public const string AmountOfPremiumCurrency = "AmountOfPremiumCurrency";

		}

		public class Registration
		{
			public const string ID = "Registration";
			public const string RefId = "RefId";
			public const string SubId = "SubId";
			
		}

		public class FBRequestTriggered
		{
			public const string ID = "FBRequestTriggered";
			public const string RequestType = "RequestType";
			
			/// <summary>
			/// TrackingClient sends these members by name via ToString, so renaming a member
			/// changes the value that is sent.
			/// </summary>
			public enum RequestTypeValues
			{
				Share = 0,
				Login = 1
			}
		}
	}

	
}
