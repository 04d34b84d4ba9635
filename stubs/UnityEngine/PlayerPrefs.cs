// Stand-in for UnityEngine.PlayerPrefs: kept in a text file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Loads the file lazily into a dictionary, one escaped, tab-separated line per key, and
	/// rewrites it whole on every change.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> prefs;

		static PlayerPrefs()
		{
			Engine.resetting += delegate { prefs = null; };
		}

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		static Dictionary<string, object> Prefs
		{
			get
			{
				if (prefs == null)
				{
					prefs = new Dictionary<string, object>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] f = line.Split('\t');
							if (f.Length == 3)
							{
								string value = Unescape(f[2]);
								prefs[Unescape(f[1])] = f[0] == "i" ? (object)int.Parse(value) : value;
							}
						}
					}
				}
				return prefs;
			}
		}

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		/// <summary>
		/// Writes to disk at once here, while Unity writes on Save or on quit.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Prefs[key] = value;
			Write();
		}

		public static void SetString(string key, string value)
		{
			Prefs[key] = value ?? "";
			Write();
		}

		public static void DeleteAll()
		{
			Prefs.Clear();
			Write();
		}

		static void Write()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> p in prefs)
			{
				sb.Append(p.Value is int ? "i" : "s").Append('\t').Append(Escape(p.Key)).Append('\t');
				sb.Append(Escape(p.Value.ToString())).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : (c == 'n' ? '\n' : (c == 'r' ? '\r' : c));
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
