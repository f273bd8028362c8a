// Stand-in for Unity's PlayerPrefs: one plain text file, a "key<TAB>value" line each, read at first
// use and written by Save.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
/// <summary>
/// Every value is kept as text whatever its type, so GetInt on a key set by SetFloat or SetString
/// parses that text and can throw; Unity gives the default for a key stored as another type.
/// </summary>
public static class PlayerPrefs {
	/// <summary>
	/// Host-side: the file the prefs are kept in.
	/// </summary>
	public static string path = "playerprefs.txt";
	private static Dictionary<string, string> s_Values = null;

	private static Dictionary<string, string> values {
		get {
			if (s_Values == null) {
				s_Values = new Dictionary<string, string>();
				if (File.Exists(path)) {
					foreach (string szLine in File.ReadAllLines(path)) {
						string[] pair = szLine.Split('\t');
						s_Values[pair[0]] = pair[1];
					}
				}
			}
			return s_Values;
		}
	}

	public static bool HasKey (string key) {
		return values.ContainsKey(key);
	}

	public static int GetInt (string key, int defaultValue = 0) {
		return HasKey(key) ? int.Parse(values[key], CultureInfo.InvariantCulture) : defaultValue;
	}

	public static float GetFloat (string key, float defaultValue = 0f) {
		return HasKey(key) ? float.Parse(values[key], CultureInfo.InvariantCulture) : defaultValue;
	}

	public static string GetString (string key, string defaultValue = "") {
		return HasKey(key) ? values[key] : defaultValue;
	}

	public static void SetInt (string key, int value) {
		values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public static void SetFloat (string key, float value) {
		values[key] = value.ToString(CultureInfo.InvariantCulture);
	}

	public static void SetString (string key, string value) {
		values[key] = value;
	}

	public static void DeleteAll () {
		values.Clear();
	}

	public static void Save () {
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> pair in values) {
			lines.Add(pair.Key + "\t" + pair.Value);
		}
		File.WriteAllLines(path, lines);
	}
}
}
