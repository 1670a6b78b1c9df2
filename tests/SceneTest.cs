using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset: the tests' own empty PlayerPrefs, a new GameData and the scene
/// that example/ builds, with the game's output captured.
/// </summary>
public abstract class SceneTest : IDisposable
{
    private readonly TextWriter console = Console.Out;
    private readonly StringWriter output = new StringWriter();

    protected SceneTest()
    {
        Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
        Application.persistentDataPath = Path.Combine(AppContext.BaseDirectory, "test-prefs");
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        GoogleMobileAds.Api.AdService.LoadError = null;
        Console.SetOut(output);
        Start();
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Assert.DoesNotContain("Exception:", Output);
    }

    protected string Output { get { return output.ToString(); } }

    protected int Count(string text)
    {
        return Regex.Matches(Output, Regex.Escape(text)).Count;
    }

    /// <summary>
    /// Starts the game anew from what PlayerPrefs holds.
    /// </summary>
    protected static void Start()
    {
        GameData.Restart();
        Engine.LoadScene(Scene.Build);
        Wait(0.1f);
    }

    protected static void Wait(float seconds)
    {
        Host.Wait(seconds);
    }

    protected static GameObject Find(string path)
    {
        return Host.Find("ViewManager/" + path);
    }

    protected static bool Click(string path)
    {
        return Host.Click("ViewManager/" + path);
    }

    protected static bool Shown(string path)
    {
        return Find(path).activeInHierarchy;
    }

    protected static string TextOf(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    protected static string TextureOf(string path)
    {
        return Find(path).GetComponent<RawImage>().texture.name;
    }

    protected static string SpriteOf(string path)
    {
        return Find(path).GetComponent<Image>().sprite.name;
    }

    protected static string Scenario(string file)
    {
        return new ScenarioParser(Resources.Load<TextAsset>(Localization.ResourcePath + "/" + file).text).Content;
    }

    protected static GameObject[] Points()
    {
        return Find("PlayView/{Points}").GetComponentsInChildren<Point>().Select(p => p.gameObject).ToArray();
    }

    /// <summary>
    /// From the title into play, closing the opening at once when it shows.
    /// </summary>
    protected static void Play()
    {
        Click("TitleView/Button_Screen");
        Click("OpeningView/Button_MenuClose");
        Wait(0.1f);
    }

    /// <summary>
    /// Saved progress, then a new start into play.
    /// </summary>
    protected static void PlayFrom(int level, int score)
    {
        PlayerPrefs.SetInt("PP_OPENING", 1);
        PlayerPrefs.SetInt("PP_LEVEL", level);
        PlayerPrefs.SetInt("PP_TOTAL_SCORE", score);
        Start();
        Play();
    }

    /// <summary>
    /// Taps the first point, waiting for one to come when none is there, then lets the catch end.
    /// </summary>
    protected static void CatchOne()
    {
        for (int i = 0; i < 5 && Points().Length == 0; i++)
        {
            Wait(1f);
        }
        Assert.True(Engine.Tap(Points()[0].GetComponent<Button>()));
        Wait(1.5f);
    }
}
