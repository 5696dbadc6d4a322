using System;
using System.Collections.Generic;

public static class LanguageUtils
{
	public static List<Language> GetAllLanguages()
	{
		return new List<Language>((Language[])Enum.GetValues(typeof(Language)));
	}
}
