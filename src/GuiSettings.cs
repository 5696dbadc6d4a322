using UnityEngine;

/// <summary>
/// The GUI's shared settings: the atlas that generated children take their sprites from.
/// </summary>
public class GuiSettings : MonoBehaviour
{
	public UIAtlas atlasForChildren;
}
