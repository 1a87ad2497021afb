// Stand-in for the game's server: the data it answers from. The server's own balancing comes from
// ServerBalancing.json; the client-data directories and the levels come from the data files the
// game ships (src/Resources: the Fallback/<directory> envelopes and the Level<N> files).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class Content
	{
		/// <summary>The server's balancing (ServerBalancing.json).</summary>
		public readonly JObject B;
		/// <summary>Client-data directories: name to base64 of gzip of the directory's JSON content.</summary>
		public readonly Dictionary<string, string> Directories = new Dictionary<string, string>();
		/// <summary>MD5 of the gzip bytes, the checksum the client sends back for a directory.</summary>
		public readonly Dictionary<string, string> Hashes = new Dictionary<string, string>();
		public readonly int MaxLevel;
		/// <summary>The sidekicks of the game's SidekickData file, with their shop terms from the balancing.</summary>
		public readonly JArray ShopSidekicks;

		public Content(string resourcesPath)
		{
			B = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerBalancing.json")));
			var levels = new HashSet<int>();
			int clientMaxLevel = 0;
			List<string> sidekicks = null;
			string fallback = resourcesPath == null ? null : Path.Combine(resourcesPath, "Fallback");
			if (fallback != null && Directory.Exists(fallback))
			{
				foreach (string file in Directory.GetFiles(fallback))
				{
					JObject envelope;
					try { envelope = JObject.Parse(File.ReadAllText(file)); }
					catch (JsonException) { continue; }
					string name = (string)envelope["Directory"] ?? Path.GetFileNameWithoutExtension(file);
					string content = (string)envelope["Content"] ?? "{}";
					Directories[name] = Compress(content, out string hash);
					Hashes[name] = hash;
					var files = JsonConvert.DeserializeObject<Dictionary<string, string>>(content) ?? new Dictionary<string, string>();
					foreach (string key in files.Keys)
					{
						AddLevel(levels, key);
					}
					if (name == "balancing" && files.ContainsKey("ClientData") && !string.IsNullOrEmpty(files["ClientData"]))
					{
						clientMaxLevel = (int?)JObject.Parse(files["ClientData"])["MaxLevel"] ?? 0;
					}
					if (name == "balancing" && files.ContainsKey("SidekickData") && !string.IsNullOrEmpty(files["SidekickData"]))
					{
						sidekicks = ((JObject)JObject.Parse(files["SidekickData"])["Sidekicks"]).Properties().Select(x => x.Name).ToList();
					}
				}
			}
			if (resourcesPath != null && Directory.Exists(resourcesPath))
			{
				foreach (string file in Directory.GetFiles(resourcesPath))
				{
					AddLevel(levels, Path.GetFileNameWithoutExtension(file));
				}
			}
			// The level count the game's files give; the balancing's MaxLevel only when they give none.
			var terms = B["Sidekicks"]["Shop"];
			ShopSidekicks = sidekicks == null ? (JArray)terms : new JArray(sidekicks.Select(id => terms.FirstOrDefault(t => (string)t["SidekickId"] == id)
				?? new JObject { ["SidekickId"] = id, ["Chance"] = 10, ["UnlockLevel"] = 0, ["Rarity"] = "Common" }));
			MaxLevel = clientMaxLevel > 0 ? clientMaxLevel : levels.Count > 0 ? levels.Max() : (int)B["levelBalancing"]["MaxLevel"];
		}

		static void AddLevel(HashSet<int> levels, string name)
		{
			Match m = Regex.Match(name, "^Level([0-9]+)$");
			if (m.Success)
			{
				levels.Add(int.Parse(m.Groups[1].Value));
			}
		}

		/// <summary>Base64 of gzip, as ClientDataSyncHandler.DecompressString reads it.</summary>
		static string Compress(string text, out string hash)
		{
			var ms = new MemoryStream();
			using (var gzip = new GZipStream(ms, CompressionLevel.Optimal, true))
			{
				byte[] bytes = Encoding.UTF8.GetBytes(text);
				gzip.Write(bytes, 0, bytes.Length);
			}
			byte[] compressed = ms.ToArray();
			hash = string.Concat(MD5.HashData(compressed).Select(b => b.ToString("x2")));
			return Convert.ToBase64String(compressed);
		}

		/// <summary>The game's Resources folder: the copy beside the program, else src/Resources above it.</summary>
		public static string FindResources()
		{
			string copied = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (Directory.Exists(copied))
			{
				return copied;
			}
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				string repo = Path.Combine(dir.FullName, "src", "Resources");
				if (Directory.Exists(repo))
				{
					return repo;
				}
			}
			return null;
		}

		/// <summary>A ResponseTrade of the balancing's trades or item offers, or null for an unknown id.</summary>
		public JObject Trade(string id)
		{
			JObject t = id == null ? null : (B["Trades"][id] ?? B["ItemOffers"][id]) as JObject;
			if (t == null)
			{
				return null;
			}
			return new JObject
			{
				["TradeId"] = id, ["Amount"] = t["Amount"], ["Item"] = t["Item"], ["Currency"] = t["Currency"],
				["Price"] = t["Price"], ["Refundable"] = 0, ["Direct"] = false, ["Virtual"] = false,
				["Banner"] = "", ["EventId"] = "", ["Image"] = ""
			};
		}

		public JObject LevelBalancing()
		{
			var lb = (JObject)B["levelBalancing"].DeepClone();
			lb["MaxLevel"] = MaxLevel;
			return lb;
		}

		public int Int(string path)
		{
			return (int)B.SelectToken(path);
		}
	}
}
