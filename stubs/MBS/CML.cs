// Stand-in for the MBS CML plug-in: a CML document (nodes of key=value fields and positional values),
// parsed from and written to the CML text format, saved and loaded by name through PlayerPrefs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace MBS
{
	public class cmlData
	{
		public int ID;
		public string data_type;
		public Dictionary<string, string> defined = new Dictionary<string, string>();
		public List<string> data = new List<string>();

		public cmlData(int id) { ID = id; }

		public string[] Keys { get { return defined.Keys.ToArray(); } }

		public string String(string key) { string v; return defined.TryGetValue(key, out v) ? v : string.Empty; }
		internal double Number(string key)
		{
			double d;
			return double.TryParse(String(key), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
		}
		public int Int(string key) { return (int)Number(key); }
		public float Float(string key) { return (float)Number(key); }
		public bool Bool(string key) { string v = String(key).Trim().ToLower(); return v == "true" || v == "1"; }

		public void Set(string key, string value) { defined[key] = value; }
		public void Seti(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public void Remove(string key) { defined.Remove(key); }

		// the node keeps its id field: it names the node, not its content
		public void Clear()
		{
			string id;
			bool had_id = defined.TryGetValue("id", out id);
			defined.Clear();
			data.Clear();
			if (had_id) defined["id"] = id;
		}

		public string ToString(bool include_id)
		{
			StringBuilder sb = new StringBuilder("<" + data_type + ">\n");
			foreach (KeyValuePair<string, string> kv in defined)
				if (include_id || kv.Key != "id") sb.Append(kv.Key).Append('=').Append(kv.Value).Append('\n');
			foreach (string d in data) sb.Append(d).Append('\n');
			return sb.ToString();
		}
	}

	public class CML
	{
		protected List<cmlData> nodes = new List<cmlData>();
		bool imbed;

		public CML() { }
		public CML(string text) { ParseFile(text); }

		public int Count { get { return nodes.Count; } }
		public cmlData this[int index] { get { return nodes[index]; } }

		// nodes added from now on carry their id as the field "id"
		public void ImbedCMLData() { imbed = true; }

		public void AddNode(string type, string fields)
		{
			cmlData node = new cmlData(nodes.Count) { data_type = type };
			if (imbed) node.Seti("id", node.ID);
			foreach (string pair in fields.Split(';'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) node.Set(pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim());
			}
			nodes.Add(node);
		}

		public cmlData GetFirstNodeOfType(string type) { return nodes.Find(n => n.data_type == type); }

		// appends the nodes of the text to the document
		public void ParseFile(string text)
		{
			cmlData node = null;
			foreach (string raw in (text ?? string.Empty).Split('\n'))
			{
				string line = raw.Trim();
				if (line.Length == 0) continue;
				if (line[0] == '<' && line[line.Length - 1] == '>')
				{
					node = new cmlData(nodes.Count) { data_type = line.Substring(1, line.Length - 2) };
					nodes.Add(node);
				}
				else if (node != null)
				{
					int eq = line.IndexOf('=');
					if (eq > 0) node.Set(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
					else node.data.Add(line);
				}
			}
		}

		public void Clear(bool keep_first)
		{
			if (keep_first && nodes.Count > 0) nodes.RemoveRange(1, nodes.Count - 1);
			else nodes.Clear();
		}

		public string ToString(bool include_id)
		{
			StringBuilder sb = new StringBuilder();
			foreach (cmlData n in nodes) sb.Append(n.ToString(include_id));
			return sb.ToString();
		}

		public void Load(string name)
		{
			nodes.Clear();
			ParseFile(PlayerPrefs.GetString(name, string.Empty));
		}

		public void Save(string name, bool include_id)
		{
			PlayerPrefs.SetString(name, ToString(include_id));
			PlayerPrefs.Save();
		}

		public void SaveFile(string path, bool include_id)
		{
			string dir = Path.GetDirectoryName(path);
			if (dir.Length > 0) Directory.CreateDirectory(dir);
			File.WriteAllText(path, ToString(include_id));
		}
	}
}
