using System;
using UnityEngine;

namespace GarteNo.Localisation
{
	[Serializable]
	public class LocalisationHelper
	{
		/// <summary>
		/// The two-letter code of a system language, in the form of AppConfig.availableLanguages
		/// ("en", "fr", ...); an empty string for a language with no code here.
		/// </summary>
		public static string GetLanguageCodeFor(SystemLanguage language)
		{
			switch (language)
			{
				case SystemLanguage.English: return "en";
				case SystemLanguage.French: return "fr";
				case SystemLanguage.Spanish: return "es";
				case SystemLanguage.Portuguese: return "pt";
				case SystemLanguage.German: return "de";
				case SystemLanguage.Italian: return "it";
				case SystemLanguage.Japanese: return "ja";
				default: return string.Empty;
			}
		}
	}
}
