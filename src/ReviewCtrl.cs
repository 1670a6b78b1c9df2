/*
 * Handles the review prompt: Yes opens Setting.ReviewUrl, while No and Close both play the button
 * sound and unload the Review modal.
 */
using UnityEngine;

public class ReviewCtrl : BaseCtrl
{
    #region 評価

    void OnYesClick()
    {
        Application.OpenURL(Setting.ReviewUrl);
    }

    void OnNoClick()
    {
        GameSystem.Instance.GetService<AudioService>().Play("se_button");
        ViewManager.Instance.UnloadModalView("Review");
    }

    void OnCloseClick()
    {
        this.OnNoClick();
    }
    #endregion
}
