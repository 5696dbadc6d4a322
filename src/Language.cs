/// <summary>
/// The languages of the localization file, in its column order; each also names its flag sprite.
/// </summary>
public enum Language
{
	English, Russian
}
