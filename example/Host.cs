// The host: plays Unity's part for the game. It registers the two scenes as the build's scene list,
// names the layers, loads scene 0, and plays the player's commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    public const int MagMeshLayer = 8, ObstacleLayer = 9;

    /// <summary>The buttons that the scenes wire to a call, with the call's words (SceneKit.Wire).</summary>
    public static readonly List<(string call, Button button)> Buttons = new List<(string, Button)>();

    /// <summary>Members that only an answer of the store or of the ad service, or the game's own code
    /// paying out, reaches: no button of the player's calls them. So too every member of the race
    /// logic and the start positions, which the car, its triggers and Selected_Car_UI's buttons reach.</summary>
    static readonly string[] NotButtons =
    {
        "Fenlano_Garage_Manager.BuyCarDirectly_CallBack", "Fenlano_Garage_Manager.EarnFreeCoins_Reward", "Economy_Manager.UnlockCar",
        "Player_Wallet.AddToWallet", "Selected_Car_UI.SkipCP_CallBack", "Selected_Car_UI.DoubleReward_CallBack", "Selected_Car_UI.Checkpoint_Continue_CallBack",
        "Checkpoint_Resetter", "World_Objects_Manager"
    };

    /// <summary>Sets up the engine and opens the garage.</summary>
    public Host()
    {
        Engine.Reset();
        Buttons.Clear();
        LayerMask.SetLayerName(MagMeshLayer, "MagMeshLayer");
        LayerMask.SetLayerName(ObstacleLayer, "Obstacles");
        Engine.RegisterScene(0, GarageScene.Build);
        Engine.RegisterScene(1, WorldScene.Build);
        Engine.LoadScene(0);
        Engine.Step();
    }

    public bool Quit => Engine.quitRequested;

    /// <summary>Runs one command; false when it was not understood.</summary>
    public bool Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return true;
        try
        {
            switch (w[0])
            {
                case "call": Call(string.Join(" ", w.Skip(1)), true); Engine.Step(); return true;
                case "set": Set(w[1], w[2], string.Join(" ", w.Skip(3))); Engine.Step(); return true;
                case "key":
                    KeyCode[] keys = w[1].Split('+').Select(k => Enum.Parse<KeyCode>(k, true)).ToArray();
                    foreach (KeyCode k in keys) Input.Press(k);
                    Engine.Step();
                    foreach (KeyCode k in keys) Input.Release(k);
                    return true;
                case "hold":
                    KeyCode key = Enum.Parse<KeyCode>(w[1], true);
                    Input.Press(key);
                    Engine.Run(Number(w[2]));
                    Input.Release(key);
                    return true;
                case "mouse": Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0); Engine.Step(); return true;
                case "wait": Engine.Run(Number(w[1])); return true;
                case "screen": Console.Write(Screen()); return true;
                case "quit": Engine.quitRequested = true; return true;
            }
        }
        catch (Exception e)
        {
            Exception cause = e is TargetInvocationException t ? t.InnerException : e;
            Console.WriteLine("Can't run '" + line + "': " + cause.GetType().Name + ": " + cause.Message);
            return false;
        }
        Console.WriteLine("Unknown command: " + line);
        return false;
    }

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>The first game object of that name, active or not.</summary>
    public static GameObject Find(string name) => Engine.AllObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy)
        ?? Engine.AllObjects.FirstOrDefault(g => g.name == name);

    /// <summary>The active component of that type, as a button press reaches it.</summary>
    public static T Get<T>() where T : Component => (T)Active(typeof(T));

    static Component Active(Type t) => Engine.AllObjects.Where(g => g.activeInHierarchy)
        .Select(g => g.GetComponent(t)).FirstOrDefault(c => c != null && (!(c is Behaviour b) || b.enabled))
        ?? throw new ArgumentException("no active " + t.Name);

    static Type GameType(string name) => typeof(Fenlano_Garage_Manager).Assembly.GetTypes()
        .FirstOrDefault(t => t.FullName == name || t.Name == name) ?? throw new ArgumentException("no type " + name);

    /// <summary>Runs a method of the active component of that type, with its argument, as a button's
    /// OnClick entry does. A player's call (byPlayer) reaches only what a button reaches: a member
    /// that a scene's button is wired to runs by pressing that button, while it is shown and
    /// interactable.</summary>
    public static void Call(string words, bool byPlayer = false)
    {
        string[] w = words.Split(' ', 2);
        string target = w[0], arg = w.Length > 1 ? w[1] : null;
        int dot = target.LastIndexOf('.');
        Type t = GameType(target.Substring(0, dot));
        string method = target.Substring(dot + 1), member = t.Name + "." + method;
        if (byPlayer && (NotButtons.Contains(member) || NotButtons.Contains(t.Name)))
            throw new ArgumentException(member + ": only the game's own code, or the store's or the ad service's answer, calls it; no button does");
        if (byPlayer && Buttons.Any(x => x.call.Split(' ')[0] == member))
        {
            Button b = Buttons.FirstOrDefault(x => string.Equals(x.call, arg == null ? member : member + " " + arg, StringComparison.OrdinalIgnoreCase)
                && x.button && x.button.gameObject.activeInHierarchy && x.button.interactable).button;
            if (!b) throw new ArgumentException("no button for " + words + " is shown and can be pressed");
            b.onClick.Invoke();
            return;
        }
        Component c = Active(t);
        foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == method))
        {
            ParameterInfo[] ps = m.GetParameters();
            if (ps.Length == 1 && ps[0].ParameterType == typeof(PointerEventData))
            {
                m.Invoke(c, new object[] { new PointerEventData { position = Input.mousePosition } });
                return;
            }
            if ((arg == null) != (ps.Length == 0) || ps.Length > 1) continue;
            if (ps.Length == 0) { m.Invoke(c, null); return; }
            if (TryParse(arg, ps[0].ParameterType, out object value)) { m.Invoke(c, new[] { value }); return; }
        }
        throw new ArgumentException("no method " + target + (arg == null ? "" : " taking " + arg));
    }

    /// <summary>Moves a control: a slider's value, or a colour picker's colour; nothing else.</summary>
    static void Set(string objectName, string member, string value)
    {
        GameObject g = Find(objectName) ?? throw new ArgumentException("no object " + objectName);
        int dot = member.LastIndexOf('.');
        Type t = GameType(member.Substring(0, dot));
        Component c = g.GetComponent(t) ?? throw new ArgumentException(objectName + " has no " + t.Name);
        string name = member.Substring(dot + 1);
        PropertyInfo p = (c is Slider && name == "value") || (c is ColorPicker && name == "CurrentColor") ? t.GetProperty(name) : null;
        if (p == null) throw new ArgumentException(member + " is no control that a player moves");
        if (!TryParse(value, p.PropertyType, out object v)) throw new ArgumentException("can't read " + value);
        p.SetValue(c, v);
    }

    static bool TryParse(string s, Type t, out object value)
    {
        value = null;
        if (t == typeof(string)) value = s;
        else if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) value = i;
        else if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) value = f;
        else if (t == typeof(bool) && bool.TryParse(s, out bool b)) value = b;
        else if (t == typeof(Color) && ColorUtility.TryParseHtmlString(s, out Color c)) value = c;
        return value != null;
    }

    /// <summary>What the player sees: each open screen, then each shown text.</summary>
    public static string Screen()
    {
        var shown = Engine.AllObjects.Where(g => g.activeInHierarchy).ToList();
        string screens = string.Join(", ", shown.Where(g => g.tag == "Screen").Select(g => g.name));
        string texts = string.Concat(shown.Select(g => g.GetComponent<Text>())
            .Where(t => t != null && t.enabled && t.text != "").Select(t => "  " + t.name + ": " + t.text.Replace("\n", " ") + "\n"));
        return "[screens] " + screens + "\n" + texts;
    }
}
