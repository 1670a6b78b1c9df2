/*
 * Runs the title screen: a click loads the Play view, reset wipes PlayerPrefs and GameData and
 * reloads scene 0 after one second, the language button toggles English and Japanese, and two
 * buttons show ads.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using GoogleMobileAds.Api;
using UnityEngine.UI;

public class TitleCtrl : BaseCtrl
{
    #region 初期化
    void Start()
    {
        this.UpdateLangDisplay();
    }

    void OnScreenClick()
    {
        ViewManager.Instance.LoadView("Play");
    }
    #endregion
    #region リセット処理

    void OnResetClick()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        GameData.Restart();
        Debug.Log("Reset data");
        StartCoroutine(this.StartRestart());
    }

    IEnumerator StartRestart()
    {
        yield return new WaitForSeconds(1);
        SceneManager.LoadScene(0);
    }
    
    void OnLangClick()
    {
        // English switches to Japanese, and any other language switches to English; the button
        // label then shows the new CurrentLanguage.
        if (Localization.CurrentLanguage == "English")
        {
            Localization.Change(SystemLanguage.Japanese);
        }
        else
        {
            Localization.Change(SystemLanguage.English);
        }
        UpdateLangDisplay();
    }

    void OnAdClick()
    {
        AdManager.Instance.ShowInterstitial();
    }

    void OnAdRewardClick()
    {
        AdManager.Instance.ShowRewardMoview();
    }

    void UpdateLangDisplay()
    {
        var button = this.GetButtonObject("Lang");
        var text = button.GetComponentInChildren<Text>();
        text.text = Localization.CurrentLanguage;
    }
    #endregion
}
