using System;
using System.Globalization;
using System.Text;
using Spine.Unity;
using UnityEngine;

/// <summary>
/// The start: takes the settings, registers the scenes and prefabs, loads the splash scene and then
/// runs the game by typed commands, one a line, with one frame after each.
/// </summary>
public static class Program
{
    static void Main(string[] args)
    {
        // "--server-url=X" or "--GAME_SERVER_URL=X" sets GAME_SERVER_URL, as the environment would.
        foreach (string arg in args)
        {
            int eq = arg.IndexOf('=');
            if (!arg.StartsWith("--") || eq < 3) continue;
            string name = arg.Substring(2, eq - 2).ToUpperInvariant().Replace('-', '_');
            Environment.SetEnvironmentVariable(name.StartsWith("GAME_") ? name : "GAME_" + name, arg.Substring(eq + 1));
        }

        Start();
        string line;
        while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null && Command(line)) { }
        if (EngineHost.QuitRequested) Console.WriteLine("the game quit");
    }

    /// <summary>
    /// Registers the scenes and prefabs and loads the splash scene.
    /// </summary>
    public static void Start()
    {
        MenuScenes.Register();
        BattleScene.Register();
        scene = url = null;
        Application.LoadLevel("Splash");
        Frame();
    }

    /// <summary>
    /// Runs one typed command and then one frame; false after "quit".
    /// </summary>
    public static bool Command(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string path = words.Length > 1 ? words[1].Trim() : null;
        switch (words[0])
        {
            case "click": Send(path, "OnClick", null, false); break;
            case "press": Send(path, "OnPress", true, true); break;
            case "release": Send(path, "OnPress", false, true); break;
            case "key":
                KeyCode key;
                if (Enum.TryParse(path, true, out key)) EngineHost.TypeKey(key);
                else Console.WriteLine("no key " + path);
                break;
            case "wait":
                // Frame by frame, telling each scene as it comes.
                float seconds;
                if (!float.TryParse(path, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) { Console.WriteLine("wait SECONDS"); return true; }
                for (float t = 0; t < seconds - 1e-4f; t += EngineHost.FrameTime) Frame();
                break;
            case "show": Show(path); break;
            case "quit": return false;
            case "": return true;
            default: Console.WriteLine("unknown command: " + line); return true;
        }
        Frame();
        return true;
    }

    static string scene, url;

    /// <summary>
    /// One frame; then says which scene came up or which page the game opened, if any.
    /// </summary>
    static void Frame()
    {
        EngineHost.Step();
        if (Application.loadedLevelName != scene) Console.WriteLine("scene " + (scene = Application.loadedLevelName));
        if (EngineHost.LastOpenedUrl != url) Console.WriteLine("opened " + (url = EngineHost.LastOpenedUrl));
    }

    /// <summary>
    /// A touch on a button: the message NGUI and tk2d turn into their click and press events.
    /// </summary>
    static void Send(string path, string message, object value, bool hasValue)
    {
        GameObject go = path == null ? null : GameObject.Find(path);
        if (go == null) Console.WriteLine("not found: " + path);
        else if (hasValue) go.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
        else go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Prints the active objects under path (or every active root), one a line, indented, with what
    /// a player sees on them: texts, sprite names and bar values.
    /// </summary>
    static void Show(string path)
    {
        if (path != null)
        {
            GameObject go = GameObject.Find(path);
            if (go == null) Console.WriteLine("not found: " + path);
            else Print(go.transform, 0);
            return;
        }
        foreach (GameObject go in EngineHost.Roots)
            if (go.activeSelf) Print(go.transform, 0);
    }

    static void Print(Transform t, int depth)
    {
        var line = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        UILabel label = t.GetComponent<UILabel>();
        tk2dTextMesh mesh = t.GetComponent<tk2dTextMesh>();
        SysFontText sysText = t.GetComponent<SysFontText>();
        string text = label != null ? label.text : mesh != null ? mesh.text : sysText != null ? sysText.Text : null;
        if (!string.IsNullOrEmpty(text)) line.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
        UISprite sprite = t.GetComponent<UISprite>();
        tk2dBaseSprite tkSprite = t.GetComponent<tk2dBaseSprite>();
        string spriteName = sprite != null ? sprite.spriteName : tkSprite != null ? tkSprite.spriteName : null;
        if (!string.IsNullOrEmpty(spriteName)) line.Append(" [").Append(spriteName).Append(']');
        SkeletonAnimation spine = t.GetComponent<SkeletonAnimation>();
        if (spine != null && spine.AnimationName != null) line.Append(" anim=").Append(spine.AnimationName);
        UIWidget widget = t.GetComponent<UIWidget>();
        float alpha = widget != null ? widget.color.a : spine != null ? spine.skeleton.a : 1f;
        if (alpha < 1f) line.Append(" alpha=").Append(alpha.ToString("0.##", CultureInfo.InvariantCulture));
        UIProgressBar bar = t.GetComponent<UIProgressBar>();
        tk2dUIProgressBar tkBar = t.GetComponent<tk2dUIProgressBar>();
        tk2dUIScrollbar scroll = t.GetComponent<tk2dUIScrollbar>();
        tk2dUIScrollableArea area = t.GetComponent<tk2dUIScrollableArea>();
        if (bar != null) line.Append(" value=").Append(bar.value.ToString("0.##", CultureInfo.InvariantCulture));
        if (tkBar != null) line.Append(" value=").Append(tkBar.Value.ToString("0.##", CultureInfo.InvariantCulture));
        if (scroll != null) line.Append(" value=").Append(scroll.Value.ToString("0.##", CultureInfo.InvariantCulture));
        if (area != null) line.Append(" value=").Append(area.Value.ToString("0.##", CultureInfo.InvariantCulture));
        Console.WriteLine(line);
        foreach (Transform child in t)
            if (child.gameObject.activeSelf) Print(child, depth + 1);
    }
}
