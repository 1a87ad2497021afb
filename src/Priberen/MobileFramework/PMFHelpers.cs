using System;
using System.Globalization;
using UnityEngine;

namespace Priberen.MobileFramework
{
	public static class PMFHelpers
	{
		/// <summary>
		/// Unix time in seconds.
		/// </summary>
		public static int SystemTimeStamp
		{
			get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
		}

		/// <summary>
		/// The number a text starts with ("4.99 €" gives 4.99, a comma counts as the decimal point);
		/// 0 when it starts with none.
		/// </summary>
		public static double ParseDoublePrefix(this string text)
		{
			int end = 0;
			while (end < text.Length && (char.IsDigit(text[end]) || text[end] == '.' || text[end] == ',' || (end == 0 && text[end] == '-')))
			{
				end++;
			}
			double value;
			return double.TryParse(text.Substring(0, end).Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
		}
	}

	/// <summary>
	/// Keeps the guest login and the custom-login choice on the device.
	/// </summary>
	public static class PMFCredStore
	{
		const string GuestTokenKey = "PMF_GuestToken";
		const string CustomLoginKey = "PMF_CustomLogin";

		public static string GuestToken
		{
			get
			{
				string token = PlayerPrefs.GetString(GuestTokenKey, string.Empty);
				return string.IsNullOrEmpty(token) ? null : token;
			}
		}

		internal static bool CustomLogin
		{
			get { return PlayerPrefs.GetInt(CustomLoginKey, 0) == 1; }
			set
			{
				PlayerPrefs.SetInt(CustomLoginKey, value ? 1 : 0);
				PlayerPrefs.Save();
			}
		}

		public static void StoreGuestToken(string token)
		{
			PlayerPrefs.SetString(GuestTokenKey, token);
			PlayerPrefs.Save();
		}

		public static void ClearGuestToken()
		{
			PlayerPrefs.DeleteKey(GuestTokenKey);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Obtains the device's advertising id. This host has no advertising-id service, so there is
	/// no id and the callback runs at once.
	/// </summary>
	public class PMFAdIdProvider
	{
		public PMFAdIdProvider(Action onObtained)
		{
			onObtained();
		}
	}
}
