/*
 * Runs the game from a text script on standard input. Main routes engine output through Fold,
 * loads TitleScreen, then passes each line that is neither blank nor a # comment to Execute.
 * Execute turns a command into input on the scene and steps one frame for it; wait runs many
 * frames, and show prints the active tree without running a frame. Fold and Flush share lastLine
 * and repeats. Identical engine lines in a row print once with a count, and a run never spans two
 * commands, because Flush runs around each echoed command.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The example host: loads TitleScreen, then reads commands, one a line, until the end of its
/// input or Application.Quit. Repeated output lines (a sound played again and again) are folded.
/// </summary>
public static class Program
{
    /// <summary>
    /// Engine line held back by Fold until a different line or a Flush arrives; null when nothing
    /// is held.
    /// </summary>
    private static string lastLine;
    private static int repeats;

    public static void Main()
    {
        // Set before the first load so that lines logged by Awake or OnEnable while TitleScreen is
        // built are folded too.
        Engine.output = Fold;
        Scenes.Register();
        Engine.LoadScene("TitleScreen");
        string line;
        // Engine.quit is checked before each read, so once a command quits, the remaining lines
        // are never read or echoed.
        while (!Engine.quit && (line = System.Console.ReadLine()) != null)
        {
            if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
            Flush();
            System.Console.WriteLine("> " + line);
            // InvalidOperationException from Find, the click check or an unknown command or key is
            // printed with a "!" prefix, and the script goes on with the next line.
            try { Execute(line); }
            catch (System.InvalidOperationException e) { System.Console.WriteLine("! " + e.Message); }
            Flush();
        }
        // Prints what is still held when no command followed, such as lines logged while
        // TitleScreen loaded with empty input.
        Flush();
    }

    /// <summary>Runs one command; each input command takes one frame.</summary>
    public static void Execute(string line)
    {
        // At most two parts: for "click TitlePage/ButtonPlay" the command is "click" and the rest
        // of the line is the argument.
        var words = line.Trim().Split(new[] { ' ' }, 2);
        var argument = words.Length > 1 ? words[1].Trim() : string.Empty;
        switch (words[0])
        {
            case "click":
                var button = Find(argument).GetComponent<Button>();
                // Checked before stepping, so a disabled button raises an error and no frame
                // passes.
                if (button == null || !button.interactable) throw new System.InvalidOperationException(argument + " is not an interactable button");
                // Inside Step the click runs after FixedUpdate and before Update of that frame.
                Engine.Step(button.onClick.Invoke);
                break;
            case "press":
                var pressed = Find(argument);
                Engine.Step(() =>
                {
                    foreach (var handler in pressed.components.OfType<IPointerDownHandler>().ToArray()) handler.OnPointerDown(new PointerEventData());
                });
                break;
            case "release":
                var released = Find(argument, false);
                Engine.Step(() =>
                {
                    foreach (var handler in released.components.OfType<IPointerUpHandler>().ToArray()) handler.OnPointerUp(new PointerEventData());
                });
                break;
            case "down":
            case "up":
                // The mouse state set here stays for later frames until the opposite command,
                // whereas key below releases Escape after its one frame.
                Input.SetMouseButton(words[0] == "down");
                Engine.Step();
                break;
            case "key":
                if (argument != "escape") throw new System.InvalidOperationException("unknown key " + argument);
                Input.SetKey(KeyCode.Escape, true);
                Engine.Step();
                Input.SetKey(KeyCode.Escape, false);
                break;
            case "wait":
                Engine.Run(float.Parse(argument, System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            default:
                throw new System.InvalidOperationException("unknown command " + words[0]);
        }
    }

    /// <summary>
    /// The first active scene object whose name, and its parents' names, end with the path. A
    /// release also reaches a pressed button that has been hidden since.
    /// </summary>
    public static GameObject Find(string path, bool activeOnly = true)
    {
        var names = path.Split('/');
        foreach (var go in Engine.SceneObjects(activeOnly))
        {
            var at = go.transform;
            int i = names.Length - 1;
            // Walks up from the object, matching names from the end of the path.
            // "TitlePage/ButtonPlay" matches a ButtonPlay whose parent is TitlePage, whatever lies
            // above. A path longer than the chain of parents fails.
            while (i >= 0 && at != null && at.gameObject.name == names[i]) { at = at.parent; i--; }
            if (i < 0) return go;
        }
        throw new System.InvalidOperationException("no " + (activeOnly ? "active " : string.Empty) + "object " + path);
    }

    /// <summary>Prints the active objects as a tree; a run of plain siblings of one name is one line.</summary>
    public static void Show()
    {
        foreach (var root in Engine.SceneObjects().Where(go => go.transform.parent == null).ToList()) Show(root, 0);
    }

    private static void Show(GameObject go, int depth)
    {
        System.Console.WriteLine(new string(' ', depth * 2) + go.name + Describe(go));
        var children = go.transform.children.Select(child => child.gameObject).Where(child => child.activeSelf).ToList();
        for (int i = 0; i < children.Count; i++)
        {
            int same = 1;
            while (i + same < children.Count && Plain(children[i]) && Plain(children[i + same]) && children[i + same].name == children[i].name) same++;
            // Five plain "Coin" siblings print as one line "Coin x5"; adding same - 1 plus the
            // loop's own i++ moves past the run.
            if (same > 1) { System.Console.WriteLine(new string(' ', depth * 2 + 2) + children[i].name + " x" + same); i += same - 1; }
            else Show(children[i], depth + 1);
        }
    }

    private static bool Plain(GameObject go)
    {
        return go.transform.childCount == 0 && Describe(go).Length == 0;
    }

    private static string Describe(GameObject go)
    {
        var parts = new List<string>();
        var text = go.GetComponent<Text>();
        if (text != null) parts.Add("\"" + text.text + "\"");
        var button = go.GetComponent<Button>();
        if (button != null && !button.interactable) parts.Add("disabled");
        var multiSprite = go.GetComponent<MultiSprite>();
        if (multiSprite != null)
        {
            var image = go.GetComponent<Image>();
            var shown = image != null ? image.sprite : go.GetComponent<SpriteRenderer>().sprite;
            int index = System.Array.IndexOf(multiSprite.sprites, shown);
            if (index >= 0) parts.Add("sprite " + index);
        }
        var group = go.GetComponent<CanvasGroup>();
        var graphic = go.GetComponent<Graphic>();
        // A CanvasGroup's alpha takes precedence over a Graphic's color; with neither, the object
        // counts as opaque.
        float alpha = group != null ? group.alpha : graphic != null ? graphic.color.a : 1f;
        // Values from 0.995 up would print as 1.00 and are left out; 0.5 prints as "alpha 0.50".
        if (alpha < 0.995f) parts.Add("alpha " + alpha.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture));
        return parts.Count == 0 ? string.Empty : " [" + string.Join(", ", parts) + "]";
    }

    private static void Fold(string line)
    {
        if (line == lastLine) { repeats++; return; }
        Flush();
        lastLine = line;
        repeats = 1;
    }

    private static void Flush()
    {
        // Three identical lines L in a row print once as "L (x3)".
        if (lastLine != null) System.Console.WriteLine(repeats > 1 ? lastLine + " (x" + repeats + ")" : lastLine);
        lastLine = null;
        repeats = 0;
    }
}
