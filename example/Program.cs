/*
 * Registers the scene builders, loads scene 0, then reads standard input one line at a time and
 * passes each line to Do, until input ends, a line reads "quit" or the engine reports quitting. Do
 * splits a line into words. Time, scene, key and touch commands drive the Engine directly. The
 * call, pointer, toggle and send commands first find an active object by name and then act on its
 * components, using reflection for call. The show command prints objects through Describe, Inspect
 * and Format, which write numbers in the invariant culture.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UPersian.Components;
using Object = UnityEngine.Object;

/// <summary>
/// The console host: loads the menu, then reads a player's commands, one a line, until quit.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Start();
        string line;
        // Engine.Quitting is checked first, so no further line is read once the game quits. A null
        // from ReadLine ends the loop at end of input, and Trim lets " quit " stop it too.
        while (!Engine.Quitting && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            Do(line);
    }

    public static void Start()
    {
        Scenes.Register();
        // Scenes.Register runs before the first load, so build index 0 already has its builder.
        Engine.Load(0);
    }

    /// <summary>
    /// Runs one command, as a player or the engine would.
    /// </summary>
    public static void Do(string line)
    {
        // RemoveEmptyEntries drops the empty words that repeated spaces would give, so "key
        // Space" still has "Space" as words[1]. A blank line gives zero words and returns at once.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // Word falls back to otherwise when the index is past the end. So Count gives 1 for a
        // missing count, and "frames" alone runs one frame. A count that is not a number throws
        // from int.Parse.
        string Word(int i, string otherwise = null) => words.Length > i ? words[i] : otherwise;
        int Count(int i) => int.Parse(Word(i, "1"));
        switch (words[0])
        {
            case "frames":
                Engine.Frame(Count(1));
                return;
            case "seconds":
                // Seconds become frames at 60 per second, rounded: "seconds 0.5" gives 30 frames
                // and "seconds 1.01" gives 60.6, then 61. The invariant culture makes "0.5" parse
                // whatever the system locale is.
                Engine.Frame((int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) * 60));
                return;
            case "load":
                Engine.Load(int.Parse(words[1]));
                return;
            case "prefs":
                foreach (var pair in Engine.Prefs)
                    Console.WriteLine($"{pair.Key} = {Format(pair.Value)}");
                return;
            case "show":
                // With no name, every object active in the hierarchy is printed on one line. With
                // a name, Active prints a notice and returns null for an unknown name, and the
                // type pattern then skips Inspect.
                if (words.Length == 1)
                    foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
                        Console.WriteLine(Describe(go));
                else if (Active(words[1]) is GameObject shown)
                    Inspect(shown);
                return;
            case "key":
                var key = Enum.Parse<KeyCode>(words[1]);
                // Enum.Parse is case-sensitive and throws for an unknown key name. The key is held
                // down for Count(2) frames, one Frame call each, and then released without a
                // further frame. For example, "key Space 3" runs three frames with Space down.
                for (var i = 0; i < Count(2); i++)
                {
                    Engine.SetKey(key, true);
                    Engine.Frame();
                }
                Engine.SetKey(key, false);
                return;
            case "touch":
                var delta = new Vector2(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                // Like key: the same touch delta is applied on every one of Count(3) frames, and
                // SetTouch(null) then clears the touch.
                for (var i = 0; i < Count(3); i++)
                {
                    Engine.SetTouch(delta);
                    Engine.Frame();
                }
                Engine.SetTouch(null);
                return;
        }
        // The remaining commands all need a target name and a third word. Any other first word, or
        // one of these four with fewer than three words, is reported as unknown.
        if (!new[] { "call", "pointer", "toggle", "send" }.Contains(words[0]) || words.Length < 3)
        {
            Console.WriteLine($"unknown command: {line}");
            return;
        }
        var target = Active(words[1]);
        if (target == null)
            return;
        switch (words[0])
        {
            case "call":
                Call(target, words[2], Word(3));
                return;
            case "pointer":
                foreach (var handler in Engine.Components(target))
                {
                    // Both checks run for every component, but only the handler that matches
                    // words[2] is called. A third word other than "down" or "up" does nothing.
                    // Each call gets a new PointerEventData.
                    if (words[2] == "down" && handler is IPointerDownHandler down)
                        down.OnPointerDown(new PointerEventData());
                    if (words[2] == "up" && handler is IPointerUpHandler up)
                        up.OnPointerUp(new PointerEventData());
                }
                return;
            case "toggle":
                // Only the word "on" sets isOn to true, and any other word turns it off. The
                // change callback comes from Scenes.OnToggle by object name, so a toggle with no
                // entry there only changes isOn.
                target.GetComponent<Toggle>().isOn = words[2] == "on";
                if (Scenes.OnToggle.TryGetValue(target.name, out var changed))
                    changed();
                return;
            case "send":
                // The fourth word is looked up among all objects, active or not. Messages starting
                // with "OnTrigger" get that object's Collider, and other messages get the
                // GameObject itself. For example, "send Arrow OnTriggerEnter Enemy" passes Enemy's
                // Collider. A missing or unknown fourth word sends null.
                var other = Word(3) == null ? null : Any(words[3]);
                object arg = other == null ? null : words[2].StartsWith("OnTrigger") ? other.GetComponent<Collider>() : (object)other;
                target.SendMessage(words[2], arg);
                return;
        }
    }

    /// <summary>
    /// Returns whatever Engine.Find gives for the name and prints a notice when that is null.
    /// Callers stop on null.
    /// </summary>
    static GameObject Active(string name)
    {
        var go = Engine.Find(name);
        if (go == null)
            Console.WriteLine($"no active object named {name}");
        return go;
    }

    /// <summary>
    /// Unlike Active, this searches every object regardless of active state and returns the first
    /// name match or null.
    /// </summary>
    static GameObject Any(string name) => Engine.Objects.FirstOrDefault(o => o.name == name);

    static void Call(GameObject target, string method, string arg)
    {
        foreach (var component in Engine.Components(target).OfType<MonoBehaviour>())
        {
            // Takes the first public method with this name whose parameter count is 0 when there
            // is no argument, or 1 when there is one. Overloads with other counts are skipped. The
            // components are tried in order, and the first one with a match is the only one
            // called.
            var m = component.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null)
                continue;
            m.Invoke(component, arg == null ? null : new[] { Parse(arg, m.GetParameters()[0].ParameterType) });
            return;
        }
        Console.WriteLine($"no method {method} on {target.name}");
    }

    static object Parse(string arg, Type type)
    {
        if (type == typeof(int))
            return int.Parse(arg);
        if (type == typeof(float))
            return float.Parse(arg, CultureInfo.InvariantCulture);
        if (type == typeof(bool))
            return bool.Parse(arg);
        if (type == typeof(string))
            return arg;
        if (type == typeof(Vector3))
        {
            // The three parts must be separated by commas with no spaces, because Do already split
            // on spaces. For example, "1,2.5,0" gives (1, 2.5, 0). Fewer than three parts throws.
            var v = arg.Split(',').Select(p => float.Parse(p, CultureInfo.InvariantCulture)).ToArray();
            return new Vector3(v[0], v[1], v[2]);
        }
        var go = Any(arg);
        // Any other parameter type is read as an object name. A GameObject parameter gets the
        // object itself. Other types get the object's first component that is an instance of the
        // type. An unknown name, or no such component, gives null.
        return type == typeof(GameObject) || go == null ? go : Engine.Components(go).FirstOrDefault(type.IsInstanceOfType);
    }

    static string Describe(GameObject go)
    {
        // Builds a single line: the name and world position, then a text=, fill=, isOn= or
        // interactable= part for each UI component found.
        var text = go.name + " " + go.transform.position;
        var label = go.GetComponent<Text>();
        if (label != null)
            text += $" text=\"{label.text}\"" + (label is RtlText rtl ? $" base=\"{rtl.BaseText}\"" : "");
        if (go.GetComponent<TMPro.TextMeshProUGUI>() is TMPro.TextMeshProUGUI typed)
            text += $" text=\"{typed.text}\"";
        var image = go.GetComponent<Image>();
        if (image != null)
            text += $" fill={image.fillAmount:0.##} sprite={image.sprite?.name} alpha={image.color.a:0.##}";
        if (go.GetComponent<Toggle>() is Toggle toggle)
            text += $" isOn={toggle.isOn}";
        if (go.GetComponent<Button>() is Button button)
            text += $" interactable={button.interactable}";
        return text;
    }

    static void Inspect(GameObject go)
    {
        Console.WriteLine(Describe(go));
        foreach (var component in Engine.Components(go))
        {
            Console.WriteLine("  " + component.GetType().Name);
            var type = component.GetType();
            // GetFields with no flags returns public instance and static fields. Fields declared
            // on UnityEngine.Object are left out.
            foreach (var field in type.GetFields().Where(f => f.DeclaringType != typeof(Object)))
                Console.WriteLine($"    {field.Name} = {Format(field.GetValue(component))}");
            // Indexers are skipped because GetValue needs index arguments for them. Properties
            // declared on Component or Object are left out, so only the component's own properties
            // are listed.
            foreach (var property in type.GetProperties().Where(p => p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(Component) && p.DeclaringType != typeof(Object)))
                Console.WriteLine($"    {property.Name} = {Format(property.GetValue(component))}");
        }
    }

    /// <summary>
    /// The Object case uses UnityEngine.Object's == operator, so an object that compares equal to
    /// null prints "null" even though the reference is set. Arrays are formatted item by item with
    /// this same method. Floats keep up to three decimals, so 1.23456 prints as 1.235.
    /// </summary>
    static string Format(object value) => value switch
    {
        null => "null",
        Object o when o == null => "null",
        string s => $"\"{s}\"",
        Array a => "[" + string.Join(", ", a.Cast<object>().Select(Format)) + "]",
        float f => f.ToString("0.###", CultureInfo.InvariantCulture),
        _ => Convert.ToString(value, CultureInfo.InvariantCulture)
    };
}
