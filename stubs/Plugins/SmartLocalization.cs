// Stand-in for SmartLocalization (LanguageManager): no language data ships, so only English (the keys) is supported and GetTextValue returns the key.
using System.Globalization;

namespace SmartLocalization
{
	public class LanguageManager
	{
		static LanguageManager instance;
		public static LanguageManager Instance { get { return instance ?? (instance = new LanguageManager()); } }

		public string LoadedLanguage { get; private set; } = "en";

		public string GetTextValue(string key)
		{
			return key;
		}

		public bool IsLanguageSupported(string languageCode)
		{
			return languageCode == "en";
		}

		public void ChangeLanguage(string languageCode)
		{
			if (IsLanguageSupported(languageCode))
				LoadedLanguage = languageCode;
		}

		public string GetSystemLanguageEnglishName()
		{
			CultureInfo culture = CultureInfo.CurrentUICulture;
			if (culture.Name == "")
				return "English";
			return (culture.IsNeutralCulture ? culture : culture.Parent).EnglishName;
		}
	}
}
