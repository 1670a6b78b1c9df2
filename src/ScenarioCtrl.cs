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
        // Level 2 gives "<ResourcePath>/scenario_2", so the text follows the current language.
        var path = string.Format("{0}/{1}", Localization.ResourcePath, filename);
        var text = Resources.Load<TextAsset>(path);
        ScenarioParser data = new ScenarioParser(text.text);
        this.GetBindingObject<Text>("Title").text = data.Title;
        this.GetBindingObject<Text>("Content").text = data.Content;
        // (1, 1) scrolls to the top-left, so each scenario starts at its beginning.
        this.GetBindingObject<ScrollRect>("ContentScroll").normalizedPosition = Vector2.one;
        // UnloadAssetの意味
        // @see https://docs.unity3d.com/jp/current/ScriptReference/Resources.UnloadAsset.html
        Resources.UnloadAsset(text);
    }

    #region クローズ処理

    void OnMenuCloseClick()
    {
        ViewManager.Instance.UnloadModalView("Scenario");
        GameSystem.Instance.GetService<AudioService>().Play("se_button");
    }

    #endregion
}
