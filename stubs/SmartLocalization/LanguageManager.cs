// Working replacement for SmartLocalization's LanguageManager: texts come from the flat JSON language files under src/Resources/Localization/ (e.g. en-US.json).
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using UnityEngine;

namespace SmartLocalization
{
	public class LanguageManager
	{
		public const string DefaultLanguage = "en-US";
		const string Folder = "Localization/";

		static LanguageManager instance;
		public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

		Dictionary<string, string> texts = new Dictionary<string, string>();
		public string LoadedLanguage { get; private set; }

		LanguageManager() { ChangeLanguage(DefaultLanguage); }

		public string GetTextValue(string key)
		{
			if (key != null && texts.TryGetValue(key, out var text)) return text;
			Debug.LogError("LanguageManager: no text for key " + key + " in language " + LoadedLanguage);
			return null;
		}

		public bool HasKey(string key) { return key != null && texts.ContainsKey(key); }

		public bool IsLanguageSupported(string languageCode)
		{
			return !string.IsNullOrEmpty(languageCode) && Resources.Load<TextAsset>(Folder + languageCode) != null;
		}

		public void ChangeLanguage(string languageCode)
		{
			var file = string.IsNullOrEmpty(languageCode) ? null : Resources.Load<TextAsset>(Folder + languageCode);
			if (file == null) { Debug.LogError("LanguageManager: language " + languageCode + " is not supported"); return; }
			texts = JsonConvert.DeserializeObject<Dictionary<string, string>>(file.text) ?? new Dictionary<string, string>();
			LoadedLanguage = languageCode;
		}

		public string GetSystemLanguageEnglishName()
		{
			var culture = CultureInfo.CurrentUICulture;
			if (!culture.IsNeutralCulture && culture.Parent.Name != "") culture = culture.Parent;
			return culture.Name == "" ? "English" : culture.EnglishName;
		}
	}
}
