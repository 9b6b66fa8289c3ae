// Stand-in for Easy Touch Controls (global namespace): ETCInput answers the game's button queries
// from the states the host's input sets (SetButton); GetButtonDown/GetButtonUp are true during the
// frame in which the press/release arrived (rolled over on Engine.LateUpdating), so a press and
// release between two frames still reads as a tap. A control switched off with SetControlActivated
// reads as not pressed and ignores presses. A control is named by its GameObject's name. Cleared on
// Engine.Resetting.
using System.Collections.Generic;
using UnityEngine;

public static class ETCInput
{
    sealed class Control { public bool held, down, up, activated = true; }

    static readonly Dictionary<string, Control> controls = new Dictionary<string, Control>();

    static ETCInput()
    {
        Engine.LateUpdating += () => { foreach (var c in controls.Values) c.down = c.up = false; };
        Engine.Resetting += () => controls.Clear();
    }

    static Control Get(string name)
    {
        if (!controls.TryGetValue(name, out var c)) controls[name] = c = new Control();
        return c;
    }

    static bool Read(string name, System.Func<Control, bool> what) =>
        controls.TryGetValue(name, out var c) && c.activated && what(c);

    /// <summary>The host's input: presses (down true) or releases the named control.</summary>
    public static void SetButton(string name, bool down)
    {
        var c = Get(name);
        if (c.held == down || (down && !c.activated)) return;
        c.held = down;
        if (down) c.down = true; else c.up = true;
    }

    public static bool GetButton(string buttonName) => Read(buttonName, c => c.held);
    public static bool GetButtonDown(string buttonName) => Read(buttonName, c => c.down);
    public static bool GetButtonUp(string buttonName) => Read(buttonName, c => c.up);

    public static void SetControlActivated(string ctrlName, bool value) => Get(ctrlName).activated = value;

    /// <summary>Back to not pressed, with no release reported.</summary>
    internal static void Release(string name)
    {
        if (controls.TryGetValue(name, out var c)) c.held = c.down = c.up = false;
    }
}

public class ETCButton : MonoBehaviour
{
    public Sprite normalSprite;
    public Sprite pressedSprite;
    public Color normalColor = Color.white;

    public void ResetButton() => ETCInput.Release(name);
}
