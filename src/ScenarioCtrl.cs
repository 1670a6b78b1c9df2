/*
 * Shows the scenario for the current level: on activation it loads the localized scenario_{level}
 * text asset, parses it into the Title and Content texts and scrolls to the start.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScenarioCtrl : BaseCtrl
{
    public override void OnActive(object data)
    {
        base.OnActive(data);
        LoadScenario(GameData.Instance.Level);
    }

    void LoadScenario(int number)
    {
        var filename = string.Format("scenario_{0}", number);
        var path = string.Format("{0}/{1}", Localization.ResourcePath, filename);
        var textAsset = Resources.Load<TextAsset>(path);
        ScenarioParser parser = new ScenarioParser(textAsset.text);
        this.GetBindingObject<Text>("Title").text = parser.Title;
        this.GetBindingObject<Text>("Content").text = parser.Content;
        // A normalized position of (1,1) puts the scroll view at its top-left, so reading starts
        // at the beginning.
        this.GetBindingObject<ScrollRect>("ContentScroll").normalizedPosition = Vector2.one;
        // UnloadAssetの意味
        // @see https://docs.unity3d.com/jp/current/ScriptReference/Resources.UnloadAsset.html
        Resources.UnloadAsset(textAsset);
    }

    #region クローズ処理

    void OnMenuCloseClick()
    {
        ViewManager.Instance.UnloadModalView("Scenario");
        GameSystem.Instance.GetService<AudioService>().Play("se_button");
    }

    #endregion
}
