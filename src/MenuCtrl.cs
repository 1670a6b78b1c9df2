/*
 * Main menu modal. Opening and closing it each count down a counter and show an interstitial ad
 * every second time. Most other buttons close the menu and open the Diary, EndingSelect, Term or
 * Help view. The remaining buttons open the store page, share the store link, or only log.
 */
using UnityEngine;
using System.Collections;

public class MenuCtrl : BaseCtrl
{
	/// <summary>
	/// Starting at 2, the first open decrements to 1 (1 % 2 is 1, no ad). The second decrements to
	/// 0, shows an ad and resets to 2, so ads come on the 2nd, 4th and later even-numbered opens.
	/// The counter lives on this instance.
	/// </summary>
	private int openInterstitialCount = 2;
	/// <summary>
	/// Same every-second-time pattern as the open counter, applied to closes.
	/// </summary>
	private int closeInterstitialCount = 2;

	public override void OnActive ( object data )
	{
		base.OnActive (data);

		// 広告表示
		if ((--openInterstitialCount) % 2 == 0)
		{
			ShowInterstitial();
			openInterstitialCount = 2;
		}
	}

	/// <summary>
	/// Same sharing routine as in DiaryCtrl. With no file name it shares empty text plus the store
	/// link.
	/// </summary>
	private IEnumerator Share(string fileName = null)
	{
		string path = null;
		if (fileName != null)
		{
			var p = Application.streamingAssetsPath + "/" + fileName;
			var www = new WWW(p);
			yield return www;

			var tempPath = Application.temporaryCachePath + "/" + fileName;
			System.IO.File.WriteAllBytes(tempPath, www.bytes);
			path = tempPath;
		}

		SocialConnector.SocialConnector.Share(
			string.Empty,
			"https://play.google.com/store/apps/details?id=com.example.app&hl=ja",
			path
			);

		yield break;
	}

	private void OnMenuCloseClick()
	{
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
		ViewManager.Instance.UnloadModalView("Menu");

		// Counted after the menu is unloaded, so the ad follows the close.
		if ((--closeInterstitialCount) % 2 == 0)
		{
			ShowInterstitial();
			closeInterstitialCount = 2;
		}
	}

	private void ShowInterstitial()
	{
		AdManager.Instance.ShowInterstitial();
	}
	
	private void OnItemClick()
	{
		Debug.Log("Item");
	}
	
	private void OnDiaryClick()
	{
		// The menu is removed before the next modal is loaded.
		ViewManager.Instance.UnloadModalView("Menu");
		ViewManager.Instance.LoadModalView("Diary");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
	}
	
	private void OnEndingClick()
	{
		ViewManager.Instance.UnloadModalView("Menu");
		ViewManager.Instance.LoadModalView("EndingSelect");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
	}
	
	private void OnTermClick()
	{
		ViewManager.Instance.UnloadModalView("Menu");
		ViewManager.Instance.LoadModalView("Term");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
	}

	private void OnReviewClick()
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.app&hl=ja");
	}
	
	
	private void OnShareClick()
	{
		StartCoroutine(this.Share());
	}
	
	private void OnHelpClick()
	{
		ViewManager.Instance.UnloadModalView("Menu");
		ViewManager.Instance.LoadModalView("Help");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
	}
}
