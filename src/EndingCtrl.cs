/*
 * Ending chooser. Each of its three buttons plays a click sound and calls GameData.Ending with
 * level 7, 8 or 9. That call unlocks the diary entry for that level and raises OnSelectEnding. The
 * button then closes the Ending modal.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndingCtrl : BaseCtrl
{
	private void OnEnding1Click()
	{
		Debug.Log("ending1");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
		// 進化ルート
		GameData.Instance.Ending(7);
		ViewManager.Instance.UnloadModalView("Ending");
	}

	private void OnEnding2Click()
	{
		Debug.Log("ending2");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
		// 通常ルート
		GameData.Instance.Ending(8);
		ViewManager.Instance.UnloadModalView("Ending");
	}

	private void OnEnding3Click()
	{
		Debug.Log("ending3");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
		// 退化ルート
		GameData.Instance.Ending(9);
		ViewManager.Instance.UnloadModalView("Ending");
	}

}
