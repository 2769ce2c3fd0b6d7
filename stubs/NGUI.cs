// Replacement for the NGUI user-interface kit: the widgets the scripts use, holding their state
// (anchors, colours, texts, sprites, slider and popup values); nothing is drawn.
using System.Linq;
using UnityEngine;

public class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public int absolute;
    }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
}

public class UIWidget : UIRect
{
    public Color color = Color.white;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
}

public class UIProgressBar : UIWidget
{
    float current;

    public float value
    {
        get { return current; }
        set { current = Mathf.Clamp01(value); }
    }
}

public class UISlider : UIProgressBar { }

public class UIPopupList : UIWidget
{
    public string value = "";
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = GameObject.CopyChild(prefab, parent.transform);
        return go;
    }

    public static void DestroyChildren(Transform t)
    {
        foreach (Transform child in t.Cast<Transform>()) Object.DestroyImmediate(child.gameObject);
    }
}

public static class Localization
{
    public static string language
    {
        get { return PlayerPrefs.GetString("Language", "English"); }
        set { PlayerPrefs.SetString("Language", value); }
    }
}
