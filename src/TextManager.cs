/*
 * Loads a gettext-style text resource into a static table and translates display strings through
 * it. The first Instance access creates a GameObject carrying the component, whose constructor
 * picks the file from the system language, French or else English, and then loads that file.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class TextManager : MonoBehaviour {
	static string _filename = string.Empty;
	 static string lang = "en";

	private static Hashtable textTable;

	private static TextManager instance = null;
	static TextManager Instance {
		get {
						if (instance == null) {
								GameObject go = new GameObject("Default TextManager");
								instance = go.AddComponent<TextManager>();
								if (_filename != string.Empty) {
										LoadLanguage (_filename);
								}
						}
						return instance;
				}
	}

	private TextManager() {
		switch (Application.systemLanguage) {
		case SystemLanguage.English:
			lang = "en";
			break;
		case SystemLanguage.French:
			lang = "fr";
			break;
		default:
			lang = "en";
			break;
		}
		_filename = "string-" + lang;
	}
		
	public static TextManager GetInstance() {
		return Instance;
	}

	public static bool LoadLanguage(string filename) {
		_filename = filename;
		TextManager.GetInstance();

		if (filename == null) {
			textTable = null;
			return false;
		}	

		string filePath = "Languages/" + filename;
		TextAsset textAsset = (TextAsset)Resources.Load(filePath, typeof(TextAsset));
		if (textAsset == null) {
			Debug.LogError("[TextManager] " + filePath + " file not found.");
			return false;
		}

		if (textTable == null)
		{
			textTable = new Hashtable();
		}

		textTable.Clear();
		StringReader reader = new StringReader(textAsset.text);

		string msgid = null, msgstr = null;
		string line;
		while ((line = reader.ReadLine()) != null) {
			line = line.Trim();
			if (line.StartsWith("msgid \"")) {
				// Example: msgid "Play" is 12 characters, so Substring(7, 4) drops the prefix and
				// the closing quote and yields Play.
				msgid = line.Substring(7, line.Length - 8);
			} else if (line.StartsWith("msgstr \"")) {
				msgstr = line.Substring(8, line.Length - 9);
			} else if (msgid != null && msgstr != null) {
				textTable.Add(msgid, msgstr);
				msgstr = null;
				msgid = null;
			}
		}
		if (msgid != null && msgstr != null) {
			textTable.Add(msgid, msgstr);
		}
		reader.Close ();

		return true;
	}

	public static string GetText(string key) {
		if (key != null) {
			// Real line breaks become a backslash followed by n to match the escaped keys in the
			// file; a found value is unescaped the same way.
			key = key.Replace ("\n", "\\n");
		}
		GetInstance();
		// A missing key or table, or an empty translation, returns the key in its escaped form.
		if (key != null && textTable != null && textTable.ContainsKey(key )) {
			string value = (string)textTable[key];
			if (value.Length > 0) {
				key = value.Replace ("\\n", "\n");
			}
		}
		return key;
		}

}
