// Stand-in for the Unity engine (UnityEngine): application facts and the persistent key/value store, written from the project's callers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>$HOME/.telretor, created on use.</summary>
		public static string persistentDataPath
		{
			get
			{
				string home = Environment.GetEnvironmentVariable("HOME");
				if (string.IsNullOrEmpty(home)) home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
				string path = Path.Combine(home, ".telretor");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string identifier { get; } = "com.telretor.game";

		public static int targetFrameRate { get; set; } = -1;
	}

	/// <summary>
	/// Keys and values kept in persistentDataPath/prefs.txt, one "type key value" line each with
	/// key and text escaped. Read on first use; written by Save.
	/// </summary>
	public static class PlayerPrefs
	{
		private static Dictionary<string, object> values;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.txt"); } }

		private static Dictionary<string, object> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] parts = line.Split(' ');
							if (parts.Length != 3) continue;
							string key = Uri.UnescapeDataString(parts[1]);
							switch (parts[0])
							{
								case "int": values[key] = int.Parse(parts[2], CultureInfo.InvariantCulture); break;
								case "string": values[key] = Uri.UnescapeDataString(parts[2]); break;
							}
						}
					}
				}
				return values;
			}
		}

		// Getters -------------------------------------------------------------

		/// <summary>The default when the key is missing or holds another type.</summary>
		public static int GetInt(string key, int defaultValue = 0)
		{
			return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		}

		// Setters -------------------------------------------------------------

		public static void SetInt(string key, int value) { Values[key] = value; }

		// Control -------------------------------------------------------------

		public static void DeleteAll() { Values.Clear(); }

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var pair in Values)
			{
				string key = Uri.EscapeDataString(pair.Key);
				if (pair.Value is int i) lines.Add("int " + key + " " + i.ToString(CultureInfo.InvariantCulture));
				else lines.Add("string " + key + " " + Uri.EscapeDataString((string)pair.Value));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}
}
