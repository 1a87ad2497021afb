/*
 * Maps locale keys to server arrays. Lookups return new lists, empty for unknown locales, and
 * GetAllLocales copies the keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Priberen.MobileFramework;

[Serializable]
public class ResponseServerList : PMFNetResponseData
{
	public Dictionary<string, string[]> Locales;

	public List<string> GetServerOfLocale(string locale)
	{
		List<string> servers = new List<string>();
		if(!Locales.ContainsKey(locale))
		{
			return servers;
		}

		servers.AddRange(Locales[locale]);
		return servers;
	}

	public List<string> GetAllLocales()
	{
		List<string> locales = new List<string>();
		locales.AddRange(Locales.Keys);
		return locales;
	}
}
