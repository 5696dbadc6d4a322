using System;
using System.Collections.Generic;

public static class LanguageUtils
{
	public static List<Language> GetAllLanguages()
	{
		return new List<Language>((Language[])Enum.GetValues(typeof(Language)));
	}

	public static void ChangeLanguage(string language)
	{
		Localization.language = language;
	}

	/// <summary>
	/// The key's word for the amount: its text holds the forms split by '|', English "one|many",
	/// Russian "one|few|many"; "Rocket|Rockets" gives "Rockets" for 3.
	/// </summary>
	public static string GetUnits(int amount, string key)
	{
		string[] forms = Localization.Get(key).Split('|');
		int n = amount % 100;
		int form = n % 10 == 1 && n != 11 ? 0 : n % 10 >= 2 && n % 10 <= 4 && (n < 10 || n >= 20) ? 1 : 2;
		if (The.languageSetup.CurrentLanguage == Language.English)
		{
			form = amount == 1 ? 0 : 1;
		}
		return forms[Math.Min(form, forms.Length - 1)];
	}
}
