/*
 * Looks up a base icon name for each Icons value from a table filled once in the static
 * constructor, then appends a suffix picked by IconSize.
 */
using System.Collections.Generic;

public class IconsHelper {
	
	private static Dictionary<Icons, string> icons;
	    static IconsHelper()
    {
        icons = new Dictionary<Icons, string>();
		
        // Dictionary.Add throws on a duplicate key, so each Icons value may be listed only once
        // here.
        icons.Add(Icons.VIP, "icon-vip");
        icons.Add(Icons.AddLife, "icon-addlife");
        icons.Add(Icons.Life, "icon-life");
        icons.Add(Icons.Gold, "icon-gold");
        icons.Add(Icons.Ruby, "icon-ruby");
        icons.Add(Icons.Gift, "icon-gift");
        icons.Add(Icons.Key, "icon-key");
        icons.Add(Icons.Time, "icon-time");
        icons.Add(Icons.LifeBroken, "icon-life-broken");
        icons.Add(Icons.LifeUnlimited, "icon-unlimited");
        icons.Add(Icons.Star, "star");
        icons.Add(Icons.Mail, "icon-mail");
        icons.Add(Icons.Accept, "accept");
        icons.Add(Icons.Reject, "reject");
		icons.Add(Icons.Warning, "icon-warning");
    }
	
	/// <summary>
	/// Get(Icons.Star, IconSize.Big) returns "star-big"; an icon with no table entry returns an
	/// empty string.
	/// </summary>
	public static string Get(Icons icon, IconSize size = IconSize.Normal)
	{
		if (icons.ContainsKey(icon))
		{
			var name = icons[icon];
			
			// IconSize values not matched below leave the base name unchanged.
			switch(size)
			{
				case IconSize.Normal:
					break;
				case IconSize.Big:
					name += "-big";
					break;
				case IconSize.Small:
					name += "-16";
					break;
				case IconSize.Font:
					name += "-font";
					break;
			}
			
			return name;
		}
		return string.Empty;
	}
}
