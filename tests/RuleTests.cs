/*
 * Tests for the game's rules and error paths: score, levels, endings, love items, offline points,
 * scenario parsing, localization fallback, view switching, paging and point movement. The Data
 * helper seeds PlayerPrefs, rebuilds GameData and hooks all four of its events into one list, so
 * tests can assert both the values and the order the events fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The rules and error paths that the jobs rest on.
/// </summary>
public class RuleTests : SceneTest
{
    /// <summary>
    /// Each event is logged as one line, in firing order; an empty list means no event fired.
    /// </summary>
    private readonly List<string> events = new List<string>();

    private GameData Data(int level, int score, int love = 3)
    {
        // The prefs are written before Restart, which builds the new GameData from what
        // PlayerPrefs holds.
        PlayerPrefs.SetInt("PP_LEVEL", level);
        PlayerPrefs.SetInt("PP_TOTAL_SCORE", score);
        PlayerPrefs.SetInt("PP_LOVE_COUNT", love);
        GameData.Restart();
        var data = GameData.Instance;
        data.OnUpdateScore += s => events.Add("score " + s);
        data.OnLevelUp += l => events.Add("level " + l);
        data.OnGameClear += () => events.Add("clear");
        data.OnSelectEnding += l => events.Add("ending " + l);
        return data;
    }

    [Fact]
    public void ScoreClampsAtTheTargetAndLevelsUp()
    {
        // "score 50" rather than a larger sum shows the score is held at level 0's target; after
        // the level-up the total starts again at 0 against a target of 120.
        var data = Data(0, 45);
        Assert.True(data.GiveLoveItem());
        Assert.Equal(new[] { "score 50", "level 1" }, events);
        Assert.Equal(0, data.TotalScore);
        Assert.Equal(120, data.TargetScore);
        Assert.Equal(1, PlayerPrefs.GetInt("PP_LEVEL"));
    }

    [Fact]
    public void LevelsStopAtSevenClearAboveSixAndEndingsStopAtNine()
    {
        // From level 6, the first LevelUp reaches 7 and fires clear; the second is ignored without
        // events, yet LevelUpCount still reads 2.
        var data = Data(6, 0);
        data.LevelUp();
        Assert.Equal(7, data.Level);
        data.LevelUp();
        Assert.Equal(7, data.Level);
        // Ending(12) is held at 9 and saves the PP_LEVEL_9 key.
        data.Ending(12);
        Assert.Equal(9, data.Level);
        Assert.True(PlayerPrefs.HasKey("PP_LEVEL_9"));
        Assert.Equal(new[] { "level 7", "clear", "ending 9" }, events);
        Assert.Equal(2, data.LevelUpCount);
    }

    [Fact]
    public void LoveItemsRecoverInStepsAndStopAtThree()
    {
        var data = Data(0, 0, 0);
        // The numbers fit 180-second steps: 400 = 2×180 + 40, so two items come back and 140
        // seconds remain.
        data.UpdateLoveItem(400f);
        Assert.Equal(2, data.LoveItem);
        Assert.Equal(140f, data.LoveItemRecoverTime);
        data.UpdateLoveItem(1000f);
        Assert.Equal(3, data.LoveItem);
        Assert.Equal(180f, data.LoveItemRecoverTime);
        // With three items the timer stays at 180 however much time passes.
        data.UpdateLoveItem(50f);
        Assert.Equal(180f, data.LoveItemRecoverTime);
    }

    [Fact]
    public void OfflinePointsAreRoundedFifthsOfSecondsCappedAtEight()
    {
        // Each pair is seconds offline and the expected point count, starting from 2 saved points:
        // 13/5 = 2.6 rounds to 3 for 5 points, 12/5 = 2.4 rounds to 2 for 4, and 100 seconds is
        // held at 8.
        foreach (var pair in new[] { new[] { 13, 5 }, new[] { 12, 4 }, new[] { 100, 8 } })
        {
            PlayerPrefs.SetInt("PP_POINT_COUNT", 2);
            // PP_TICKS holds UTC ticks as a string, set that many seconds in the past.
            PlayerPrefs.SetString("PP_TICKS", (DateTime.UtcNow.Ticks - TimeSpan.TicksPerSecond * pair[0]).ToString());
            GameData.Restart();
            Assert.Equal(pair[1], GameData.Instance.Points.Count(p => p != null));
        }
    }

    [Fact]
    public void UnknownPointAndNoLoveLeftChangeNothing()
    {
        // An unknown point index and an empty love count must both leave the score unchanged and
        // fire nothing.
        var data = Data(0, 10, 0);
        data.CatchPoint(-1);
        Assert.False(data.GiveLoveItem());
        Assert.Equal(10, data.TotalScore);
        Assert.Empty(events);
    }

    [Fact]
    public void ScenarioParserKeepsTitleAndContentOnly()
    {
        // Text outside the tags is dropped, and the content blocks are joined with their newlines
        // removed.
        var parser = new ScenarioParser("before\n<title>Day</title>\nbetween\n<content>one\ntwo\n</content>\nafter\n<content>three</content>");
        Assert.Equal("Day", parser.Title);
        Assert.Equal("onetwothree", parser.Content);
    }

    [Fact]
    public void LocalizationFallsBack()
    {
        // An unknown system language falls back to Japanese, and a missing key returns the key
        // itself.
        Localization.Change(SystemLanguage.Unknown);
        Assert.Equal("Japanese", Localization.CurrentLanguage);
        Assert.Equal("NO_SUCH_KEY", Localization.Get("NO_SUCH_KEY"));
    }

    [Fact]
    public void ViewManagerRules()
    {
        var views = ViewManager.Instance;
        views.LoadModalView("Review");
        views.LoadView("Play");
        Assert.True(Shown("ReviewView"));
        Assert.False(Shown("TitleView"));
        // Unloading the current view as a modal only logs a warning and leaves it shown.
        views.UnloadModalView("Play");
        Assert.True(Shown("PlayView"));
        Assert.Contains("Warning: This view is current view. viewName : Play", Output);
        views.LoadView("Nowhere");
        Assert.Contains("Warning: ViewName is not exist. viewName : Nowhere", Output);
        Assert.False(Shown("PlayView"));
        views.LoadView("Title");
        views.LoadView("Scenario");
        Assert.False(Shown("TitleView"));
    }

    [Fact]
    public void CenterOnChildIgnoresPrevOnTheFirstPage()
    {
        Play();
        Click("PlayView/Button_Menu");
        Click("MenuView/Button_Help");
        Wait(0.2f);
        var center = Find("HelpView/{Scroll}").GetComponent<CenterOnChild>();
        // Prev on page 0 leaves both the page and the scroll position at 0, while a 0.3 swipe
        // moves to page 1.
        center.Prev();
        Wait(0.5f);
        Assert.Equal(0, center.CurrentPage);
        Assert.Equal(0f, Find("HelpView/{Scroll}").GetComponent<ScrollRect>().horizontalNormalizedPosition);
        Engine.Swipe(Find("HelpView/{Scroll}").GetComponent<ScrollRect>(), 0.3f);
        Wait(0.5f);
        Assert.Equal(1, center.CurrentPage);
    }

    [Fact]
    public void PointsStayInsideTheArea()
    {
        // Twenty fresh points take 200 steps each, and every step must stay within 250
        // horizontally and 300 vertically.
        for (int i = 0; i < 20; i++)
        {
            var point = new PointData();
            for (int step = 0; step < 200; step++)
            {
                point.UpdatePosition();
                Assert.InRange(Math.Abs(point.Position.x), 0f, 250f);
                Assert.InRange(Math.Abs(point.Position.y), 0f, 300f);
            }
        }
    }
}
