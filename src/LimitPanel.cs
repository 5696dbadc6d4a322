using UnityEngine;

/// <summary>
/// Shows what is left of a limit; a level without that limit hides it.
/// </summary>
public class LimitPanel : MonoBehaviour
{
    public UILabel label;

    public void SetLimit(int limit)
    {
        gameObject.SetActive(limit > 0);
        Show(limit);
    }

    public void Show(int left)
    {
        label.text = Mathf.Max(0, left).ToString();
    }
}
