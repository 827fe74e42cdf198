/*
 * Wraps the SmartLocalization LanguageManager behind a lazily created shared instance. Every text
 * lookup, language check, language change and system-language query goes straight to
 * LanguageManager.Instance. The private constructor makes sharedManager the only way to obtain it.
 */
using UnityEngine;
using SmartLocalization;


namespace MelriRia
{
	public class LocalizationManager
	{
		static LocalizationManager instance;
		static public LocalizationManager sharedManager
		{
			get
			{
				if(instance == null)
				{
					instance = new LocalizationManager();
				}
				
				return instance;
			}
		}

		LocalizationManager()
		{
		}

		public string GetTextValue( string rootLanguageText )
		{
			return LanguageManager.Instance.GetTextValue( rootLanguageText );
		}

		public bool IsLanguageSupported(string LanguageCode)
		{
			return LanguageManager.Instance.IsLanguageSupported( LanguageCode );
		}

		public string LoadedLanguage
		{
			get
			{
				return LanguageManager.Instance.LoadedLanguage;
			} 
		}

		public void ChangeLanguage( string LanguageCode )
		{
		
			LanguageManager.Instance.ChangeLanguage( LanguageCode );
		}

		public string GetSystemLanguageEnglishName()
		{
			return LanguageManager.Instance.GetSystemLanguageEnglishName();
		}
	}
}
