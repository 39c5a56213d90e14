// The host: does what the Unity player would. It loads the scenes that Scenes.cs builds, runs
// frames, turns typed commands into a player's input and prints what the screen would show.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives the game from typed lines: each command becomes synthetic pointer events or a slider
/// change sent straight to the named object, with Engine.Frame advancing time between steps.
/// </summary>
public static class Host
{
    public static void Main()
    {
        Start();
        Console.WriteLine("Loaded MapMenu. Commands: show [NAME], click NAME, doubleclick NAME, drag NAME TARGET, slide NAME VALUE, wait SECONDS, quit");
        string line;
        // The loop ends when input runs out, since ReadLine then returns null, or when Run sees
        // quit; the empty body is deliberate.
        while ((line = Console.ReadLine()) != null && Run(line)) { }
    }

    /// <summary>A fresh start: every object gone, the scene table filled, "MapMenu" loaded.</summary>
    public static void Start()
    {
        // Reset comes first, so the only objects present are the ones LoadScene builds from the
        // table Register fills; two frames then pass before any command is read.
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene("MapMenu");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>Runs one command in a frame of its own. False on quit.</summary>
    public static bool Run(string line)
    {
        // RemoveEmptyEntries drops runs of spaces, so "  click   Left " yields two words; a blank
        // line yields none and runs no frame.
        string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length > 0 && words[0] == "quit") return false;
        // The command runs inside the frame's callback, so any frames its waits advance are run
        // from within that one call.
        if (words.Length > 0) Engine.Frame(() => Execute(words, line));
        return true;
    }

    static void Execute(string[] words, string line)
    {
        string verb = words[0];
        // Find throws ArgumentException with its own message, float.Parse throws FormatException,
        // and slide on an object with no Slider fails on the null GetComponent result; each is
        // printed and the loop goes on.
        try {
            if (verb == "show" && words.Length <= 2) Console.Write(Show(words.Length == 2 ? Find(words[1]) : null));
            else if (verb == "click" && words.Length == 2) Click(Find(words[1]), 1);
            else if (verb == "doubleclick" && words.Length == 2) { GameObject target = Find(words[1]); Click(target, 1); Wait(0.1f); Click(target, 2); }
            else if (verb == "drag" && words.Length == 3) Drag(Find(words[1]), Find(words[2]));
            else if (verb == "slide" && words.Length == 3) Find(words[1]).GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
            else if (verb == "wait" && words.Length == 2) Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
            else Console.WriteLine("unknown command: " + line);
        }
        catch (ArgumentException e) { Console.WriteLine(e.Message); }
        catch (FormatException) { Console.WriteLine("not a number in: " + line); }
        catch (NullReferenceException) { Console.WriteLine("nothing there to use: " + line); }
    }

    public static void Wait(float seconds)
    {
        // The half-frame margin rounds to the nearest whole frame, so float error accumulated in t
        // cannot add an extra frame; zero or negative seconds run no frames.
        for (float t = 0; t < seconds - Engine.FrameSeconds / 2; t += Engine.FrameSeconds) Engine.Frame();
    }

    static void Click(GameObject target, int clickCount)
    {
        var data = new PointerEventData { clickCount = clickCount, clickTime = Time.unscaledTime, pointerCurrentRaycast = new RaycastResult { gameObject = target } };
        // ExecuteHierarchy climbs from target to the first object with a click handler; a null
        // result means neither target nor any ancestor has one.
        if (ExecuteEvents.ExecuteHierarchy<IPointerClickHandler>(target, data, (h, e) => h.OnPointerClick(e)) == null) {
            Console.WriteLine("nothing to click on " + target.name);
        }
    }

