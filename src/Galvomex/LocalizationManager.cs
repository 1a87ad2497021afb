/*
 * Loads translated strings from a .po text resource into a static hashtable and answers lookups,
 * plural choices, bracketed parameter fragments and shortened large numbers. LoadLanguage fills
 * the table and sets CurrentLanguage. GetText and ShortenHugeNumber call LoadLanguage(null)
 * themselves while the table is still null, which loads a locale picked from the system language.
 * GetTextPlural chooses its plural rules from CurrentLanguage, so it follows whichever language
 * was loaded last. All state is static and shared by every caller.
 */
using UnityEngine;
using System.Collections;
using System.IO;
 
namespace Galvomex
{
	public class LocalizationManager : ScriptableObject
	{
		const string CGameObjectName = "_LocalizationManager";
		const string CFilePath = "Languages/";
		const string CFileExtension = ".po";
		const string CDefaultLanguage = "en_US";
		
		const string CBaseThousandsSeperator = "base/numbers/thousands_separator";
		const string CBaseCommaSeperator = "base/numbers/comma_separator";
		const string CBaseThousandsShort = "base/numbers/thousands_short";
		const string CBaseMillionsShort = "base/numbers/millions_short";
		const string CBaseBillionsShort = "base/numbers/billions_short";
		
		/// <summary>
		/// Maps msgid to msgstr. A null table is the signal GetText and ShortenHugeNumber use to
		/// trigger a default load.
		/// </summary>
		private static Hashtable m_htTextTable;
		public static string CurrentLanguage { get; private set; }
		
		/// <summary>
		/// Only English, German and French are mapped. Any other value keeps en_US and logs a
		/// warning, so SystemLanguage.Spanish returns "en_US".
		/// </summary>
		public static string GetLanguageString(SystemLanguage sysLang)
		{
			string sLang = CDefaultLanguage;
			
			switch (sysLang)
			{
				case (SystemLanguage.English):
					sLang = CDefaultLanguage;
					break;
				case (SystemLanguage.German):
					sLang = "de_DE";
					break;
				case (SystemLanguage.French):
					sLang = "fr_FR";
					break;

				default:
					Debug.LogWarning(string.Format("Not implemented/ Unknown language {0}. Using {1}", sysLang, sLang));
					break;
			}
			return sLang;
		}

        
		public static void LocalizeAll()
		{
		}
        
		public static bool LoadLanguage(string filename)
		{
			Debug.LogWarning("[Localization Manager] This manager is work in progress! It may work but it's untested!");
			// A null filename means the default language: the table is reset and the locale name
			// is derived from Application.systemLanguage.
			if (filename == null)
			{
				Debug.Log ("[LocalizationManager] Loading default language.");
				m_htTextTable = null;
				filename = GetLanguageString(Application.systemLanguage);
			}
			
			// GetTextPlural compares this value against locale names such as "pl_PL" and "ru_RU".
			CurrentLanguage = filename;
			
			// For "de_DE" this builds the resource path "Languages/de_DE.po".
			string filePath = CFilePath + filename + CFileExtension;
			TextAsset textAsset = (TextAsset) Resources.Load(filePath, typeof(TextAsset));
       	
			if (textAsset == null)
			{
				Debug.LogError ("[LocalizationManager] " + filePath +" file not found.");
				return false;
			}
	
			Debug.Log ("[LocalizationManager] Loading: " + filePath);

			if (m_htTextTable == null)
			{
				m_htTextTable = new Hashtable();
			}
       
			// Clearing drops every entry from a previously loaded language before the new file is
			// parsed.
			m_htTextTable.Clear();
			StringReader stringReader = new StringReader(textAsset.text);
			
			string key = null;
			string value = null;
			string line;
			
			// Each msgid and msgstr is read from a single line. A pair is stored only when a later
			// line that is neither, such as a blank line, arrives while both are set.
			while (((line = stringReader.ReadLine()) != null))
			{
				if (line.StartsWith("msgid \""))
				{
					// Drops the 7-character prefix and the closing quote, so the line msgid
					// "menu/start" yields menu/start.
					key = line.Substring(7,line.Length-8);
				}
				else if (line.StartsWith("msgstr \""))
				{
					// Drops the 8-character prefix and the closing quote in the same way as the
					// msgid line above.
					value = line.Substring(8,line.Length-9);
				}
				else if (key != null && value != null)
				{
					// On a duplicate, key and value are not reset, so the warning repeats on every
					// later separator line until a new msgid or msgstr replaces them.
					if (m_htTextTable.ContainsKey(key) == false)
					{
						m_htTextTable.Add(key, value);
						value = null;
						key = null;
					}
					else
					{
						Debug.LogWarning("[LocalizationManager] Duplicate key " + key + " found!");
					}
				}
			}
       	
			// Stores the last pair when the file ends without a separator line after its msgstr.
			if (key != null && value != null && m_htTextTable.ContainsKey(key) == false)
			{
				m_htTextTable.Add(key, value);
			}
			
			stringReader.Close();
			return true;
		}
       
