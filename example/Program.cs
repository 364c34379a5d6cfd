// The start: does the part of Unity's player that loads a scene and runs it. Each scene is built in
// code from the game's real classes (Scenes.cs); the frame loop runs on typed commands, one a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using TabTale.Plugins.PSDK;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Entry point: registers every scene, loads the one named by the first argument, then hands each
/// input line to Commands.Run until something asks to stop.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.RegisterAll();
        // Without an argument the "game" scene starts; the names SceneIndex maps to indexes are
        // those registered in Scenes.RegisterAll.
        string scene = args.Length > 0 ? args[0] : "game";
        EngineHost.LoadScene(EngineHost.SceneIndex(scene));
        EngineHost.Frame();
        string line;
        // The loop stops when the game requests quit, at end of input (ReadLine returns null), or
        // when Run returns false.
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line))
            {
                break;
            }
        }
        return 0;
    }
}

/// <summary>
/// The typed commands of the start; tests drive the game through the same calls.
/// </summary>
public static class Commands
{
    /// <summary>Runs one command line; false on quit.</summary>
    public static bool Run(string line)
    {
        // Splitting into at most two parts keeps the argument whole: "click
        // HUD/MenuHud/MainPanel/SettingsButton" gives the command "click" and the full path. A
        // blank or all-space line gives no parts and is skipped.
        string[] parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0)
        {
            return true;
        }
        string arg = parts.Length > 1 ? parts[1].Trim() : "";
        switch (parts[0])
        {
            case "show": Console.Write(Show()); break;
            case "click": Console.WriteLine(Click(arg)); break;
            case "toggle": Console.WriteLine(Toggle(arg)); break;
            // The key name is matched ignoring case, so "escape" finds Escape. A name that is no
            // KeyCode makes Enum.Parse throw, and nothing here catches it. Run then gets twice
            // FrameStep, the same call that wait feeds with its parsed number.
            case "key": EngineHost.PressKey(Enum.Parse<KeyCode>(arg, true)); EngineHost.Run(2 * EngineHost.FrameStep); break;
            // InvariantCulture makes "0.5" parse the same way on every locale.
            case "wait": EngineHost.Run(float.Parse(arg, CultureInfo.InvariantCulture)); break;
            case "sdk": Console.WriteLine(Sdk(arg)); break;
            // Only the word "off" cuts the network. Any other argument, or none, sets reachability
            // over the local network; one frame follows either way.
            case "net": Application.internetReachability = arg == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; EngineHost.Frame(); break;
            case "quit": return false;
            default: Console.WriteLine("unknown command: " + parts[0]); break;
        }
        // Even a normal command ends the loop if it led the game to request quit.
        return !EngineHost.QuitRequested;
    }

    public static string PathOf(GameObject go)
    {
        // Builds the slash path from the root down, e.g. HUD/GameHud/Coins; this is the text Find
        // matches against and show prints.
        return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
    }

    static IEnumerable<GameObject> All(bool activeOnly)
    {
        // Depth-first in hierarchy order: roots are pushed reversed and children last-to-first, so
        // the first root and each first child come off the stack first.
        var stack = new Stack<Transform>(EngineHost.RootObjects.Select(o => o.transform).Reverse());
        while (stack.Count > 0)
        {
            Transform t = stack.Pop();
            // With activeOnly, an object whose own active flag is off is skipped with its whole
            // subtree, since its children are never pushed.
            if (activeOnly && !t.gameObject.activeSelf)
            {
                continue;
            }
            yield return t.gameObject;
            for (int i = t.childCount - 1; i >= 0; i--)
            {
                stack.Push(t.GetChild(i));
            }
        }
    }

    /// <summary>
    /// The n-th object (PATH#n, first by default) whose path ends with PATH, among those that carry a
    /// T; active ones are preferred, so a hidden twin does not shadow a shown one.
    /// </summary>
    public static T Find<T>(string path) where T : Component
    {
        int n = 1;
        // A trailing #n picks the n-th match, e.g. "ContinueButton#2". The text after # must parse
        // as an int. An n of 0 or less acts like 1, because Skip with such a count skips nothing.
        int hash = path.LastIndexOf('#');
        if (hash >= 0)
        {
            n = int.Parse(path.Substring(hash + 1));
            path = path.Substring(0, hash);
        }
        // A path matches when it equals the whole path or ends with "/" plus it. So "Coins" hits
        // HUD/MenuHud/Coins and HUD/GameHud/Coins, but not a name that merely ends in Coins.
        // OrderBy is stable: active matches come first, each group in traversal order.
        var found = All(false).Where(go => go.GetComponent<T>() != null)
            .Where(go => { string p = PathOf(go); return p == path || p.EndsWith("/" + path); })
            .OrderBy(go => go.activeInHierarchy ? 0 : 1).Skip(n - 1).FirstOrDefault();
        // Null when nothing matches or when n runs past the number of matches.
        return found == null ? null : found.GetComponent<T>();
    }

    public static string Click(string path)
    {
        Button button = Find<Button>(path);
        if (button == null)
        {
            return "no button: " + path;
        }
        // A button that exists but is hidden or not interactable is reported, not invoked, since a
        // player could not press it.
        if (!button.gameObject.activeInHierarchy || !button.interactable)
        {
            return "ignored: " + PathOf(button.gameObject);
        }
        button.onClick.Invoke();
        // One frame runs after the listeners, before the result is printed.
        EngineHost.Frame();
        return "clicked: " + PathOf(button.gameObject);
    }

    public static string Toggle(string path)
    {
        Toggle toggle = Find<Toggle>(path);
        // A hidden toggle is reported the same way as a missing one.
        if (toggle == null || !toggle.gameObject.activeInHierarchy)
        {
            return "no toggle: " + path;
        }
        // In Unity's Toggle, setting isOn fires onValueChanged, so listeners wired in Scenes, such
        // as the HUD's sound and music handlers, run here.
        toggle.isOn = !toggle.isOn;
        EngineHost.Frame();
        return PathOf(toggle.gameObject) + " is " + (toggle.isOn ? "on" : "off");
    }

    static string Sdk(string what)
    {
        switch (what)
        {
            case "new-session": PsdkHost.RaiseResume(AppLifeCycleResumeState.ALCRS_NEW_SESSION); break;
            case "restart": PsdkHost.RaiseResume(AppLifeCycleResumeState.ALCRS_RESTART_APP); break;
            case "resume": PsdkHost.RaiseResume(AppLifeCycleResumeState.ALCRS_RESUME); break;
            case "music-pause": PsdkHost.RaiseMusicPause(true); break;
            case "music-play": PsdkHost.RaiseMusicPause(false); break;
            default: return "unknown sdk event: " + what;
        }
        // Each event is followed by 0.2 of run time through the same Run that wait uses.
        EngineHost.Run(0.2f);
        return "sdk: " + what;
    }

    /// <summary>The screen: each shown object with a Text, Button, Toggle or Image, and the SDK's ad and banner.</summary>
    public static string Show()
    {
        var sb = new StringBuilder();
        foreach (GameObject go in All(true))
        {
            var bits = new List<string>();
            Text text = go.GetComponent<Text>();
            if (text != null) bits.Add("\"" + text.text + "\"");
            Button button = go.GetComponent<Button>();
            if (button != null) bits.Add(button.interactable ? "[button]" : "[button, disabled]");
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) bits.Add(toggle.isOn ? "[on]" : "[off]");
            Image image = go.GetComponent<Image>();
            if (image != null && image.sprite != null) bits.Add("<" + image.sprite.name + ">");
            // Plain sprites get their position and rotation printed. Objects built by Scenes.Anim
            // also carry an Animator and so are left out.
            if (go.GetComponent<SpriteRenderer>() != null && go.GetComponent<Animator>() == null)
            {
                bits.Add("at " + go.transform.localPosition + ", turned " + go.transform.localEulerAngles);
            }
            // Objects carrying none of these parts print no line.
            if (bits.Count > 0)
            {
                sb.AppendLine(PathOf(go) + " " + string.Join(" ", bits));
            }
        }
        // The ad and banner line always comes last, even when no object was listed; no ad prints
        // as "none".
        sb.AppendLine("ad: " + (PsdkHost.ShowingAd ?? "none") + "; banner: " + (PsdkHost.BannerVisible ? "shown" : "hidden"));
        return sb.ToString();
    }
}