    static void Drag(GameObject source, GameObject target)
    {
        var data = new PointerEventData { pointerCurrentRaycast = new RaycastResult { gameObject = source } };
        // pressed is whichever object took the press, falling back to the source; the drag and
        // release events go to it, and the one-second wait outlasts hold timers such as the 0.3
        // seconds the game scene gives its drag handlers.
        GameObject pressed = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(source, data, (h, e) => h.OnPointerDown(e)) ?? source;
        Wait(1f);
        // Moving the raycast to target before the drag events lets the release handler see where
        // the compound was dropped; position takes target's local x and y.
        data.pointerCurrentRaycast.gameObject = target;
        data.position = new Vector2(target.transform.localPosition.x, target.transform.localPosition.y);
        ExecuteEvents.ExecuteHierarchy<IBeginDragHandler>(pressed, data, (h, e) => h.OnBeginDrag(e));
        ExecuteEvents.ExecuteHierarchy<IDragHandler>(pressed, data, (h, e) => h.OnDrag(e));
        Engine.Frame();
        ExecuteEvents.ExecuteHierarchy<IPointerUpHandler>(pressed, data, (h, e) => h.OnPointerUp(e));
    }

    static IEnumerable<(GameObject obj, int depth)> Walk(GameObject obj, int depth)
    {
        // An inactive object is skipped together with its whole subtree, so objects under an
        // inactive menu neither show nor can be found.
        if (!obj.activeInHierarchy) yield break;
        yield return (obj, depth);
        foreach (Transform child in obj.transform) {
            foreach (var item in Walk(child.gameObject, depth + 1)) yield return item;
        }
    }

    static IEnumerable<(GameObject obj, int depth)> All() => Engine.Roots.SelectMany(r => Walk(r, 0));

    /// <summary>NAME, or NAME#k for the k-th active object of that name in show order.</summary>
    public static GameObject Find(string name)
    {
        // For "Star#2" the name becomes "Star" and k becomes 2, skipping one match; a leading '#'
        // or a non-number after it leaves the name whole with k 1, since TryParse zeroes k on
        // failure. A k of zero or less skips nothing.
        int k = 1, hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out k)) name = name.Substring(0, hash);
        else k = 1;
        return All().Where(o => o.obj.name == name).Select(o => o.obj).Skip(k - 1).FirstOrDefault()
            ?? throw new ArgumentException("no active object named " + name + (k > 1 ? "#" + k : ""));
    }

    /// <summary>The active objects (or those below one), one a line, with what a player would see.</summary>
    public static string Show(GameObject below = null)
    {
        var text = new StringBuilder();
        foreach (var (obj, depth) in below == null ? All() : Walk(below, 0)) {
            text.Append(new string(' ', depth * 2)).Append(obj.name);
            foreach (var c in obj.GetComponents<Component>()) text.Append(Describe(c));
            text.AppendLine();
        }
        return text.ToString();
    }

    /// <summary>
    /// Up to two decimals with invariant culture: 0.8 prints as 0.8, 1 as 1 and 0.333 as 0.33.
    /// </summary>
    static string Number(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

    static string Describe(Component c)
    {
        switch (c) {
            // Newlines are escaped so each object stays on a single output line.
            case TextMeshProUGUI t: return " \"" + t.text.Replace("\n", "\\n") + "\"";
            case Image i:
                string look = i.enabled ? " [" + (i.sprite == null ? "no sprite" : i.sprite.name) + "]" : " [image off]";
                // Colours are compared by their string form, and only a non-white colour is
                // printed.
                return look + (i.color.ToString() == Color.white.ToString() ? "" : " colour" + i.color);
            case Button b: return b.enabled ? " (button)" : " (button off)";
            case Slider s: return " value=" + Number(s.value) + "/" + Number(s.maxValue);
            case Animator a:
                var flags = a.bools.Where(p => p.Value).Select(p => p.Key).ToList();
                // Only animator bools that are true are listed, followed by any triggers.
                return (flags.Count > 0 ? " {" + string.Join(",", flags) + "}" : "") + (a.triggers.Count > 0 ? " triggers{" + string.Join(",", a.triggers) + "}" : "");
            case AudioSource s:
                return " audio(" + (s.clip == null ? "no clip" : s.clip.name) + ", volume " + Number(s.volume) + (s.isPlaying ? ", playing" : ", stopped")
                    + (s.lastOneShot == null ? "" : ", last one-shot " + s.lastOneShot.name) + ")";
            default: return "";
        }
    }
}
