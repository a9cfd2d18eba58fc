/*
 * Runs the game from text commands. It registers the scene builders, loads scene 0 and runs one
 * frame. It then reads standard input one line at a time, echoes each line with "> " and prints
 * what Command returns. Command handles the built-in verbs itself and hands anything else to Tap,
 * which uses Find to locate a component and invokes a named method on it by reflection. Show and
 * Describe walk the active hierarchy and print one text line for each object that has something to
 * report.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays Unity's part: loads scene 0, runs frames on simulated time and reads taps from standard
/// input, one a line (see README).
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene(0);
        Engine.Frame();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines are skipped here, so Command always gets at least one word and words[0]
            // exists.
            if (line.Trim().Length == 0) continue;
            Console.WriteLine("> " + line);
            Console.WriteLine(Command(line.Trim()));
        }
        // After input ends, one last Settle lets in any server answers still outstanding; it is
        // skipped when no HttpManager instance exists.
        HttpManager.instance?.Settle();
    }

    /// <summary>Runs one line of input and says what came of it.</summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait":
                // Frames on simulated time; each lets the game server's answers in, as real time would.
                Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture), () => HttpManager.instance?.Settle());
                return "t = " + Time.unscaledTime.ToString("0.00", CultureInfo.InvariantCulture) + " s";
            case "pause":
            case "resume":
                // ToArray fixes the list of live behaviours before any handler runs, so a handler
                // that adds or removes objects doesn't change the loop.
                foreach (var b in Engine.Live().ToArray()) Engine.Call(b, "OnApplicationPause", words[0] == "pause");
                // Builds "paused" or "resumed" from the verb.
                return words[0] + "d";
            case "show":
                return Show();
            case "press":
                // The coordinates are parsed with the invariant culture, so "0.5" reads the same
                // under any locale; the frame that follows lets the press be processed.
                Input.Press(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
                Engine.Frame();
                return "pressed";
            case "post":
                // Only OnEnemyKilled takes two ints, wrapped in EnemyKillInfo; every other
                // notification carries one boxed int, e.g. "post OnPlayerKilled 1" posts 1.
                object info = words[1] == "OnEnemyKilled" ? new EnemyKillInfo(int.Parse(words[2]), int.Parse(words[3])) : (object)int.Parse(words[2]);
                ObserverCenter.GetInstance().PostNotification(words[1], info);
                return "posted";
            case "type":
                // Typing into an input field: the text lands in the field's Text.
                string[] target = words[1].Split('.');
                // "type Component.field words" reads that public field by reflection and casts it
                // to Text.
                var text = (Text)Find(target[0]).GetType().GetField(target[1]).GetValue(Find(target[0]));
                // The typed text is everything after the first occurrence of the target word,
                // trimmed, so it can hold spaces: "type X.f hello world" sets "hello world".
                text.text = line.Substring(line.IndexOf(words[1]) + words[1].Length).Trim();
                return "typed";
        }
        return Tap(words);
    }

    /// <summary>Type.Method or Type[n].Method with args: a button's onClick or an animation event.</summary>
    static string Tap(string[] words)
    {
        // Uses the last dot, so in "Row[3].Method" the dot after the index splits it; a word with
        // no dot is rejected.
        int dot = words[0].LastIndexOf('.');
        if (dot < 0) return "unknown command";
        // The loading screen blocks taps while a scene changes, as it does in the game.
        if (SceneLoader.instance != null && SceneLoader.instance.cg.blocksRaycasts) return "blocked by the loading screen";
        Component component = Find(words[0].Substring(0, dot));
        if (component == null) return "no " + words[0].Substring(0, dot) + " in the scene";
        string name = words[0].Substring(dot + 1);
        // Overloads are told apart only by parameter count, which must equal the words after the
        // first.
        MethodInfo method = Engine.FindMethod(component.GetType(), name, m => m.GetParameters().Length == words.Length - 1);
        if (method == null) return "no " + name + " on " + component.GetType().Name;
        // Each word is converted to its parameter's type; a word that won't convert throws here,
        // outside the try.
        object[] args = method.GetParameters().Select((p, i) => Convert.ChangeType(words[i + 1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
        try
        {
            object result = method.Invoke(component, args);
            return method.ReturnType == typeof(void) ? "ok" : "= " + result;
        }
        catch (TargetInvocationException e)
        {
            // Exceptions thrown inside the invoked method come wrapped, and the inner one is
            // reported instead of ending the input loop.
            return "exception: " + e.InnerException;
        }
    }

    /// <summary>The active component of that type (the n-th with Type[n]); else an inactive one.</summary>
    public static Component Find(string type)
    {
        int index = 0;
        int bracket = type.IndexOf('[');
        if (bracket > 0)
        {
            // For "Row[3]": length 6, bracket 3, so Substring(4, 1) gives "3", leaving the bare
            // type "Row".
            index = int.Parse(type.Substring(bracket + 1, type.Length - bracket - 2));
            type = type.Substring(0, bracket);
        }
        // Matches on the simple type name across every object under every root, in hierarchy
        // order.
        var all = Engine.Roots.SelectMany(Engine.Subtree).SelectMany(g => g.GetComponents<Component>()).Where(c => c.GetType().Name == type).ToArray();
        var active = all.Where(c => c.gameObject.activeInHierarchy).ToArray();
        // If there are too few active matches, the index counts among all matches: with one active
        // and two inactive, index 1 returns all[1]. The result is null if even that list is too
        // short.
        var pick = active.Length > index ? active : all;
        return pick.Length > index ? pick[index] : null;
    }

    /// <summary>The active objects of the scene with their texts, sprites, buttons and open popups.</summary>
    public static string Show()
    {
        var lines = new System.Collections.Generic.List<string> { "scene " + Engine.loadedScene };
        foreach (var root in Engine.Roots.Where(r => r.activeSelf))
            Describe(root, "", lines);
        return string.Join("\n", lines);
    }

    static void Describe(GameObject g, string path, System.Collections.Generic.List<string> lines)
    {
        // Builds slash-joined paths, e.g. "MainMenu/MainMenuPanel/SingleRanking".
        path += (path == "" ? "" : "/") + g.name;
        var parts = new System.Collections.Generic.List<string>();
        foreach (var c in g.GetComponents<Component>())
        {
            // Each component adds at most one part, from the first case it matches; newlines are
            // escaped so every object stays on one output line.
            if (c is Text t && t.text != "") parts.Add("\"" + t.text.Replace("\n", "\\n") + "\"");
            else if (c is Image i && i.sprite != null) parts.Add("sprite " + i.sprite.name);
            else if (c is Button b) parts.Add(b.interactable ? "button" : "button disabled");
            else if (c is PopUp p) parts.Add(p.isOpen ? "popup open" : "popup closing");
            else if (c is Spine.Unity.SkeletonAnimation s)
                parts.Add("skin " + s.skeleton.skin + ", animation " + string.Join(" ", s.state.tracks.Values) + ", wearing "
                    + string.Join(" ", s.skeleton.attachments.Where(a => a.Value != null).Select(a => a.Key + "=" + a.Value)));
        }
        // An object with a single component and no children still gets listed, as "shown".
        if (g.GetComponents<Component>().Length == 1 && g.transform.childCount == 0) parts.Add("shown");
        if (parts.Count > 0) lines.Add(path + ": " + string.Join(", ", parts));
        foreach (Transform child in g.transform)
        {
            var faded = child.GetComponent<CanvasGroup>();
            // Recurses only into children that are active and either have no CanvasGroup or have
            // one that is visible or blocks raycasts.
            if (child.gameObject.activeSelf && (faded == null || faded.alpha > 0 || faded.blocksRaycasts)) Describe(child.gameObject, path, lines);
        }
    }
}
