/*
 * Loads one table of translated UI texts and answers lookups by ID. The first read of texts picks
 * a resource under Language/ for the device's system language, falls back to English when that
 * yields nothing, and parses it into GameTexts. Each line of that file holds an ID and a text
 * separated by '|'. getText and getFont then search the parsed entries by case-insensitive ID,
 * logging an error and returning an empty string when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game language.
/// </summary>
public static class GameLanguage
{
	/// <summary>
	/// Path prefix inside a Resources folder, so files must live under Resources/Language.
	/// </summary>
	static string languagePath = "Language/";

	static GameTexts allText;
	public static GameTexts texts {
		get {
			// Lazy cache: the table is loaded on first access only, so a later change of system
			// language is not picked up during the run.
			if (allText == null) {
				allText = loadLanguage (Application.systemLanguage);
			}
			return allText;
		}
	}

	public static string getText(string nameID) {
		return texts.getText (nameID);
	}

	static GameTexts loadLanguage(SystemLanguage language)
	{
		string file = loadLanguageFile (language);
		// If the English file is also absent, file stays empty, GameTexts then holds no entries,
		// and every lookup logs an error.
		if (file == null || file.Length == 0) {
			//use english
			file = loadLanguageFile (SystemLanguage.English);
		}
		GameTexts allTexts = new GameTexts (file);

		return allTexts;
	}

	/// <summary>
	/// Loads the language file.
	/// </summary>
	/// <returns>The language file.</returns>
	/// <param name="language">Language.</param>
	static String loadLanguageFile (SystemLanguage language) {
		// Three names are tried in order, first hit wins: the numeric enum value, then the
		// lower-case enum name (e.g. Language/english), then the name as written (e.g.
		// Language/English).
		TextAsset txtFile = (TextAsset)Resources.Load (languagePath + ((int)language).ToString(), typeof(TextAsset));
		if (txtFile != null) {
			return txtFile.text;
		}
		//try .toLower
		txtFile = (TextAsset)Resources.Load (languagePath + (language.ToString().ToLower()), typeof(TextAsset));
		if (txtFile != null) {
			return txtFile.text;
		}
		//try to original name
		txtFile = (TextAsset)Resources.Load (languagePath + (language.ToString()), typeof(TextAsset));
		if (txtFile != null)
		{
			return txtFile.text;
		}

		return string.Empty;
	}



	public class GameTexts
	{
		public string language;

		[SerializeField]
		public GameText[] texts;

		public GameTexts(string textdata)
		{
			List<GameText> allTexts = new List<GameText>();
			// Example: the line "SSBestScore|Best score" gives ID SSBestScore and text "Best
			// score". Fields after a second '|' are ignored, and lines with fewer than two fields
			// or an empty ID or text are skipped.
			string[] textlines = textdata.Split ('\n');
			foreach (string line in textlines) {
				if (line.Length > 0) {
					string[] items = line.Split ('|');
					if (items.Length >= 2) {
						string nameID = items [0];
						string text = items [1];

						if (nameID.Length > 0 && text.Length > 0) {
							// A literal backslash-n in the file becomes a real line break in the
							// shown text.
							text = text.Replace ("\\n", "\n");

							// Parsed entries carry a null font, so getFont returns null for them.
							GameText gameText = new GameText (null, nameID, text);
							allTexts.Add (gameText);
						}
					}
				}
			}
			texts = allTexts.ToArray();
		}

		public string getText(string nameID)
		{
			// An empty ID returns an empty string without logging, unlike an unknown ID.
			if (nameID == string.Empty || nameID.Length == 0) {
				return string.Empty; //no text
			}
			// Linear scan where the first match wins, so a duplicated ID resolves to its earlier
			// line.
			foreach (GameText item in texts ) {
				if (item.name.ToLower().Equals( nameID.ToLower() ) )
				{
					return item.text;
				}
			}
			Debug.LogError ("Error text at nameID=" + nameID);
			return string.Empty; //not found
		}

		public string getFont(string nameID)
		{
			foreach (GameText item in texts ) {
				if (item.name.ToLower().Equals( nameID.ToLower() ) )
				{
					return item.font;
				}
			}
			Debug.LogError ("Error FONT at nameID=" + nameID);
			return string.Empty; //not found
		}
	}

	[Serializable]
	public class GameText
	{
		[SerializeField]
		public string font;
		[SerializeField]
		public string name;
		[SerializeField]
		public string text;

		public GameText(string font, string nameID, string text)
		{
			this.font = font;
			this.name = nameID;
			this.text = text;
		}
	}
}
