// The host's part of the engine: finds objects by path, runs game time in frames, taps, swipes,
// and prints what each active object shows. The command loop of Program and the tests drive it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Host
{
    public const float FrameStep = 1f / 32f;

    /// <summary>
    /// An object by its path of names from a root, active or not; null when there is none.
    /// </summary>
    public static GameObject Find(string path)
    {
        var names = path.Split('/');
        var t = Engine.Roots.Where(r => r.name == names[0]).Select(r => r.transform).FirstOrDefault();
        foreach (var name in names.Skip(1))
        {
            t = t == null ? null : t.Find(name);
        }
        return t == null ? null : t.gameObject;
    }

    public static void Wait(float seconds)
    {
        for (int i = (int)Math.Round(seconds / FrameStep); i > 0; i--)
        {
            Engine.Frame(FrameStep);
        }
    }

    /// <summary>
    /// Taps the button at the path; false when the tap does not reach it.
    /// </summary>
    public static bool Click(string path)
    {
        var go = Find(path);
        return go != null && Engine.Tap(go.GetComponent<Button>());
    }

    public static void Look(TextWriter output)
    {
        foreach (var root in Engine.Roots)
        {
            Look(output, root.transform, root.name);
        }
    }

    private static void Look(TextWriter output, Transform t, string path)
    {
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        var shows = new List<string>();
        var text = t.GetComponent<Text>();
        var image = t.GetComponent<Image>();
        var rawImage = t.GetComponent<RawImage>();
        var button = t.GetComponent<Button>();
        if (text != null) shows.Add(string.Format("text=\"{0}\"", text.text));
        if (image != null) shows.Add(string.Format("sprite={0}{1}", image.sprite ? image.sprite.name : "none", image.fillAmount < 1f ? string.Format(CultureInfo.InvariantCulture, " fill={0:0.##}", image.fillAmount) : string.Empty));
        if (rawImage != null) shows.Add("texture=" + (rawImage.texture ? rawImage.texture.name : "none"));
        if (button != null) shows.Add(button.enabled && button.interactable ? "[button]" : "[button off]");
        output.WriteLine(shows.Count == 0 ? path : path + " " + string.Join(" ", shows));
        for (int i = 0; i < t.childCount; i++)
        {
            Look(output, t.GetChild(i), path + "/" + t.GetChild(i).name);
        }
    }

    /// <summary>
    /// One command a line until the input ends or the game quits: wait SECONDS, click PATH,
    /// swipe PATH VALUE, pause, resume, quit, look.
    /// </summary>
    public static void Run(TextReader input, TextWriter output)
    {
        string line;
        while ((line = input.ReadLine()) != null)
        {
            var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            output.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "wait":
                    Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!Click(words[1])) output.WriteLine("click: nothing to tap at " + words[1]);
                    break;
                case "swipe":
                    var found = Find(words[1]);
                    var scroll = found == null ? null : found.GetComponent<ScrollRect>();
                    if (scroll == null) output.WriteLine("swipe: no scroll view at " + words[1]);
                    else Engine.Swipe(scroll, float.Parse(words[2], CultureInfo.InvariantCulture));
                    break;
                case "pause":
                    Engine.Pause(true);
                    break;
                case "resume":
                    Engine.Pause(false);
                    break;
                case "quit":
                    Engine.Quit();
                    return;
                case "look":
                    Look(output);
                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
    }
}
