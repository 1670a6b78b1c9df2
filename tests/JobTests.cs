/*
 * Plays the game through its screens as a player would, and checks what each view shows, what
 * PlayerPrefs and GameData.Instance hold, and which lines reach the captured Output. Click and
 * Engine.Tap deliver taps, Wait moves game time on, and Find, Shown, TextOf, TextureOf and
 * SpriteOf read views by path. Start relaunches the game, Play and PlayFrom put it into the play
 * view (PlayFrom with a level and a score), and CatchOne catches a single point. Tests that call
 * none of these begin at the title screen. Output keeps lines from before a later Start, so counts
 * include them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each thing the game does, driven as a player does it.
/// </summary>
public class JobTests : SceneTest
{
    [Fact]
    public void StartShowsTitleInDeviceLanguage()
    {
        // Each entry pairs a LANG value with the language the game should pick, which is also the
        // name the language button shows. Application.systemLanguage gives Unknown for fr_FR, and
        // Japanese is expected for it.
        foreach (var lang in new[] { "ja_JP.UTF-8:Japanese", "en_US.UTF-8:English", "fr_FR.UTF-8:Japanese" })
        {
            Environment.SetEnvironmentVariable("LANG", lang.Split(':')[0]);
            // Start comes after setting LANG so the relaunched game picks up the new value.
            Start();
            Assert.True(Shown("TitleView"));
            Assert.False(Shown("PlayView"));
            Assert.Equal(lang.Split(':')[1], Localization.CurrentLanguage);
            Assert.Equal(lang.Split(':')[1], TextOf("TitleView/Button_Lang/Text"));
        }
    }

    [Fact]
    public void TitleStartsPlaying()
    {
        // Click's result says whether the tap got through, so true here shows that the title's
        // screen button takes input right after launch.
        Assert.True(Click("TitleView/Button_Screen"));
        Assert.True(Shown("PlayView"));
        Assert.False(Shown("TitleView"));
    }

    [Fact]
    public void TitleLanguage()
    {
        // Each tap toggles between English and Japanese, so three taps leave English, and the
        // terms page later shows English.
        Click("TitleView/Button_Lang");
        Assert.Equal("English", TextOf("TitleView/Button_Lang/Text"));
        Assert.Equal("Evolution", Localization.Get("EVOLVE"));
        Click("TitleView/Button_Lang");
        Assert.Equal("Japanese", TextOf("TitleView/Button_Lang/Text"));
        // The Japanese format for the love-item countdown; {0} takes whole seconds, as LoveItem's
        // label of 180 seconds shows.
        Assert.Equal("あと{0}秒", Localization.Get("RECOVER_SECS"));
        Click("TitleView/Button_Lang");
        Play();
        Click("PlayView/Button_Menu");
        Click("MenuView/Button_Term");
        Assert.Equal("Terms of use: this game is for fun.", TextOf("TermView/Label"));
    }

    [Fact]
    public void TitleReset()
    {
        // Set before Start so the launched game loads a score of 30 and an opening already seen;
        // the reset must clear both keys.
        PlayerPrefs.SetInt("PP_TOTAL_SCORE", 30);
        PlayerPrefs.SetInt("PP_OPENING", 1);
        Start();
        // Held across the reset: the Unity-style == null comparison turns true only once this
        // object is destroyed.
        var title = Find("TitleView");
        Click("TitleView/Button_Reset");
        Assert.False(PlayerPrefs.HasKey("PP_TOTAL_SCORE"));
        Assert.False(PlayerPrefs.HasKey("PP_OPENING"));
        Assert.Equal(0, GameData.Instance.TotalScore);
        Assert.Contains("Reset data", Output);
        // The title is replaced between 0.5 and 1.1 seconds after the tap. It is still alive at
        // the first check and destroyed at the second, and a fresh TitleView is shown afterwards.
        Wait(0.5f);
        Assert.True(title != null);
        Wait(0.6f);
        Assert.True(title == null);
        Assert.True(Shown("TitleView"));
    }

    [Fact]
    public void TitleAds()
    {
        // The interstitial shows and closes within the tap. The two OnAdLoaded lines are the load
        // from launch and a reload after closing, which lets the second tap show an ad again.
        Click("TitleView/Button_Ad");
        Assert.Contains("Ad shown: InterstitialAd", Output);
        Assert.Contains("Interstitial_OnAdClosed", Output);
        Assert.Equal(2, Count("Interstitial_OnAdLoaded"));
        Click("TitleView/Button_Ad");
        Assert.Equal(2, Count("Ad shown: InterstitialAd"));
        Click("TitleView/Button_AdReward");
        Assert.Contains("Ad shown: RewardBasedVideoAd", Output);
        Assert.Contains("RewardBasedVideo_OnAdRewarded", Output);
        Assert.Contains("RewardBasedVideo_OnAdClosed", Output);
        // The rewarded video is loaded again once it has closed.
        Assert.True(RewardBasedVideoAd.Instance.IsLoaded());
    }

    [Fact]
    public void Opening()
    {
        Click("TitleView/Button_Screen");
        // Without PP_OPENING, the first tap on the title leads to the opening rather than to play.
        Wait(0.1f);
        Assert.True(Shown("OpeningView"));
        Assert.Equal(Scenario("scenario_opening"), TextOf("OpeningView/{Viewport}/{Content}"));
        Assert.Equal("bg_opening", TextureOf("OpeningView/{Decoration}"));
        Assert.Contains("Play bgm_opening (loop)", Output);
        var content = Find("OpeningView/{Viewport}/{Content}").GetComponent<RectTransform>();
        float y = content.anchoredPosition.y;
        Wait(1f);
        // The story text scrolls up at 128 units a second: y grows by 128 after one second,
        // compared to one decimal place.
        Assert.Equal(y + 128f, content.anchoredPosition.y, 1);
        // The opening ends between 16 and 18 seconds after it starts. At that point the level-0
        // music starts and PP_OPENING is stored as 1.
        Wait(15f);
        Assert.True(Shown("OpeningView"));
        Wait(2f);
        Assert.False(Shown("OpeningView"));
        Assert.Contains("Play bgm_0 (loop)", Output);
        Assert.Equal(1, PlayerPrefs.GetInt("PP_OPENING"));
        // After a relaunch, the stored flag skips the opening.
        Start();
        Click("TitleView/Button_Screen");
        Assert.False(Shown("OpeningView"));
    }

    [Fact]
    public void PointsAndWandering()
    {
        Play();
        // Play starts with one point, and a second one appears within five seconds.
        Assert.Single(Points());
        Wait(5f);
        Assert.Equal(2, Points().Length);
        var character = Find("PlayView/{Character}");
        var frames = new List<string>();
        // Six rounds of 160 frames each. Every frame records the character's texture, and each
        // round starts by noting the points' positions.
        for (int i = 0; i < 6; i++)
        {
            float x = character.transform.localPosition.x;
            var positions = Points().Select(p => p.transform.localPosition).ToArray();
            for (int f = 0; f < 160; f++)
            {
                frames.Add(character.GetComponent<RawImage>().texture.name);
                Wait(Host.FrameStep);
                // Mid-round the character faces the way it walks. A quaternion y of 1 is a half
                // turn about Y and is expected after moving right; 0 is expected after moving left
                // or standing still.
                if (f == 64)
                {
                    float dx = character.transform.localPosition.x - x;
                    Assert.Equal(dx > 0 ? 1f : 0f, character.transform.localRotation.y, 3);
                }
            }
            // NotEqual on arrays passes when any element differs, so at least one of the round's
            // earlier points must have moved.
            Assert.NotEqual(positions, Points().Take(positions.Length).Select(p => p.transform.localPosition).ToArray());
        }
        // Points keep spawning over the rounds, going from 2 to 8.
        Assert.Equal(8, Points().Length);
        Assert.All(Points(), p => Assert.Matches("^Point_[0-9]{4}$", p.name));
        // Counts texture switches between consecutive frames. At level 0 the character alternates
        // only c0_0 and c0_1, about 40 times in the 960 frames.
        int changes = frames.Zip(frames.Skip(1), (a, b) => a != b).Count(c => c);
        Assert.InRange(changes, 38, 41);
        Assert.Equal(new[] { "c0_0", "c0_1" }, frames.Distinct().OrderBy(n => n));
    }

    [Fact]
    public void CatchPoint()
    {
        Play();
        Wait(5f);
        var points = Points();
        // The second tap lands 0.1 seconds after the first, while the catch is still running, and
        // must be ignored: only one se_item plays and points[1] survives.
        Engine.Tap(points[0].GetComponent<Button>());
        Wait(0.1f);
        Engine.Tap(points[1].GetComponent<Button>());
        Wait(0.4f);
        Assert.True(points[0] == null);
        Assert.Contains("PlayOneShot se_item", Output);
        // c0_2 is shown during the catch, apart from the two walking frames.
        Assert.Equal("c0_2", TextureOf("PlayView/{Character}"));
        Wait(1.2f);
        // One point is worth 5 of level 0's 50, so the experience bar fills 5 / 50 = 0.1.
        Assert.Equal("5 / 50", TextOf("PlayView/{Score}"));
        Assert.Equal(0.1f, Find("PlayView/{Exp}").GetComponent<Image>().fillAmount, 3);
        Assert.True(points[1] != null);
        Assert.Equal(1, Count("se_item"));
    }

    [Fact]
    public void LoveItem()
    {
        Play();
        // The game starts with three love items, shown as love_3.
        Assert.Equal("love_3", SpriteOf("PlayView/{LoveNumber}"));
        Assert.True(Click("PlayView/{Button_Love}"));
        Assert.Equal(10, GameData.Instance.TotalScore);
        Assert.Contains("PlayOneShot se_love", Output);
        // A tap right after a use adds nothing. The counter drops to love_2 only after 0.1
        // seconds, and the recovery countdown starts at 180 seconds.
        Click("PlayView/{Button_Love}");
        Assert.Equal(10, GameData.Instance.TotalScore);
        Wait(0.1f);
        Assert.Equal("love_2", SpriteOf("PlayView/{LoveNumber}"));
        Assert.Equal("あと180秒", TextOf("PlayView/{LoveRecoverTime}"));
        Wait(2f);
        Click("PlayView/{Button_Love}");
        Wait(2f);
        Click("PlayView/{Button_Love}");
        Wait(0.1f);
        // Three uses at 10 points each give 30.
        Assert.Equal(30, GameData.Instance.TotalScore);
        // After three uses the counter hides and the button refuses taps.
        Assert.False(Shown("PlayView/{LoveNumber}"));
        Assert.False(Click("PlayView/{Button_Love}"));
        Assert.Equal(30, GameData.Instance.TotalScore);
        // Time since the first use is 0.1 + 2 + 2 + 0.1 + 170 = 174.2 seconds, so 5.8 remain,
        // shown rounded up as 6. The further 6 seconds pass 180, and one item comes back.
        Wait(170f);
        Assert.Equal(0, GameData.Instance.LoveItem);
        Assert.Equal("あと6秒", TextOf("PlayView/{LoveRecoverTime}"));
        Wait(6f);
        Assert.Equal(1, GameData.Instance.LoveItem);
        Assert.Equal("love_1", SpriteOf("PlayView/{LoveNumber}"));
        Assert.True(Click("PlayView/{Button_Love}"));
        Assert.Equal(40, GameData.Instance.TotalScore);
    }

    [Fact]
    public void LevelUp()
    {
        // Level 0 with 45 points: one catch worth 5 reaches the 50 needed, so the level rises at
        // once and PP_LEVEL_1 is stored.
        PlayFrom(0, 45);
        CatchOne();
        Assert.Equal(1, GameData.Instance.Level);
        Assert.Equal(1, PlayerPrefs.GetInt("PP_LEVEL_1"));
        // The level-up sequence: the character is centred after 0.3 s, becomes c1_0 with its sound
        // by 3.2 s, and the new day's diary opens between 3.2 and 4.8 s.
        Wait(0.3f);
        Assert.Equal(Vector3.zero, Find("PlayView/{Character}").transform.localPosition);
        Wait(2.9f);
        Assert.Equal("c1_0", TextureOf("PlayView/{Character}"));
        Assert.Contains("PlayOneShot se_levelup_effect", Output);
        Assert.False(Shown("DiaryView"));
        Wait(1.6f);
        Assert.True(Shown("DiaryView"));
        Assert.Equal("二日目", TextOf("DiaryView/{ContentScroll}/{Title}"));
        Assert.False(Shown("DiaryView/{Button_Left}"));
        Click("DiaryView/Button_MenuClose");
        // Closing the diary applies level 1's background, item textures and music, along with a
        // 120-point goal and the score reset to 0.
        Wait(0.1f);
        Assert.Equal("bg_1", TextureOf("PlayView/{Background}"));
        Assert.All(Points(), p => Assert.Equal("item_1", p.GetComponent<RawImage>().texture.name));
        Assert.Contains("Play bgm_1 (loop)", Output);
        Assert.Equal("0 / 120", TextOf("PlayView/{Score}"));
    }

    [Fact]
    public void Tutorial()
    {
        PlayFrom(0, 45);
        Wait(5f);
        // At level 0 one tutorial arrow sits among the points after five seconds; it is gone after
        // the catch that levels up.
        var arrows = Find("PlayView/{Points}").GetComponentsInChildren<TutorialArrow>();
        Assert.Single(arrows);
        CatchOne();
        Assert.Equal(1, GameData.Instance.Level);
        Assert.Empty(Find("PlayView/{Points}").GetComponentsInChildren<TutorialArrow>());
    }

    [Fact]
    public void ChooseEnding()
    {
        // Level 6 at 655 points: one catch reaches 660, and the ending choice opens in place of
        // the diary.
        PlayFrom(6, 655);
        CatchOne();
        Assert.True(Shown("EndingView"));
        Assert.False(Shown("DiaryView"));
        // Choosing the second ending moves to level 8 and stores PP_LEVEL_8; its character and its
        // diary follow within five seconds.
        Click("EndingView/Button_Ending2");
        Assert.False(Shown("EndingView"));
        Assert.Equal(8, GameData.Instance.Level);
        Assert.True(PlayerPrefs.HasKey("PP_LEVEL_8"));
        Wait(5f);
        Assert.Equal("c8_0", TextureOf("PlayView/{Character}"));
        Assert.True(Shown("DiaryView"));
        Assert.Equal(Scenario("scenario_8"), TextOf("DiaryView/{ContentScroll}/{Content}"));
    }

    [Fact]
    public void GameClear()
    {
        // Level 7 is recorded as reached before playing from it.
        PlayerPrefs.SetInt("PP_LEVEL_7", 1);
        // One catch takes level 7 from 1195 to 1200 and clears the game, showing the level-7
        // ending in the opening view.
        PlayFrom(7, 1195);
        CatchOne();
        Assert.Contains("Game clear", Output);
        Assert.True(Shown("OpeningView"));
        Assert.Equal(Scenario("scenario_7_ending"), TextOf("OpeningView/{Viewport}/{Content}"));
        Assert.Equal("bg_7_ending", TextureOf("OpeningView/{Decoration}"));
        // Within 18 seconds the ending closes and play restarts from level 0 with its 50-point
        // goal. The opening is marked unseen again, so the next launch shows it.
        Wait(18f);
        Assert.False(Shown("OpeningView"));
        Assert.Equal(0, GameData.Instance.Level);
        Assert.Equal(0, PlayerPrefs.GetInt("PP_LEVEL"));
        Assert.False(GameData.Instance.IsOpening);
        Assert.Equal("bg_0", TextureOf("PlayView/{Background}"));
        Assert.StartsWith("c0_", TextureOf("PlayView/{Character}"));
        Assert.Equal("0 / 50", TextOf("PlayView/{Score}"));
        Start();
        Click("TitleView/Button_Screen");
        Assert.True(Shown("OpeningView"));
    }

    [Fact]
    public void Menu()
    {
        Play();
        // Each entry pairs a menu button with the modal it opens. The loop unloads that modal
        // directly so each iteration starts from play.
        var opens = new[] { "Button_Diary:DiaryView", "Button_Help:HelpView", "Button_Term:TermView", "Button_Ending:EndingSelectView" };
        foreach (var open in opens)
        {
            Click("PlayView/Button_Menu");
            Assert.True(Shown("MenuView"));
            Click("MenuView/" + open.Split(':')[0]);
            Wait(0.1f);
            Assert.False(Shown("MenuView"));
            Assert.True(Shown(open.Split(':')[1]));
            ViewManager.Instance.UnloadModalView(open.Split(':')[1].Replace("View", string.Empty));
        }
        // Four rounds of two taps each give eight button sounds and two interstitials.
        Assert.Equal(2, Count("Ad shown: InterstitialAd"));
        Assert.Equal(8, Count("PlayOneShot se_button"));
        Click("PlayView/Button_Menu");
        Click("MenuView/Button_Review");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.app&hl=ja", Output);
        Click("MenuView/Button_Share");
        Assert.Contains("Share: text=\"\" url=https://play.google.com/store/apps/details?id=com.example.app&hl=ja", Output);
        Click("MenuView/Button_Item");
        // The item button writes Item on a line of its own.
        Assert.Contains(Environment.NewLine + "Item" + Environment.NewLine, Output);
        // Closing the menu after the review, share and item taps shows no ad, while a plain open
        // and close shows two more.
        Click("MenuView/Button_MenuClose");
        Assert.False(Shown("MenuView"));
        Assert.Equal(2, Count("Ad shown: InterstitialAd"));
        Click("PlayView/Button_Menu");
        Click("MenuView/Button_MenuClose");
        Assert.Equal(4, Count("Ad shown: InterstitialAd"));
    }

    [Fact]
    public void Diary()
    {
        // With levels 1 and 2 reached over two level-ups and play at level 2, the diary opens on
        // its third day.
        PlayerPrefs.SetInt("PP_LEVEL_1", 1);
        PlayerPrefs.SetInt("PP_LEVEL_2", 1);
        PlayerPrefs.SetInt("PP_LEVELUP_COUNT", 2);
        PlayFrom(2, 0);
        Click("PlayView/Button_Menu");
        Click("MenuView/Button_Diary");
        Assert.Equal("三日目", TextOf("DiaryView/{ContentScroll}/{Title}"));
        Assert.Equal(Scenario("scenario_2"), TextOf("DiaryView/{ContentScroll}/{Content}"));
        Assert.Equal("c2_0", TextureOf("DiaryView/{Character}"));
        Assert.Equal("進化度 28%", TextOf("DiaryView/{EvolutionProgress}"));
        // The latest page has only a left arrow. Paging back shows the right arrow, and reaching
        // the first day hides the left one.
        Assert.True(Shown("DiaryView/{Button_Left}"));
        Assert.False(Shown("DiaryView/{Button_Right}"));
        Click("DiaryView/{Button_Left}");
        Assert.Equal("二日目", TextOf("DiaryView/{ContentScroll}/{Title}"));
        Assert.True(Shown("DiaryView/{Button_Right}"));
        Click("DiaryView/{Button_Left}");
        Assert.Equal("はじめての日", TextOf("DiaryView/{ContentScroll}/{Title}"));
        Assert.False(Shown("DiaryView/{Button_Left}"));
        Click("DiaryView/Button_Twitter");
        Click("DiaryView/Button_Facebook");
        // Both share buttons log a Share line.
        Assert.Equal(2, Count("Share: "));
        Click("DiaryView/Button_MenuClose");
        Assert.False(Shown("DiaryView"));
        // No Error line is allowed. This also covers SendMessage calls that found no receiver,
        // since those log through Debug.LogError.
        Assert.DoesNotContain("Error:", Output);
    }

    [Fact]
    public void EndingList()
    {
        // Only PP_LEVEL_8 is set, so only the second ending is lit and tappable; Click gives false
        // for the locked ones.
        PlayerPrefs.SetInt("PP_LEVEL_8", 1);
        PlayFrom(3, 0);
        Click("PlayView/Button_Menu");
        Click("MenuView/Button_Ending");
        Assert.Equal("ending_on", SpriteOf("EndingSelectView/{Button_Ending2}"));
        Assert.Equal("ending_off", SpriteOf("EndingSelectView/{Button_Ending1}"));
        Assert.False(Click("EndingSelectView/{Button_Ending1}"));
        Assert.False(Click("EndingSelectView/{Button_Ending3}"));
        Assert.True(Click("EndingSelectView/{Button_Ending2}"));
        Assert.False(Shown("EndingSelectView"));
        Assert.True(Shown("OpeningView"));
        Assert.Equal(Scenario("scenario_8_ending"), TextOf("OpeningView/{Viewport}/{Content}"));
        Assert.Equal("bg_8_ending", TextureOf("OpeningView/{Decoration}"));
        // Watching an ending from the list leaves the current level at 3.
        Click("OpeningView/Button_MenuClose");
        Assert.False(Shown("OpeningView"));
        Assert.Equal(3, GameData.Instance.Level);
        Click("PlayView/Button_Menu");
        Click("MenuView/Button_Ending");
        Click("EndingSelectView/Button_MenuClose");
        Assert.False(Shown("EndingSelectView"));
    }

    [Fact]
    public void Help()
    {
        Play();
        Click("PlayView/Button_Menu");
        Click("MenuView/Button_Help");
        Wait(0.2f);
        var scroll = Find("HelpView/{Scroll}").GetComponent<ScrollRect>();
        Func<string> dots = () => string.Join(",", Find("HelpView/Dots").GetComponentsInChildren<Image>().Select(i => i.sprite.name));
        // The help view has three pages with one dot each, and the current dot follows the page.
        Assert.Equal("dot_current,dot,dot", dots());
        Assert.False(Shown("HelpView/{Button_Left}"));
        Click("HelpView/{Button_Right}");
        Wait(0.5f);
        Assert.Equal("dot,dot_current,dot", dots());
        // The three pages sit at horizontal positions 0, 0.5 and 1.
        Assert.Equal(0.5f, scroll.horizontalNormalizedPosition, 3);
        Assert.True(Shown("HelpView/{Button_Left}"));
        Click("HelpView/{Button_Right}");
        Wait(0.5f);
        Assert.Equal("dot,dot,dot_current", dots());
        Assert.False(Shown("HelpView/{Button_Right}"));
        Click("HelpView/{Button_Left}");
        Wait(0.5f);
        Assert.Equal("dot,dot_current,dot", dots());
        // A swipe ending at 0.2 snaps to the nearest page, which is 0 rather than 0.5.
        Engine.Swipe(scroll, 0.2f);
        Wait(0.5f);
        Assert.Equal(0f, scroll.horizontalNormalizedPosition, 3);
        Assert.Equal("dot_current,dot,dot", dots());
        Assert.False(Shown("HelpView/{Button_Left}"));
        Click("HelpView/Button_MenuClose");
        Assert.False(Shown("HelpView"));
    }

    [Fact]
    public void Terms()
    {
        Play();
        Click("PlayView/Button_Menu");
        Click("MenuView/Button_Term");
        // The Japanese terms text; TitleLanguage checks the English one.
        Assert.Equal("利用規約：このゲームは遊びのためのものです。", TextOf("TermView/Label"));
        Click("TermView/Button_TermClose");
        Assert.False(Shown("TermView"));
    }

    [Fact]
    public void Review()
    {
        Play();
        Click("PlayView/Button_Review");
        Assert.True(Shown("ReviewView"));
        // Yes opens the store page and leaves the dialog up, while No and Close each dismiss it.
        Click("ReviewView/Button_Yes");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.dorlavo.cat&hl=ja", Output);
        Assert.True(Shown("ReviewView"));
        Click("ReviewView/Button_No");
        Assert.False(Shown("ReviewView"));
        Click("PlayView/Button_Review");
        Click("ReviewView/Button_Close");
        Assert.False(Shown("ReviewView"));
        // Four button sounds are expected across these taps.
        Assert.Equal(4, Count("PlayOneShot se_button"));
    }

    [Fact]
    public void ScenarioView()
    {
        // At level 4 the scenario modal, opened directly, titles the fifth day and shows
        // scenario_4.
        PlayFrom(4, 0);
        ViewManager.Instance.LoadModalView("Scenario");
        Assert.Equal("五日目", TextOf("ScenarioView/{ContentScroll}/{Title}"));
        Assert.Equal(Scenario("scenario_4"), TextOf("ScenarioView/{ContentScroll}/{Content}"));
        Click("ScenarioView/Button_MenuClose");
        Assert.False(Shown("ScenarioView"));
    }

    [Fact]
    public void SaveResumeOffline()
    {
        Play();
        // 10.5 seconds give three points (one at start, then one every five seconds). One love use
        // leaves two items and 10 points.
        Wait(10.5f);
        Click("PlayView/{Button_Love}");
        // Pausing writes these counts to PlayerPrefs.
        Engine.Pause(true);
        Assert.Equal(3, PlayerPrefs.GetInt("PP_POINT_COUNT"));
        Assert.Equal(2, PlayerPrefs.GetInt("PP_LOVE_COUNT"));
        Assert.Equal(10, PlayerPrefs.GetInt("PP_TOTAL_SCORE"));
        // Resuming brings the points to four, and the points on screen match GameData's list.
        Engine.Pause(false);
        Assert.Equal(4, GameData.Instance.Points.Count(p => p != null));
        Assert.Equal(GameData.Instance.Points.Count(p => p != null), Points().Length);
        Engine.Quit();
        Assert.Equal(2, PlayerPrefs.GetInt("PP_LOVE_COUNT"));
        Assert.Equal(10, PlayerPrefs.GetInt("PP_TOTAL_SCORE"));
        // Stores three points and a save time 11 seconds ago; one second is 10,000,000 ticks of
        // 100 ns.
        PlayerPrefs.SetInt("PP_POINT_COUNT", 3);
        PlayerPrefs.SetString("PP_TICKS", (DateTime.UtcNow.Ticks - TimeSpan.TicksPerSecond * 11).ToString());
        Start();
        // The relaunch adds offline progress: 11 seconds add two points to the stored three, and
        // love recovery drops from 180 to 169. Items and score stay as saved.
        Assert.Equal(5, GameData.Instance.Points.Count(p => p != null));
        Assert.Equal(2, GameData.Instance.LoveItem);
        Assert.Equal(169f, GameData.Instance.LoveItemRecoverTime);
        Assert.Equal(10, GameData.Instance.TotalScore);
        Play();
        // Entering play adds one more point, making six.
        Assert.Equal(6, Points().Length);
    }

    [Fact]
    public void Music()
    {
        GameSystem.Instance.PlayBgm("bgm_3");
        Wait(0.1f);
        // Requesting the track that is already playing does not restart it and logs a notice;
        // after a stop, the same name plays again.
        GameSystem.Instance.PlayBgm("bgm_3");
        Wait(0.1f);
        Assert.Equal(1, Count("Audio GameSystem#0: Play bgm_3 (loop)"));
        Assert.Contains("Requested bgm is same", Output);
        GameSystem.Instance.StopBgm();
        Assert.Contains("Audio GameSystem#0: Stop bgm_3", Output);
        GameSystem.Instance.PlayBgm("bgm_3");
        Wait(0.1f);
        Assert.Equal(2, Count("Play bgm_3"));
    }

    [Fact]
    public void SoundEffects()
    {
        var audio = GameSystem.Instance.GetService<AudioService>();
        // Effects take three audio sources in turn: se_item gets #0, se_love #1, se_button #2, and
        // se_levelup_effect wraps back to #0. The unknown name takes no source and logs nothing,
        // or se_button would land on #0.
        foreach (var name in new[] { "se_item", "se_love", "missing", "se_button", "se_levelup_effect" })
        {
            audio.Play(name);
        }
        Assert.Contains("AudioService#0: PlayOneShot se_item", Output);
        Assert.Contains("AudioService#1: PlayOneShot se_love", Output);
        Assert.Contains("AudioService#2: PlayOneShot se_button", Output);
        Assert.Contains("AudioService#0: PlayOneShot se_levelup_effect", Output);
        Assert.DoesNotContain("missing", Output);
    }

    [Fact]
    public void AdsAtStart()
    {
        Assert.Contains("Banner_OnAdLoaded", Output);
        Assert.Contains("Interstitial_OnAdLoaded", Output);
        // LoadError makes ad loads fail with that message; the earlier launch has already logged
        // one interstitial load.
        AdService.LoadError = "no fill";
        Start();
        Assert.Contains("Interstitial_OnAdFailedToLoad Message : no fill", Output);
        Assert.Contains("RewardBasedVideo_OnAdFailedToLoad Message : no fill", Output);
        AdService.LoadError = null;
        // The retry after the failure loads between 4.5 and 5.1 seconds: a count of one is the
        // launch's load, and two includes the retry's.
        Wait(4.5f);
        Assert.Equal(1, Count("Interstitial_OnAdLoaded"));
        Wait(0.6f);
        Assert.Equal(2, Count("Interstitial_OnAdLoaded"));
    }

    [Fact]
    public void CatchPacing()
    {
        // Eight stored points give enough to catch. Nine catches show no ad, and the tenth shows
        // one.
        PlayerPrefs.SetInt("PP_POINT_COUNT", 8);
        PlayFrom(3, 0);
        for (int i = 0; i < 9; i++)
        {
            CatchOne();
        }
        Assert.DoesNotContain("ShowAd", Output);
        CatchOne();
        Assert.Equal(1, Count("ShowAd"));
    }
}
