// The example: what the Unity engine and the scene files do for the scripts. It registers each
// scene's builder, starts at "Menu Scene", runs the frame loop and takes a player's input as typed
// commands on standard input (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    /// <summary>
    /// Guards a repeat call of Start against registering the scenes and the sceneLoaded printer a
    /// second time.
    /// </summary>
    static bool registered;

    /// <summary>
    /// Runs commands until Engine.quit is set or standard input ends.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Execute(line);
    }

    /// <summary>Registers the scenes in build order and opens the first, "Menu Scene".</summary>
    public static void Start()
    {
        if (!registered)
        {
            registered = true;
            Scenes.Register();
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene: " + scene.name);
        }
        // Index 0 is the first name registered in Scenes.Register, so that order decides the
        // starting scene.
        SceneManager.LoadSceneAsync(0);
        Engine.Step();
    }

    public static void Execute(string line)
    {
        // A quoted run becomes one word without its quotes, and anything else splits on
        // whitespace. For example, send "Mission 1" Foo 2 gives send, Mission 1, Foo, 2.
        var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        // Blank lines and lines whose first word starts with # are skipped. A command missing its
        // arguments throws when words[1] or words[2] is read.
        if (words.Length == 0 || words[0].StartsWith("#")) return;
        switch (words[0])
        {
            case "wait": Engine.Run(Number(words[1])); break;
            case "press": Input.Press(words[1]); Engine.Step(); break;
            // axis and mouse only set input state and do not step the engine, unlike press and
            // load.
            case "axis": Input.SetAxis(words[1], Number(words[2])); break;
            case "mouse": Input.mousePosition = new Vector3(Number(words[1]), Number(words[2])); break;
            case "send": Send(words[1], words[2], words.Length > 3 ? words[3] : null); break;
            case "show": Console.WriteLine(Show(words[1])); break;
            // The remaining words are joined with single spaces, so load Shop Scene works without
            // quotes.
            case "load": SceneManager.LoadSceneAsync(string.Join(" ", words.Skip(1))); Engine.Step(); break;
            default: Console.WriteLine("unknown command: " + line); break;
        }
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same whatever the system locale.
    /// </summary>
    static float Number(string s) => float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>What a UI button or other scene event does: SendMessage with the argument converted
    /// to the method's parameter type.</summary>
    static void Send(string objectName, string method, string arg)
    {
        var go = GameObject.Find(objectName);
        if (!go) { Console.WriteLine("no active object: " + objectName); return; }
        object value = null;
        if (arg != null)
        {
            // Searches every MonoBehaviour on the object, public or not, for a method with that
            // name and at least one parameter, and takes its first parameter's type. Primitive and
            // string types sort first. OrderBy is stable, so among equal types the first one found
            // wins.
            var type = go.GetComponents<MonoBehaviour>()
                .SelectMany(c => c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                .Where(m => m.Name == method && m.GetParameters().Length > 0)
                .Select(m => m.GetParameters()[0].ParameterType)
                .OrderBy(t => t.IsPrimitive || t == typeof(string) ? 0 : 1).FirstOrDefault();
            if (type == null) { Console.WriteLine("no method " + method + " taking an argument"); return; }
            // An enum is parsed by name. Anything else goes through Convert.ChangeType, so "3"
            // sent to an int parameter becomes 3.
            value = type.IsEnum ? Enum.Parse(type, arg) : Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }
        // With no argument, the method is sent a null value.
        go.SendMessage(method, value);
    }

    /// <summary>The object's state, and each component's public fields and properties of simple types.</summary>
    public static string Show(string objectName)
    {
        // GameObject.Find only finds active objects, hence the "not active" wording.
        var go = GameObject.Find(objectName);
        if (!go) return objectName + ": not found or not active";
        var t = go.transform;
        var lines = new List<string> { $"{go.name}: active {go.activeSelf}, position {t.position}, scale {t.localScale}, rotation {t.eulerAngles}" };
        foreach (var c in go.GetComponents<Component>())
        {
            var values = new List<string>();
            // Climbs the class chain until it reaches a Unity base type, and DeclaredOnly keeps
            // each member from being listed twice. Transform stops the loop at once, so Transform
            // itself shows no values, and a RectTransform shows only its own members.
            for (var type = c.GetType(); type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour) && type != typeof(Transform); type = type.BaseType)
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly;
                foreach (var f in type.GetFields(flags)) values.Add(Value(f.Name, f.GetValue(c)));
                foreach (var p in type.GetProperties(flags).Where(p => p.GetIndexParameters().Length == 0))
                {
                    object v;
                    // Getters that throw are skipped rather than stopping the listing.
                    try { v = p.GetValue(c); } catch { continue; }
                    values.Add(Value(p.Name, v));
                }
            }
            // Members with no printable form return null from Value and are left out.
            lines.Add("  " + c.GetType().Name + ": " + string.Join(", ", values.Where(v => v != null)));
        }
        return string.Join("\n", lines);
    }

    /// <summary>
    /// Tries three forms in turn. First a simple value. Then a non-dictionary sequence whose items
    /// are all simple, so a float array of 1 and 0.5 gives "[1 0.5]". Last, JSON for a
    /// serializable, non-generic, non-delegate type with no namespace. Anything else returns null
    /// and is dropped.
    /// </summary>
    static string Value(string name, object v)
    {
        string s = Simple(v);
        if (s == null && v is IEnumerable list && !(v is IDictionary))
        {
            var items = list.Cast<object>().Select(Simple).ToList();
            if (items.All(i => i != null)) s = "[" + string.Join(" ", items) + "]";
        }
        if (s == null && v != null && !(v is IEnumerable) && v.GetType().IsSerializable && !v.GetType().IsGenericType && !(v is Delegate) && v.GetType().Namespace == null)
            s = JsonUtility.ToJson(v);
        return s == null ? null : name + " " + s;
    }

    /// <summary>
    /// Unity objects print by name, and destroyed ones compare false and print "null". Floats keep
    /// at most three decimals, so 0.12345 prints as 0.123. Other primitives and enums use invariant
    /// culture. Any other type returns null.
    /// </summary>
    static string Simple(object v)
    {
        switch (v)
        {
            case null: return "null";
            case UnityEngine.Object o: return o ? o.name : "null";
            case float f: return f.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture);
            case string s: return "\"" + s + "\"";
            case Vector2 _: case Vector3 _: case Rect _: return v.ToString();
        }
        var type = v.GetType();
        return type.IsPrimitive || type.IsEnum ? Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture) : null;
    }
}
