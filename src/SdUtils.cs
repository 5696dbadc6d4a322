using System;
using UnityEngine;

public static class SdUtils
{
    /// <summary>
    /// Shows the sprite on the button's own sprite, or its first child's.
    /// </summary>
    public static void SetSpriteName(Transform button, string spriteName)
    {
        UISprite sprite = button.GetComponentInChildren<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = spriteName;
        }
    }

    /// <summary>
    /// The name of the device's user, empty where there is none.
    /// </summary>
    public static string GenerateMyName()
    {
        return Environment.UserName;
    }
}
