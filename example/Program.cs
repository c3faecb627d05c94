// The host: registers the scenes, loads the main menu and turns typed lines into the player's input
// (see README.md for the lines).
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Drives the game from standard input. Main registers the scene builders and loads the menu, then
/// passes each typed line to Execute until the engine asks to quit or input runs out.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        Engine.Start("MainMenu");
        string line;
        while (!Engine.quitRequested && (line = Console.ReadLine()) != null) Execute(line);
    }

    /// <summary>
    /// Exact, case-sensitive name match over Engine.Objects. It gives null when nothing matches,
    /// and with duplicate names the first one in that sequence wins.
    /// </summary>
    public static GameObject Find(string p_name) => Engine.Objects.FirstOrDefault(g => g.name == p_name);

    public static void Execute(string p_line)
    {
        // Splits into at most three words, so the last keeps its inner spaces: "type NameInput Ann
        // Lee" gives "type", "NameInput" and "Ann Lee". Runs of spaces give no empty words.
        string[] words = p_line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        string rest = words.Length > 2 ? words[2] : "";
        switch (words[0])
        {
            case "wait":
                // Invariant culture, so "wait 0.5" reads the dot as the decimal point whatever the
                // machine's locale.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                return;
            case "pointer":
                // The position set here is what later PointerEventData arguments carry.
                Input.mousePosition = new Vector3(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(rest, CultureInfo.InvariantCulture), 0);
                return;
            case "show" when words.Length == 1:
                Console.WriteLine(string.Join(", ", Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.name)));
                return;
        }
        // Otherwise the first word names the object and the second names a method on it, as in
        // "SoundManager PlayButtonClick".
        string name = words[0] is "type" or "show" ? words[1] : words[0];
        GameObject go = Find(name);
        if (go == null)
        {
            Console.WriteLine("No object named " + name);
            return;
        }
        if (words[0] == "type")
        {
            go.GetComponent<TMPro.TMP_Text>().text = rest;
            return;
        }
        if (words[0] == "show")
        {
            Show(go);
            return;
        }
        string method = words.Length > 1 ? words[1] : "";
        // Components are tried in order. The first one with a public instance method of that name
        // and at most one parameter is called, and any later ones are ignored.
        foreach (Component component in go.GetComponents<Component>())
        {
            MethodInfo m = component.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            if (m == null || m.GetParameters().Length > 1) continue;
            Type parameter = m.GetParameters().FirstOrDefault()?.ParameterType;
            // int and string parameters take the rest of the line. Any other parameter type gets a
            // PointerEventData at the pointer's current position.
            object argument = parameter == null ? null
                : parameter == typeof(int) ? int.Parse(rest)
                : parameter == typeof(string) ? rest
                : new PointerEventData { position = Input.mousePosition };
            // The engine handles an input event within a frame, after the frame's Start calls.
            Engine.Run(Engine.frameTime);
            // An exception thrown inside the method is logged, so the input loop keeps running.
            try { m.Invoke(component, argument == null ? null : new[] { argument }); }
            catch (TargetInvocationException e) { Debug.Log(e.InnerException); }
            return;
        }
        Console.WriteLine(go.name + " has no method " + method);
    }

    // Whether the object is active, then the public fields of its components, statics included.
    static void Show(GameObject p_go)
    {
        Console.WriteLine(p_go.name + (p_go.activeInHierarchy ? " (active)" : " (inactive)") + " tag " + p_go.tag + " at " + p_go.transform.position);
        foreach (Component component in p_go.GetComponents<Component>())
        {
            Console.WriteLine("  " + component.GetType().Name);
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static))
                Console.WriteLine("    " + field.Name + ": " + Format(field.GetValue(field.IsStatic ? null : component)));
        }
    }

    /// <summary>
    /// string is matched before IEnumerable because a string is also a sequence of chars. Lists are
    /// formatted element by element through this same method, and a Unity object that tests false
    /// prints as none.
    /// </summary>
    static string Format(object p_value) => p_value switch
    {
        null => "none",
        UnityEngine.Object o => o ? o.name : "none",
        string s => "\"" + s + "\"",
        IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]",
        _ => p_value.ToString(),
    };
}
