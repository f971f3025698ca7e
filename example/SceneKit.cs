// Small helpers the two scene builders share: objects, UI pieces, screens, cars' common parts, and
// Fill, which gives each unset object field of a component an object named after the field.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class SceneKit
{
    public static readonly string[] CarNames = { "Hatch", "Cooper", "Raptor", "Merc", "Jeep", "Chiron" };

    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    public static GameObject UI(string name, Transform parent)
    {
        GameObject g = new GameObject(name, typeof(RectTransform));
        if (parent != null) g.transform.SetParent(parent, false);
        return g;
    }

    public static Text Txt(string name, Transform parent, string text = "")
    {
        Text t = UI(name, parent).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button Btn(string name, Transform parent) => UI(name, parent).AddComponent<Button>();

    /// <summary>Wires a button to a call of the game, as a Unity scene's OnClick entry names a method
    /// and its argument. The host's `call` with the same words presses this button.</summary>
    public static Button Wire(Button button, string call)
    {
        button.onClick.AddListener(() => Host.Call(call));
        Host.Buttons.RemoveAll(w => !w.button);
        Host.Buttons.Add((call, button));
        return button;
    }

    /// <summary>A screen or prompt: the host's screen print lists it while it is shown.</summary>
    public static GameObject ScreenObj(string name, Transform parent, bool animated = false)
    {
        GameObject g = UI(name, parent);
        g.tag = "Screen";
        if (animated) g.AddComponent<Animator>();
        return g;
    }

    /// <summary>An always active holder with its Animated_Entry, and the screen it shows.</summary>
    public static Animated_Entry Entry(string name, Transform parent, out Transform screen)
    {
        Animated_Entry e = UI(name + " Holder", parent).AddComponent<Animated_Entry>();
        e.screen = ScreenObj(name, e.transform, true);
        screen = e.screen.transform;
        return e;
    }

    public static Unity_Ads Ads()
    {
        Unity_Ads ads = Obj("Ads").AddComponent<Unity_Ads>();
        ads.gameID = "0000000";
        ads.testMode = true;
        return ads;
    }

    public static AudioSource Sound(string name, Transform parent, bool highPass = false)
    {
        GameObject g = Obj(name, parent);
        if (highPass) g.AddComponent<AudioHighPassFilter>();
        return g.AddComponent<AudioSource>();
    }

    public static T[] Children<T>(string name, Transform parent, int count) where T : Component =>
        Enumerable.Range(1, count).Select(i => UI(name + " " + i, parent).AddComponent<T>()).ToArray();

    public static Texture[] Textures(string name, int count) => Enumerable.Range(1, count).Select(i => new Texture(name + " " + i)).ToArray();

    /// <summary>A car's body: controller, four wheels with their models, a chassis.</summary>
    public static RCC_CarControllerV3 CarBody(GameObject car)
    {
        RCC_CarControllerV3 rcc = car.AddComponent<RCC_CarControllerV3>();
        RCC_WheelCollider Wheel(string name, float x, float z)
        {
            GameObject w = Obj(name, car.transform, x, 0.35f, z);
            w.AddComponent<WheelCollider>();
            RCC_WheelCollider rw = w.AddComponent<RCC_WheelCollider>();
            rw.wheelCollider = w.GetComponent<WheelCollider>();
            rw.wheelModel = Obj(name + " Model", w.transform).transform;
            return rw;
        }
        rcc.FrontLeftWheelCollider = Wheel("Wheel FL", -0.8f, 1.3f);
        rcc.FrontRightWheelCollider = Wheel("Wheel FR", 0.8f, 1.3f);
        rcc.RearLeftWheelCollider = Wheel("Wheel RL", -0.8f, -1.3f);
        rcc.RearRightWheelCollider = Wheel("Wheel RR", 0.8f, -1.3f);
        rcc.chassis = Obj("Chassis", car.transform, 0, 0.6f, 0);
        return rcc;
    }

    /// <summary>The five decal projectors of a car, each with its Animate_Projector.</summary>
    public static Projector[] Projectors(Transform car)
    {
        string[] parts = { "Bonnet", "Roof", "Trunk", "Side Panel L", "Side Panel R" };
        return parts.Select(p => Obj(p + " Projector", car).AddComponent<Animate_Projector>().GetComponent<Projector>()).ToArray();
    }

    /// <summary>Level i's star limits, the same on its card and in its race: 3 and 2 stars at or under
    /// these seconds (parkour 0-9, checkpoint 10-24), at or over these points (drift 25-34).</summary>
    public static (int three, int two) Stars(int level) => level < 10 ? (30 + 5 * level, 60 + 5 * level) : level < 25 ? (20, 35) : (200, 100);

    public static string Key(int car, string what) => "car" + car + "_" + what;

    /// <summary>Gives each unset object field an object named after the field, under parent.</summary>
    public static void Fill(object target, Transform parent)
    {
        foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
        {
            Type t = f.FieldType;
            object value = f.GetValue(target);
            if (t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && t.Namespace?.StartsWith("UnityEngine") == true))
            {
                if (value is UnityEngine.Object o && o) continue;
                GameObject g = UI(f.Name, parent);
                f.SetValue(target, t == typeof(GameObject) ? g : t == typeof(Transform) || t == typeof(RectTransform) ? g.transform : (object)g.AddComponent(t));
            }
            else if (t.IsClass && !t.IsArray && t != typeof(string) && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsGenericType)
            {
                if (value == null) f.SetValue(target, value = Activator.CreateInstance(t));
                Fill(value, parent);
            }
        }
    }
}
