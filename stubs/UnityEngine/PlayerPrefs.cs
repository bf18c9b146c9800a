// Stand-in for Unity's PlayerPrefs: string values kept in <PLAYER_DATA>/prefs.txt, one escaped key/value per line.
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public sealed class PlayerPrefs
	{
		static Dictionary<string, string> prefs;
		static string File => Path.Combine(Application.persistentDataPath, "prefs.txt");
		internal static Dictionary<string, string> All => prefs ?? Load();

		internal static Dictionary<string, string> Load()
		{
			prefs = new Dictionary<string, string>();
			if (System.IO.File.Exists(File))
				foreach (string line in System.IO.File.ReadAllLines(File))
				{
					string[] kv = line.Split('\t');
					if (kv.Length == 2) prefs[Regex.Unescape(kv[0])] = Regex.Unescape(kv[1]);
				}
			return prefs;
		}

		static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

		public static bool HasKey(string key) => All.ContainsKey(key);
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => All.TryGetValue(key, out string v) ? v : defaultValue;
		/// <summary>
		/// Values stay in memory until Save writes the file; Unity also saves them when the
		/// application quits.
		/// </summary>
		public static void SetString(string key, string value) => All[key] = value;

		public static void Save()
		{
			var lines = new List<string>();
			foreach (var kv in All) lines.Add(Esc(kv.Key) + "\t" + Esc(kv.Value));
			System.IO.File.WriteAllLines(File, lines);
		}
	}
}