		public static string GetText(string key)
		{
            // initialize with default locale, if not localized before.            
			if (m_htTextTable == null)
			{
				LoadLanguage(null);
			}
       	
			// A missing key or an empty translation returns the key itself, so untranslated ids
			// appear as-is.
			if (key != null && m_htTextTable != null && m_htTextTable.ContainsKey(key))
			{
				string sTemp = (string)m_htTextTable[key];
				if (sTemp.Length > 0) {
					key = sTemp;
				}
			}
       	
			return key;
		}

		/// <summary>
		/// When the key is missing, the key is returned without applying args. Otherwise the
		/// translation is used as the string.Format pattern.
		/// </summary>
		public static string GetText(string key, params object[] args)
		{
            // initialize with default locale, if not localized before.            
			if (m_htTextTable == null)
			{
				LoadLanguage(null);
			}
       	
			if (key != null && m_htTextTable != null && m_htTextTable.ContainsKey(key) == true)
			{
				string sTemp = string.Format ((string)m_htTextTable[key], args);
				if (sTemp.Length > 0) {
					key = sTemp;
				}
			}
       	
			return key;
		}

		// Parameters are %0-9 for simple contexts/ plural form or all other indexes for empty contexts
		// Can also be text, e.g. number format types
		public static string GetTextParameter(string text, int parameter, string parameterString = null)
		{
			// For parameter 2 the marker is "[v:%2". A non-null parameterString replaces the
			// number, for example "[v:" + "num".
			string sTextParameter = "[v:%" + parameter;
			if (parameterString != null)
			{
				sTextParameter = "[v:" + parameterString;
			}	

			if (text.IndexOf(sTextParameter) == -1)
			{
				Debug.LogError ("[LocalizationManager] Value Parameter " + parameter + " not found!");
				return text;
			}
	
			string sReturnText = text.Substring(text.IndexOf(sTextParameter));
			
			int iDepth = 0;
			int length = sTextParameter.Length;
			
			// Scans past the marker and tracks nested brackets so that an inner [..] does not end
			// the fragment. For "a [v:%1 x[y]z] b" it returns "[v:%1 x[y]z]": length reaches 11,
			// and Substring(0, 12) keeps the closing bracket.
			for (int i=sTextParameter.Length; i<sReturnText.Length; i++)
			{
				char c = sReturnText[i];
				
				if (c == '[')
				{
					iDepth++;
				}
				else if (c == ']' && iDepth > 0)
				{
					iDepth--;
				}
				else if (c == ']' && iDepth == 0)
				{
					break;
				}
				
				length++;
			}
			
			sReturnText = sReturnText.Substring(0, length + 1);
			return sReturnText;
		}
 
		// e.g. "[p:single|plural]"
		public static string GetTextPlural(string text, int value, string valueString = null)
		{
			// When valueString is null, the $v placeholder is replaced with the plain integer.
			if (valueString == null) {
				valueString = value.ToString();
			}
			
			string sType = null;
			
			// 0, 5..30 (3,4 are plural[1]) 50..105 100..130 150..205 200..230 .. depends on first n values of a language
			if (CurrentLanguage == "pl_PL")
			{
				// Polish: 0 gives p2, 1 gives s, 22 gives p (ends in 2–4, not 12–14), and 12 or 25
				// give p2.
				if (value == 0)
				{
					sType = "p2";
				}
				else if (value == 1)
				{
					sType = "s";
				}
				else if ((value%10 >= 2 && value%10 <= 4) && (value%100 < 10 || value%100 >= 20))
				{
					sType = "p";
				}
				else
				{
					sType = "p2";
				}
			}
			// 0, 20..40 60..80 40..60 100.. depends on first n values of a language
			else if (CurrentLanguage == "ru_RU")
			{
				// Russian: 21 gives s but 11 gives p2, 23 gives p, and 25 gives p2.
				if (value%10 == 1 && value%100 != 11)
				{
					sType = "s";
				}
				else if ((value%10 >= 2 && value%10 <= 4) && (value%100 < 10 || value%100 >= 20))
				{
					sType = "p";
				}
				else
				{
					sType = "p2";
				}
			}
			// 0,1 10 or more
			else if (CurrentLanguage == "fr_FR")
			{
				// French treats 0 and 1 as singular.
				if (value <= 1)
				{
					sType = "s";
				}
				else
				{
					sType = "p";
				}
			}
			// default n=1 -> single; all others plural
			else if (value == 1)
			{
				sType = "s";
			}
			else
			{
				sType = "p";
			}
			
			// A p2 form falls back to the p section when the text has no |p2: entry.
			if (text.IndexOf("|" + sType + ":") == -1)
			{
				if (sType == "p2" && text.IndexOf("|p:") != -1)
				{
					sType = "p";
				}
				else
				{
					Debug.LogError("[Localization Manager] No plural data for key '" + sType + "' has been set!");
					return text;
				}
			}
			
			// Skips "|", the type and ":". For "[p|s:$v item|p:$v items]" with value 3 under the
			// default rules, this leaves "$v items]".
			string sReturnText = text.Substring(text.IndexOf("|" + sType + ":")+2 + sType.Length);
			
			int iDepth = 0;
			int length = 0;
			
			// A section ends at a top-level ']' or '|', so "$v items]" becomes "$v items" and then
			// "3 items".
			for (int i=0; i<sReturnText.Length; i++)
			{
				char c = sReturnText[i];
				
				if (c == '[')
				{
					iDepth++;
				}
				else if (c == ']' && iDepth > 0)
				{
					iDepth--;
				}
				else if (c == ']' && iDepth == 0)
				{
					break;
				}
				else if (c == '|' && iDepth == 0)
				{
					break;
				}
				
				length++;
			}
			
			sReturnText = sReturnText.Substring(0, length);
			sReturnText = sReturnText.Replace("$v", valueString);
			
			return sReturnText;
		}
       
