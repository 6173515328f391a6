// The start: registers the intro and main scenes, loads the intro, and plays the player's part,
// one typed command a line on standard input; after each, one frame runs.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        // UTF-8 output lets non-ASCII text, such as the Korean labels the HUD writes, print
        // intact.
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        // The PLAYERPREFS environment variable picks the PlayerPrefs file. Without it,
        // playerprefs.txt in the working directory is used.
        PlayerPrefs.FilePath = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? "playerprefs.txt";
        // Scenes must be registered before LoadScene(0) can build the intro.
        Scenes.Register();
        Engine.LoadScene(0);
        Engine.Frame();
        string line;
        // The loop ends on a quit request or at the end of standard input.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0) continue;
            try
            {
                Run(line);
            }
            catch (Exception e)
            {
                // Methods called by reflection in Call throw a TargetInvocationException that
                // wraps the real error. Unwrapping it prints the real type and message. A failing
                // command is only reported, and the loop goes on.
                if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message);
            }
            // Exactly one frame runs per command, except once a quit is requested.
            if (!Engine.QuitRequested) Engine.Frame();
        }
        // If input ends without a quit command, the run still ends through Application.Quit.
        if (!Engine.QuitRequested) Application.Quit();
    }

    private static void Run(string line)
    {
        // A null separator splits on any whitespace and drops empty entries, so "touch  1 2"
        // works. words[0] always exists because blank lines were skipped.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string[] args = words.Skip(1).ToArray();
        switch (words[0])
        {
            // For example, "wait 0.5" runs the engine for 0.5. Missing arguments throw
            // IndexOutOfRangeException, which Main reports.
            case "wait": Engine.Run(Number(args[0])); return;
            case "touch": Input.Hold(new Vector2(Number(args[0]), Number(args[1]))); return;
            case "release": Input.Release(); return;
            case "mouse": Input.mousePosition = new Vector3(Number(args[0]), Number(args[1]), 0f); return;
            // Key names are case-insensitive, so "key escape" works.
            case "key": Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), args[0], true)); return;
            case "show": Show(string.Join(" ", args)); return;
            case "quit": Application.Quit(); return;
        }
        Call(words[0], args);
    }

    /// <summary>
    /// Invariant culture makes "0.5" parse the same under any locale.
    /// </summary>
    private static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    /// <summary>Type.Method or Type#N.Method: calls the method on the N-th active object holding that component.</summary>
    private static void Call(string target, string[] args)
    {
        // The last dot is used, so a namespaced type works: "A.B.M" gives type "A.B" and method
        // "M".
        int dot = target.LastIndexOf('.');
        if (dot < 0) throw new ArgumentException("unknown command: " + target);
        string typeName = target.Substring(0, dot), methodName = target.Substring(dot + 1);
        int n = 0, hash = typeName.IndexOf('#');
        if (hash >= 0)
        {
            // N is zero-based: "Type#1.M" targets the second active holder, and without '#' the
            // first.
            n = int.Parse(typeName.Substring(hash + 1), CultureInfo.InvariantCulture);
            typeName = typeName.Substring(0, hash);
        }
        // The full name is tried in CryingSystem's assembly first, then the simple name among all
        // types of Engine's assembly.
        Type type = typeof(CryingSystem).Assembly.GetType(typeName) ?? typeof(Engine).Assembly.GetTypes().FirstOrDefault(t => t.Name == typeName)
            ?? throw new ArgumentException("no such type: " + typeName);
        MethodInfo method = null;
        // The search walks from the type up through its base types, one level at a time with
        // DeclaredOnly, so the nearest declaration wins. Methods match by name and argument count
        // only, and the first match on a level is taken.
        for (Type t = type; t != null && method == null; t = t.BaseType)
            method = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
        if (method == null) throw new ArgumentException("no method " + methodName + " with " + args.Length + " argument(s) on " + typeName);
        object holder = null;
        if (!method.IsStatic)
        {
            // Each active object in Engine.Objects order gives at most one holder: its first
            // component assignable to the type, subclasses included.
            var holders = Engine.Objects.Where(go => go.activeInHierarchy)
                .Select(go => go.GetComponents<Component>().FirstOrDefault(type.IsInstanceOfType)).Where(c => c != null).ToList();
            if (n >= holders.Count) throw new ArgumentException("no active object holds " + typeName + (n > 0 ? " #" + n : ""));
            holder = holders[n];
        }
        object[] values = method.GetParameters().Select((p, i) => Convert(args[i], p.ParameterType)).ToArray();
        object result = method.Invoke(holder, values);
        // Void methods return null and print nothing. Returned coroutine enumerators are not
        // printed.
        if (result != null && method.ReturnType != typeof(System.Collections.IEnumerator)) Console.WriteLine(result);
    }

    private static object Convert(string value, Type type)
    {
        // Enum names are case-insensitive. Other types go through ChangeType with invariant
        // culture, e.g. "3" to int or "true" to bool.
        if (type.IsEnum) return Enum.Parse(type, value, true);
        return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    private static void Show(string words)
    {
        // For example, "show Jewel" prints every active UI Text whose path contains "Jewel". An
        // empty pattern matches all of them.
        foreach (var go in Engine.Objects)
        {
            if (!go.activeInHierarchy) continue;
            var text = go.GetComponent<UnityEngine.UI.Text>();
            string path = Path(go);
            // Newlines are escaped so each text stays on one output line.
            if (text != null && path.Contains(words)) Console.WriteLine(path + ": " + text.text.Replace("\n", "\\n"));
        }
    }

    private static string Path(GameObject go)
    {
        var parent = go.transform.parent;
        // The path is built recursively up the parents. A name that already holds a '/' is taken
        // as a full path and is not prefixed again.
        return parent == null || go.name.Contains('/') ? go.name : Path(parent.gameObject) + "/" + go.name;
    }
}
