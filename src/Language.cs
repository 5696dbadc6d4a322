using System;

/// <summary>
/// The languages of the localization file, in its column order; each also names its flag sprite.
/// </summary>
public enum Language
{
	English, Russian
}

/// <summary>
/// The language the game is shown in: the toolkit's current language.
/// </summary>
public class LanguageSetup
{
	public Language CurrentLanguage
	{
		get { return (Language)Enum.Parse(typeof(Language), Localization.language); }
	}
}
