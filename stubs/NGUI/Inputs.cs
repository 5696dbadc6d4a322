// Stand-in for the NGUI toolkit's input widgets: the toggle, the text input, the popup list, the
// listener that hands on scrolls, the 2D sprite and the position tween. Nothing is drawn: the
// toggle, input and list are value widgets (Widgets.cs).
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIValueWidget<UIToggle, bool>
{
}

public class UIInput : UIValueWidget<UIInput, string>
{
}

public class UIPopupList : UIValueWidget<UIPopupList, string>
{
    public List<string> items = new List<string>();
}

public class UI2DSprite : UIWidget
{
    public Sprite sprite2D;
}

/// <summary>
/// Hands the toolkit's OnScroll message on to onScroll.
/// </summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void FloatDelegate(GameObject go, float delta);

    public FloatDelegate onScroll;

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        return listener != null ? listener : go.AddComponent<UIEventListener>();
    }

    void OnScroll(float delta)
    {
        if (onScroll != null)
        {
            onScroll(gameObject, delta);
        }
    }
}

/// <summary>
/// Moves the object from "from" to "to" over duration seconds as tweenFactor runs to 1, then stops.
/// </summary>
public class TweenPosition : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float duration = 1f;
    public float tweenFactor;

    public void PlayForward()
    {
        enabled = true;
    }

    void Update()
    {
        tweenFactor = Mathf.Min(1f, tweenFactor + Time.deltaTime / duration);
        transform.localPosition = Vector3.Lerp(from, to, tweenFactor);
        enabled = tweenFactor < 1f;
    }
}
