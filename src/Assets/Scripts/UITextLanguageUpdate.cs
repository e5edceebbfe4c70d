using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI text language update.
/// </summary>
public class UITextLanguageUpdate : MonoBehaviour
{
	public string textID;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		//not use for fonts
		Text uiText = this.GetComponent<Text>();
		// Needs a Text on the same GameObject. Fonts are not handled here.
		if (uiText == null) {
			return; //no text -> no update
		}

		//get text
		string languagetext = GameLanguage.texts.getText (textID);
		// A blank or missing translation leaves the text set in the editor.
		if (languagetext.Trim ().Length != 0) {
			uiText.text = languagetext;
		}

		//remove this UI
		GameObject.Destroy (this);
	}
}
