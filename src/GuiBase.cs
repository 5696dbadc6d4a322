using UnityEngine;

/// <summary>
/// Base of the scenes' GUIs.
/// </summary>
public class GuiBase : MonoBehaviour
{
    /// <summary>
    /// Shows the scores won at a place on the board for a second, in the colour of the pieces that
    /// won them.
    /// </summary>
    public static void SpawnColoredText(Vector3 position, int scores, int colorIndex)
    {
        var text = new GameObject("Scores " + (ColorKind)colorIndex);
        text.transform.position = position;
        text.AddComponent<UILabel>().text = "+" + scores;
        Destroy(text, 1f);
    }
}
