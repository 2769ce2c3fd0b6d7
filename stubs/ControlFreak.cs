// Replacement for the touch-input kit (CFInput, TouchController, TouchZone, TouchStick): named zones
// and sticks that keep their enabled, GUI-shown and hidden state and their layout; keys and axes
// are read from the engine's Input, where the host presses them, and a key that a zone stands for
// counts only while that zone is enabled and not hidden.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class CFInput
{
    public static TouchController ctrl;
    static readonly Dictionary<KeyCode, string> zoneKeys = new Dictionary<KeyCode, string> { { KeyCode.K, "Drive" }, { KeyCode.J, "Throw" }, { KeyCode.Mouse0, "Fire" } };

    static bool Touchable(KeyCode key)
    {
        TouchZone zone = ctrl && zoneKeys.TryGetValue(key, out string zoneName) ? ctrl.GetZone(zoneName) : null;
        return zone == null || (zone.Enabled() && !zone.hidden);
    }

    public static bool GetKey(KeyCode key) { return Touchable(key) && Input.GetKey(key); }
    public static bool GetKeyDown(KeyCode key) { return Touchable(key) && Input.GetKeyDown(key); }
    public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
}

public class TouchableControl : MonoBehaviour
{
    public bool disabled;
    public bool disableGui;
    public bool hidden;
    public Vector2 posCm;
    public Vector2 sizeCm = new Vector2(1f, 1f);
    public int layoutBox;
    public Vector2 layoutPos;
    public Vector2 layoutSize;

    public bool Enabled() { return !disabled; }
    public void Enable(bool restoreDefaultState = false) { disabled = false; }
    public void Disable(bool resetState = false) { disabled = true; }
    public void EnableGUI() { disableGui = false; }
    public void DisableGUI() { disableGui = true; }
    public void Show() { hidden = false; }
    public void Hide() { hidden = true; }
}

public class TouchZone : TouchableControl
{
    public Texture2D pressedImg;
    public Texture2D releasedImg;
}

public class TouchStick : TouchableControl { }

public class TouchController : MonoBehaviour
{
    public enum LayoutAnchor { BOTTOM_LEFT, BOTTOM_CENTER, BOTTOM_RIGHT, MID_LEFT, MID_CENTER, MID_RIGHT, TOP_LEFT, TOP_CENTER, TOP_RIGHT }

    public class LayoutBox
    {
        public string name;
        public Vector2 normalizedPos;
        public Vector2 normalizedSize;
        public LayoutAnchor anchor;

        public LayoutBox(string name, float x, float y, float width, float height, LayoutAnchor anchor)
        {
            this.name = name;
            normalizedPos = new Vector2(x, y);
            normalizedSize = new Vector2(width, height);
            this.anchor = anchor;
        }
    }

    public LayoutBox[] layoutBoxes = new LayoutBox[6];
    public float releasedZoneScale = 1f;

    void Awake()
    {
        CFInput.ctrl = this;
    }

    public TouchZone GetZone(string zoneName)
    {
        return GetComponentsInChildren<TouchZone>(true).FirstOrDefault(z => z.name == zoneName);
    }

    public TouchStick GetStick(string stickName)
    {
        return GetComponentsInChildren<TouchStick>(true).FirstOrDefault(s => s.name == stickName);
    }

    public void Layout()
    {
        foreach (TouchableControl c in GetComponentsInChildren<TouchableControl>(true))
        {
            LayoutBox box = layoutBoxes[c.layoutBox];
            Vector2 origin = box == null ? new Vector2(0f, 0f) : box.normalizedPos;
            c.layoutPos = new Vector2(origin.x + c.posCm.x, origin.y + c.posCm.y);
            c.layoutSize = new Vector2(c.sizeCm.x * releasedZoneScale, c.sizeCm.y * releasedZoneScale);
        }
    }
}
