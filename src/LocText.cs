using System;
using System.Text;
using Galvomex;

/// <summary>
/// The game's texts in the current locale, over Galvomex.LocalizationManager: a key missing from
/// the locale's .po file comes back as the key itself.
/// </summary>
public class LocText
{
	private const string CDefaultLocale = "en_US";
	private const string CThousandsSeparator = "base/numbers/thousands_separator";

	private static LocText m_instance;

	public static event Action<string> OnLocaleChanged;

	/// <summary>
	/// Made on first use: loads the system language, or en_US when the game has no file for it.
	/// </summary>
	public static LocText Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new LocText();
				load(null);
			}
			return m_instance;
		}
	}

	public static string CurrentLocale
	{
		get
		{
			return Instance.Locale;
		}
	}

	private string Locale
	{
		get { return LocalizationManager.CurrentLanguage; }
	}

	public static string Text(string key, params string[] args)
	{
		return Instance.Get(key, args);
	}

	private string Get(string key, string[] args)
	{
		if (args == null || args.Length == 0)
			return LocalizationManager.GetText(key);
		return LocalizationManager.GetText(key, args);
	}

	/// <summary>
	/// Reads the current locale's file again and tells the listeners.
	/// </summary>
	public static void ReloadLocale()
	{
		load(CurrentLocale);
	}

	private static void load(string locale)
	{
		if (!LocalizationManager.LoadLanguage(locale))
			LocalizationManager.LoadLanguage(CDefaultLocale);
		if (OnLocaleChanged != null)
			OnLocaleChanged(LocalizationManager.CurrentLanguage);
	}

	/// <summary>
	/// The number with the locale's thousands separator, e.g. 1234567 as "1,234,567".
	/// </summary>
	public string GetFormattedNumber(long number)
	{
		string digits = Math.Abs(number).ToString();
		string separator = LocalizationManager.GetText(CThousandsSeparator);
		StringBuilder result = new StringBuilder(number < 0 ? "-" : string.Empty);
		for (int i = 0; i < digits.Length; i++)
		{
			if (i > 0 && (digits.Length - i) % 3 == 0)
				result.Append(separator);
			result.Append(digits[i]);
		}
		return result.ToString();
	}
}