		/// <summary>
		/// Keeps at most three leading digits plus one truncated decimal and passes that string as
		/// the format argument to the thousands, millions or billions key. With comma "," and a
		/// thousands_short of "{0}k", 12345.7 becomes "12,3k".
		/// </summary>
		public static string ShortenHugeNumber(float intNumber)
		{
			if (m_htTextTable == null)
			{
				LoadLanguage(null);
			}
			
			if (m_htTextTable.ContainsKey(CBaseCommaSeperator) == false)
			{
				Debug.LogError("[LocalizationManager] Could not find mandatory key 'base/numbers/comma_separator' for current locale to apply number formatting!");
				return intNumber.ToString();
			}

			if (m_htTextTable.ContainsKey(CBaseThousandsShort) == false)
			{
				Debug.LogError("[LocalizationManager] Could not find mandatory key 'base/numbers/thousands_short' for current locale to apply number formatting!");
				return intNumber.ToString();
			}

			if (m_htTextTable.ContainsKey(CBaseMillionsShort) == false)
			{
				Debug.LogError("[LocalizationManager] Could not find mandatory key 'base/numbers/millions_short' for current locale to apply number formatting!");
				return intNumber.ToString();
			}
			
			if (m_htTextTable.ContainsKey(CBaseBillionsShort) == false)
			{
				Debug.LogError("[LocalizationManager] Could not find mandatory key 'base/numbers/billions_short' for current locale to apply number formatting!");
				return intNumber.ToString();
			}
			
			// Flooring first keeps F0 from rounding up, so 999.9 stays "999" instead of becoming
			// "1000".
			intNumber = Mathf.Floor(intNumber);
			string sComma = GetText(CBaseCommaSeperator);
			string sIntNumber = intNumber.ToString("F0");
			string sResult = string.Empty;

			// Values under four digits are returned without any suffix.
			if (sIntNumber.Length < 4)
			{
				return sIntNumber;
			}
			else if (sIntNumber.Length == 4)
			{
				// The decimal is truncated, not rounded: 1999 passes "1,9".
				sResult = GetText(CBaseThousandsShort, sIntNumber[0] + sComma + sIntNumber[1]);
			}
			else if (sIntNumber.Length == 5)
			{
				sResult = GetText(CBaseThousandsShort, sIntNumber.Substring(0,2) + sComma + sIntNumber[2]);
			}
			else if (sIntNumber.Length == 6)
			{
				// Six digits take no decimal: 123456 passes "123".
				sResult = GetText(CBaseThousandsShort, sIntNumber.Substring(0,3));
			}
			else if (sIntNumber.Length == 7)
			{
				sResult = GetText(CBaseMillionsShort, sIntNumber[0] + sComma + sIntNumber[1]);
			}
			else if (sIntNumber.Length == 8)
			{
				sResult = GetText(CBaseMillionsShort, sIntNumber.Substring(0,2) + sComma + sIntNumber[2]);
			}
			else if (sIntNumber.Length == 9)
			{
				sResult = GetText(CBaseMillionsShort, sIntNumber.Substring(0,3));
			}
			else if (sIntNumber.Length == 10)
			{
				sResult = GetText(CBaseBillionsShort, sIntNumber[0] + sComma + sIntNumber[1]);
			}
			else if (sIntNumber.Length == 11)
			{
				sResult = GetText(CBaseBillionsShort, sIntNumber.Substring(0,2) + sComma + sIntNumber[2]);
			}
			else if (sIntNumber.Length == 12)
			{
				sResult = GetText(CBaseBillionsShort, sIntNumber.Substring(0,3));
			}
			else
			{
				// Numbers of 13 or more digits are returned as plain digits.
				sResult = sIntNumber;
			}
			
			return sResult;
		}
	}
}
