/*
 * Builds, in the editor, a preview grid of NGUI sprites under iconContainer, one child per
 * expected sprite name, using guiSettings.atlasForChildren. Setting generateIcons or removeIcons
 * in the inspector triggers one run on the next Update, because ExecuteInEditMode lets Update run
 * outside play mode. GenerateIcons clears the container, adds sprites in a fixed order from
 * languages, booster kinds, the hardcoded name lists and the button variants, then repositions a
 * UITable if one is present.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class IconGenerator : MonoBehaviour
{
	/// <summary>
	/// Parent of every generated sprite; RemoveIcons destroys all of its children, not only those
	/// added here.
	/// </summary>
	public GameObject iconContainer;
	public GuiSettings guiSettings;
	public bool generateIcons;
	public bool removeIcons;
	
	void Update()
	{
		// Each flag is cleared after its action, so one toggle gives one run; if both are set in
		// the same frame, the icons are generated and then removed again.
		if(generateIcons)
		{
			GenerateIcons();
			generateIcons = false;
		}
		
		if(removeIcons)
		{
			RemoveIcons();
			removeIcons = false;
		}
	}
	
	private void GenerateIcons()
	{
		RemoveIcons();
		
		foreach(Language language in LanguageUtils.GetAllLanguages())
		{
			// Sprite names come from the Language member's ToString, so the atlas names must match
			// the enum members exactly.
			AddSprite(language.ToString(), check: false);
		}

		foreach(var item in GetAllBoosters())
		{
			// A SpellKind member named X gives the sprite name BoosterX.
			AddSprite("Booster" + item.ToString() + string.Empty, false);
		}
		
		foreach(string icon in GetFontIconsList())
		{
			AddSprite("icon-" + icon + "-font", check: false);
		}
		
		foreach(string icon in GetIconsList())
		{
			AddSprite("icon-" + icon + string.Empty, check: false);
		}

		foreach(string customIcon in GetCustomIconsList())
		{
			AddSprite(string.Empty + customIcon + string.Empty, check: false);
		}

		foreach(string icon in GetHorizontalVerticalIconsList())
		{
			AddHorizontalVerticalSprite(string.Empty + icon + string.Empty);
		}

		AddSprite("button", check: false);

		foreach(string buttonKey in GetButtonList())
		{
			// Borders are copied before the state variants are added, so their previews already
			// show the base button's border values.
			CheckButtonBorders(buttonKey);

			AddSprite("button-" + buttonKey + string.Empty, check: false);
			// State variants use check: true, so a missing state adds nothing, while the base
			// button name is always added.
			AddSprite("button-" + buttonKey + "__hover", check: true);
			AddSprite("button-" + buttonKey + "__pressed", check: true);
			AddSprite("button-" + buttonKey + "__disabled", check: true);
		}

		UITable table = iconContainer.GetComponent<UITable>();

		// Enabling the table before Reposition lets it lay out the children just added.
		if(table != null)
		{
			table.enabled = true;
			table.Reposition();
		}
	}
	
	private void RemoveIcons()
	{
		List<GameObject> children = new List<GameObject>();

		// Children are collected into a list first, so destroying them does not change the
		// hierarchy while it is being enumerated.
		foreach(Transform child in iconContainer.transform)
		{
			children.Add(child.gameObject);
		}
		
		foreach(GameObject child in children)
		{
			NGUITools.DestroyImmediate(child);
		}
	}

	/// <summary>
	/// Copies the border of button-&lt;key&gt; onto each of its hover, pressed and disabled sprites
	/// that exist in the atlas.
	/// </summary>
	private void CheckButtonBorders(string spriteName)
	{
		UIAtlas atlas = guiSettings.atlasForChildren;
		
		UISpriteData sprite = atlas.GetSprite("button-" + spriteName);
		UISpriteData hoverSprite = atlas.GetSprite("button-" + spriteName + "__hover");
		UISpriteData pressedSprite = atlas.GetSprite("button-" + spriteName + "__pressed");
		UISpriteData disabledSprite = atlas.GetSprite("button-" + spriteName + "__disabled");

		if(hoverSprite != null)
		{
			hoverSprite.CopyBorderFrom(sprite);
		}
		
		if(pressedSprite != null)
		{
			pressedSprite.CopyBorderFrom(sprite);
		}
		
		if(disabledSprite != null)
		{
			disabledSprite.CopyBorderFrom(sprite);
		}
	}

	/// <summary>
	/// Each name becomes icon-&lt;name&gt;-font, e.g. gift gives icon-gift-font.
	/// </summary>
	private IEnumerable<string> GetFontIconsList()
	{
		List<string> icons = new List<string>();

		icons.Add("facebook");
		icons.Add("ok");
		icons.Add("google");
		icons.Add("friends");
		icons.Add("arrow");
		icons.Add("gift");
		icons.Add("life");
		icons.Add("addlife");
		icons.Add("star");
		icons.Add("vip");
		icons.Add("cup");
		icons.Add("ruby");
		icons.Add("rubysmall");
		icons.Add("gold");
		icons.Add("goldsmall");

		return icons;
	}

	/// <summary>
	/// Each name only gets the icon- prefix, e.g. life-big gives icon-life-big.
	/// </summary>
	private IEnumerable<string> GetIconsList()
	{
		List<string> icons = new List<string>();

		icons.Add("addlife");
		
		icons.Add("gift");
		icons.Add("gift-16");
		
		icons.Add("life");
		icons.Add("life-broken");
		icons.Add("life-16");
		icons.Add("life-big");
		
		icons.Add("ruby");
		icons.Add("ruby-big");
		
		icons.Add("gold");
		icons.Add("gold-big");
		
		icons.Add("vip");
		icons.Add("vip-big");
		icons.Add("vip-16");

		return icons;
	}

	private IEnumerable<string> GetButtonList()
	{
		List<string> buttons = new List<string>();
		
		buttons.Add("green");
		buttons.Add("red");
		buttons.Add("blue");
		buttons.Add("big");
		
		buttons.Add("facebook");
		buttons.Add("ok");
		buttons.Add("google");
		buttons.Add("plus");
		
		buttons.Add("close");
		buttons.Add("round");
		
		buttons.Add("back");
		buttons.Add("play");
		buttons.Add("next");
		buttons.Add("restart");
		buttons.Add("menu");

		return buttons;
	}
	
	private IEnumerable<string> GetHorizontalVerticalIconsList()
	{
		List<string> horizontalVerticalIcons = new List<string>();
		
		horizontalVerticalIcons.Add("scrollbar-bg");
		horizontalVerticalIcons.Add("scrollbar-fg");
		horizontalVerticalIcons.Add("scrollbar-thumb");
		
		horizontalVerticalIcons.Add("progress-bg");
		horizontalVerticalIcons.Add("progress-fg");
		horizontalVerticalIcons.Add("progress-thumb");

		return horizontalVerticalIcons;
	}

	private IEnumerable<string> GetCustomIconsList()
	{
		List<string> icons = new List<string>();

		icons.Add("star");
		icons.Add("star__pressed");
		icons.Add("star__disabled");

		icons.Add("star-active");
		icons.Add("star-passive");

		icons.Add("Score");

		icons.Add("check");
		icons.Add("check-bg");

		icons.Add("radio");
		icons.Add("radio-bg");

		icons.Add("MedalBronze");
		icons.Add("MedalGold");
		icons.Add("MedalSilver");

		icons.Add("ConfigBigButton");

		icons.Add("button-help");
		icons.Add("button-facebook");
		icons.Add("okGroup");
		icons.Add("maximize");
		icons.Add("minimize");
		icons.Add("music-off");
		icons.Add("music-on");
		icons.Add("moreGames");
		icons.Add("photo");
		icons.Add("quit");
		icons.Add("sound-off");
		icons.Add("sound-on");

		return icons;
	}

	/// <summary>
	/// Returns every SpellKind value except None, in the order Enum.GetValues yields them, which is
	/// sorted by underlying value.
	/// </summary>
	public static List<SpellKind> GetAllBoosters()
	{
		List<SpellKind> allIcons = new List<SpellKind>();

		foreach(var value in Enum.GetValues(typeof(SpellKind)))
		{
			if((SpellKind)value == SpellKind.None)
			{
				continue;
			}

			allIcons.Add((SpellKind)value);
		}

		return allIcons;
	}
	
	private void AddHorizontalVerticalSprite(string spriteName)
	{
		UIAtlas atlas = guiSettings.atlasForChildren;
		
		string horizontalSpriteName = spriteName + "-horizontal";
		string verticalSpriteName = spriteName + "-vertical";
		
		bool checkBaseSprite = atlas.GetSprite(spriteName) != null;
		bool checkHorisontalSprite = atlas.GetSprite(horizontalSpriteName) != null;
		bool checkVerticalSprite = atlas.GetSprite(verticalSpriteName) != null;
		
		// If the base sprite exists, it is shown along with whichever of -horizontal and -vertical
		// also exist. If the base is missing, both directional names are always added, and the
		// base is added too unless both exist. For example, with only -horizontal present, all
		// three children are created.
		if(checkBaseSprite || checkHorisontalSprite == false || checkVerticalSprite == false)
		{
			UISprite iconSprite = NGUITools.AddSprite(iconContainer, atlas, spriteName);
			iconSprite.name = spriteName;
		}
		
		if(!checkBaseSprite || checkHorisontalSprite)
		{
			UISprite iconSprite = NGUITools.AddSprite(iconContainer, atlas, horizontalSpriteName);
			// All three children are named with the plain spriteName, so they share one GameObject
			// name.
			iconSprite.name = spriteName;
		}
		
		if(!checkBaseSprite || checkVerticalSprite)
		{
			UISprite iconSprite = NGUITools.AddSprite(iconContainer, atlas, verticalSpriteName);
			iconSprite.name = spriteName;
		}
	}

	/// <summary>
	/// With check false, a child is added whatever the atlas holds; with check true, a name missing
	/// from the atlas is skipped.
	/// </summary>
	private void AddSprite(string spriteName, bool check = false)
	{
		UIAtlas atlas = guiSettings.atlasForChildren;

		if(check && atlas.GetSprite(spriteName) == null)
		{
			return;
		}

		UISprite iconSprite = NGUITools.AddSprite(iconContainer, atlas, spriteName);
		iconSprite.name = spriteName;
	}
}
