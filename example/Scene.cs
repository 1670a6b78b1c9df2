// The scene that Unity would load, built in code: the objects the game's scripts find by name,
// with the serialized values they read. Art and sound the scene refers to are blank placeholders.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the scene in code; Program hands Build to Engine.LoadScene, which calls it with its
/// loading flag set and, once it returns, runs Awake and OnEnable over the new roots.
/// </summary>
public static class Scene
{
    /// <summary>
    /// The root objects are made in this order: GameSystem, AudioService, AdManager, then
    /// ViewManager. Engine.Roots keeps that order, so Awake, OnEnable, Start, Update and Host.Look
    /// all visit them in this sequence.
    /// </summary>
    public static void Build()
    {
        new GameObject("GameSystem", typeof(AudioSource), typeof(GameSystem));
        var audioService = new GameObject("AudioService", typeof(AudioService));
        // The four clips are stored in seItems in the listed order. They carry only a name.
        Serialize(audioService.GetComponent<AudioService>(), "seItems",
            new[] { "se_item", "se_love", "se_button", "se_levelup_effect" }.Select(n => new AudioClip { name = n }).ToArray());
        new GameObject("AdManager", typeof(AdManager));
        // Every view below is made as a child of this ViewManager transform.
        var views = new GameObject("ViewManager", typeof(RectTransform), typeof(ViewManager)).transform;

        var title = Ui("TitleView", views, typeof(TitleCtrl));
        Buttons(title, "Button_Screen", "Button_Reset", "Button_Ad", "Button_AdReward");
        // Buttons returns the last button it makes, so this Text becomes a child of Button_Lang.
        // Its path is ViewManager/TitleView/Button_Lang/Text.
        Ui("Text", Buttons(title, "Button_Lang"), typeof(Text));

        var play = Ui("PlayView", views, typeof(PlayCtrl));
        Serialize(play.GetComponent<PlayCtrl>(), "loveNumbers", Sprites("love_1", "love_2", "love_3"));
        Ui("{Background}", play, typeof(RawImage));
        // Ui("{Points}", play) makes an object that has only a RectTransform. Template, carrying
        // RawImage, Button and Point, hangs beneath it.
        Ui("Template", Ui("{Points}", play), typeof(RawImage), typeof(Button), typeof(Point));
        Ui("{Character}", play, typeof(RawImage), typeof(Character));
        Ui("{Exp}", play, typeof(Image));
        Ui("{Score}", play, typeof(Text));
        Ui("{LoveNumber}", play, typeof(Image));
        Ui("{LoveRecoverTime}", play, typeof(Text));
        Buttons(play, "{Button_Love}", "Button_Menu", "Button_Review");

        var menu = Ui("MenuView", views, typeof(MenuCtrl));
        Buttons(menu, "Button_Diary", "Button_Ending", "Button_Help", "Button_Term", "Button_Review", "Button_Share", "Button_Item", "Button_MenuClose");

        var diary = Ui("DiaryView", views, typeof(DiaryCtrl));
        // The {Title} and {Content} texts are direct children of the scroll view object.
        var diaryScroll = Ui("{ContentScroll}", diary, typeof(ScrollRect));
        Ui("{Title}", diaryScroll, typeof(Text));
        Ui("{Content}", diaryScroll, typeof(Text));
        Ui("{Character}", diary, typeof(RawImage));
        Ui("{EvolutionProgress}", diary, typeof(Text));
        Buttons(diary, "{Button_Left}", "{Button_Right}", "Button_Twitter", "Button_Facebook", "Button_MenuClose");

        var ending = Ui("EndingView", views, typeof(EndingCtrl));
        Buttons(ending, "Button_Ending1", "Button_Ending2", "Button_Ending3");

        var endingSelect = Ui("EndingSelectView", views, typeof(EndingSelectCtrl));
        // Index 0 is the "on" sprite and index 1 is the "off" sprite, matching imageOn and
        // imageOff.
        var onOff = Sprites("ending_on", "ending_off");
        Serialize(endingSelect.GetComponent<EndingSelectCtrl>(), "imageOn", onOff[0]);
        Serialize(endingSelect.GetComponent<EndingSelectCtrl>(), "imageOff", onOff[1]);
        Buttons(endingSelect, "{Button_Ending1}", "{Button_Ending2}", "{Button_Ending3}", "Button_MenuClose");

        var help = Ui("HelpView", views, typeof(HelpCtrl));
        var helpScroll = Ui("{Scroll}", help, typeof(ScrollRect), typeof(CenterOnChild));
        var helpContent = Ui("Content", helpScroll);
        // The ScrollRect's content is set by hand here. The cast works because Ui gives every
        // object a RectTransform.
        helpScroll.GetComponent<ScrollRect>().content = (RectTransform)helpContent;
        // The help scroll content starts with a single cell, which shows the sprite help_0.
        Ui("{Cell}", helpContent, typeof(Image)).GetComponent<Image>().sprite = Sprites("help_0")[0];
        Ui("{Dot}", Ui("Dots", help), typeof(Image));
        Buttons(help, "{Button_Left}", "{Button_Right}", "Button_MenuClose");

        var opening = Ui("OpeningView", views, typeof(OpeningCtrl));
        Ui("{Decoration}", opening, typeof(RawImage));
        var viewport = (RectTransform)Ui("{Viewport}", opening);
        // The viewport and its {Content} text are both 640 by 960.
        viewport.sizeDelta = new Vector2(640f, 960f);
        ((RectTransform)Ui("{Content}", viewport, typeof(Text))).sizeDelta = new Vector2(640f, 960f);
        Buttons(opening, "Button_MenuClose");

        var review = Ui("ReviewView", views, typeof(ReviewCtrl));
        Buttons(review, "Button_Yes", "Button_No", "Button_Close");

        var scenario = Ui("ScenarioView", views, typeof(ScenarioCtrl));
        var scenarioScroll = Ui("{ContentScroll}", scenario, typeof(ScrollRect));
        Ui("{Title}", scenarioScroll, typeof(Text));
        Ui("{Content}", scenarioScroll, typeof(Text));
        Buttons(scenario, "Button_MenuClose");

        var term = Ui("TermView", views, typeof(TermCtrl));
        // The label's keyword is set to TERM through the same reflection step the other serialized
        // values use.
        Serialize(Ui("Label", term, typeof(Text), typeof(LocalizeText)).GetComponent<LocalizeText>(), "keyword", "TERM");
        Buttons(term, "Button_TermClose");
    }

    /// <summary>
    /// Makes a child of parent with a RectTransform plus the given components, in that order.
    /// Passing false to SetParent keeps the new object's local position, rotation and scale instead
    /// of its world ones.
    /// </summary>
    private static Transform Ui(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    /// <summary>
    /// Buttons carry an Image, as Unity's do; returns the last one.
    /// </summary>
    private static Transform Buttons(Transform parent, params string[] names)
    {
        // Each name becomes an Image-and-Button object under parent, made in the order given.
        // Calling this with no names makes Last throw InvalidOperationException.
        return names.Select(n => Ui(n, parent, typeof(Image), typeof(Button))).ToArray().Last();
    }

    private static Sprite[] Sprites(params string[] names)
    {
        // Each sprite carries only a name and no texture, which is enough for Look to print it.
        return names.Select(n => new Sprite { name = n }).ToArray();
    }

    /// <summary>
    /// Sets a serialized field, private ones too, as Unity's scene loader does.
    /// </summary>
    private static void Serialize(object component, string field, object value)
    {
        // GetField does not find private fields declared on a base class. When the field is not
        // found, GetField returns null and SetValue then throws NullReferenceException, which
        // stops Build.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
    }
}
