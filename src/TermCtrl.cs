/*
 * Unloads the Term modal and plays the button sound when its close button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class TermCtrl : BaseCtrl
{
    #region 遊び方クローズ処理
    void OnTermCloseClick()
    {
        ViewManager.Instance.UnloadModalView("Term");
        GameSystem.Instance.GetService<AudioService>().Play("se_button");
    }
    #endregion
}
