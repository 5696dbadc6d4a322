// Stand-in for the NGUI toolkit's widgets, buttons, atlas and table. Nothing is drawn: a widget
// holds its values; UICamera.Notify delivers a press (OnClick) the way the toolkit's camera sends
// it to the object under the pointer.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

[Serializable]
public class UISpriteData
{
    public string name;
    public int borderLeft;
    public int borderRight;
    public int borderTop;
    public int borderBottom;

    public void CopyBorderFrom(UISpriteData sd)
    {
        borderLeft = sd.borderLeft;
        borderRight = sd.borderRight;
        borderTop = sd.borderTop;
        borderBottom = sd.borderBottom;
    }
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();

    /// <summary>
    /// Null when the atlas has no sprite of that name.
    /// </summary>
    public UISpriteData GetSprite(string name)
    {
        return spriteList.Find(s => s.name == name);
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}

public class UIButtonScale : MonoBehaviour
{
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
}

/// <summary>
/// Lays its active children out in a grid of the given number of columns (0: one row), each cell as
/// large as the largest widget plus the padding.
/// </summary>
public class UITable : MonoBehaviour
{
    public int columns;
    public Vector2 padding = Vector2.zero;

    public void Reposition()
    {
        var children = new List<Transform>();
        int cellWidth = 0;
        int cellHeight = 0;
        foreach (Transform child in transform)
        {
            if (child.gameObject.activeSelf)
            {
                children.Add(child);
                UIWidget widget = child.GetComponent<UIWidget>();
                if (widget != null)
                {
                    cellWidth = Mathf.Max(cellWidth, widget.width);
                    cellHeight = Mathf.Max(cellHeight, widget.height);
                }
            }
        }
        for (int i = 0; i < children.Count; i++)
        {
            int column = columns > 0 ? i % columns : i;
            int row = columns > 0 ? i / columns : 0;
            children[i].localPosition = new Vector3(column * (cellWidth + 2 * padding.x), -row * (cellHeight + 2 * padding.y), 0);
        }
    }
}

public static class UICamera
{
    /// <summary>
    /// Sends a toolkit event (OnClick, OnPress...) to the object, as the toolkit's camera does for
    /// the object under the pointer.
    /// </summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy)
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback callback)
    {
        this.callback = callback;
    }

    /// <summary>
    /// Replaces whatever the list held with this one callback.
    /// </summary>
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
        {
            d.callback();
        }
    }
}

public static class NGUITools
{
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        var child = new GameObject("Sprite");
        child.transform.parent = go.transform;
        child.layer = go.layer;
        UISprite sprite = child.AddComponent<UISprite>();
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>
    /// A copy of the prefab as a child of the parent, at the parent's origin.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject child = UnityEngine.Object.Instantiate(prefab);
        child.transform.parent = parent.transform;
        child.transform.localPosition = Vector3.zero;
        child.transform.localRotation = Quaternion.identity;
        child.transform.localScale = Vector3.one;
        child.layer = parent.layer;
        return child;
    }

    public static void DestroyImmediate(UnityEngine.Object obj)
    {
        UnityEngine.Object.DestroyImmediate(obj);
    }

    public static void SetActiveSelf(GameObject go, bool state)
    {
        go.SetActive(state);
    }
}

/// <summary>
/// A widget with a value: a new value fires onChange, with current set to the widget while it runs.
/// </summary>
public abstract class UIValueWidget<T, V> : MonoBehaviour where T : UIValueWidget<T, V>
{
    public static T current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private V stored;

    /// <summary>
    /// The value as the widget keeps it; by default as given.
    /// </summary>
    protected virtual V Fix(V value)
    {
        return value;
    }

    public V value
    {
        get { return stored; }
        set
        {
            value = Fix(value);
            if (EqualityComparer<V>.Default.Equals(stored, value))
            {
                return;
            }
            stored = value;
            T previous = current;
            current = (T)this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

/// <summary>
/// A bar or slider from 0 to 1; with numberOfSteps above 1 it snaps to that many even steps.
/// </summary>
public class UIProgressBar : UIValueWidget<UIProgressBar, float>
{
    public int numberOfSteps;

    protected override float Fix(float value)
    {
        float v = Mathf.Clamp01(value);
        return numberOfSteps > 1 ? Mathf.RoundToInt(v * (numberOfSteps - 1)) / (float)(numberOfSteps - 1) : v;
    }
}
