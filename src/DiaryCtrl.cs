/*
 * Diary modal that shows one unlocked scenario at a time. OnActive reads optional settings from a
 * dictionary, collects unlocked diary numbers 0–9 from the PP_LEVEL_n PlayerPrefs keys, and picks
 * the entry that matches the current level or a forced specificNumber. It passes that entry to
 * LoadScenario, which fills the title, body and character image from Resources and sets arrow
 * visibility. The left and right handlers move selectIndex through releaseDiaryList. Closing can
 * notify a target object with OnDialogClose.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class DiaryCtrl : BaseCtrl
{
	/// <summary>
	/// When true, both navigation arrows stay hidden.
	/// </summary>
	private bool isScenarioMode;
	private GameObject dialogFinishTarget;
	
	/// <summary>
	/// Ascending, because OnActive scans 0..9 in order. The first and last checks in LoadScenario
	/// rely on that order.
	/// </summary>
	private List<int> releaseDiaryList = new List<int>();
	/// <summary>
	/// Index into releaseDiaryList, not a diary number.
	/// </summary>
	private int selectIndex;
	/// <summary>
	/// -1 means no forced entry.
	/// </summary>
	private int specificNumber = -1;
	/// <summary>
	/// Not reset in OnActive, so reopening on the same number skips reloading the content.
	/// </summary>
	private int currentNumber = -1;

	public override void OnActive (object data)
	{
		base.OnActive (data);
		this.isScenarioMode = false;
		this.dialogFinishTarget = null;
		this.specificNumber = -1;
		if (data != null && data is Dictionary<string, object>)
		{
			// The "scenario" key is read whenever any dictionary is passed, so callers passing a
			// dictionary must include it.
			this.isScenarioMode = (bool)(data as Dictionary<string, object>)["scenario"];
			if ((data as Dictionary<string, object>).ContainsKey("target"))
			{
				this.dialogFinishTarget = (GameObject)(data as Dictionary<string, object>)["target"];
			}
			if ((data as Dictionary<string, object>).ContainsKey("specificNumber"))
			{
				this.specificNumber = (int)(data as Dictionary<string, object>)["specificNumber"];
			}
		}

		releaseDiaryList.Clear();
		for(int i = 0; i < 10; i++)
		{
			// GameData's constructor sets PP_LEVEL_0, so entry 0 is listed once GameData exists.
			bool exists = PlayerPrefs.HasKey(string.Format("PP_LEVEL_{0}", i));
			if (exists)
			{
				releaseDiaryList.Add(i);
			}
		}

		Debug.Log("isScenarioMode : " + isScenarioMode);

		this.GetBindingObject<ScrollRect>("ContentScroll").normalizedPosition = Vector2.one;
		
		// ラストが表示されているときは、矢印は表示しない
		this.GetBindingObject<Button>("Button_Left").gameObject.SetActive(!this.isScenarioMode);
		this.GetBindingObject<Button>("Button_Right").gameObject.SetActive(!this.isScenarioMode);

		for(int i = 0; i < releaseDiaryList.Count; i++)
		{
			// If no entry equals the current Level, selectIndex keeps its previous value (0 on
			// first open).
			if (releaseDiaryList[i] == GameData.Instance.Level)
			{
				selectIndex = i;
				break;
			}
		}
		int next = this.releaseDiaryList[selectIndex];
		// The forced number only changes what is shown. selectIndex stays on the level's entry, so
		// arrows navigate from there.
		if (this.specificNumber > -1) { next = this.specificNumber; }

		LoadScenario(next);

		// Example: LevelUpCount 3 gives 3 / 7 * 100 = 42.86, floored to 42, so the text reads
		// "<EVOLVE> 42%". The value is capped at 100.
		float rate = GameData.Instance.LevelUpCount / 7f * 100f;
		var text = this.GetBindingObject<Text>("EvolutionProgress");
		text.text = string.Format("{0} {1}%", Localization.Get("EVOLVE"), Mathf.Min(100, Mathf.FloorToInt(rate)));
	}
	
	private void LoadScenario(int number)
	{
		// Arrow visibility is set before the same-number early return, so it updates even when the
		// content does not reload.
		bool isFirst = this.releaseDiaryList[0] == number;
		bool isLast = this.releaseDiaryList[this.releaseDiaryList.Count-1] == number;
		this.GetBindingObject<Button>("Button_Left").gameObject.SetActive(!isFirst && !this.isScenarioMode);
		this.GetBindingObject<Button>("Button_Right").gameObject.SetActive(!isLast && !this.isScenarioMode);

		if (currentNumber == number)
		{
			Debug.Log("同じシナリオ");
			return;
		}
		currentNumber = number;

		string filename = string.Format("scenario_{0}", number);
		string path = string.Format("{0}/{1}", Localization.ResourcePath, filename);
		var textAsset = Resources.Load<TextAsset>(path);
		var parser = new ScenarioParser(textAsset.text);
		
		var title = this.GetBindingObject<Text>("Title");
		title.text = parser.Title;
		
		var content = this.GetBindingObject<Text>("Content");
		content.text = parser.Content;

		var rawImage = this.GetBindingObject<RawImage>("Character");
		// For number 3 the path is "Characters/c3_0".
		rawImage.texture = Resources.Load<Texture2D>(string.Format("Characters/c{0:D}_0", number));
		rawImage.SetNativeSize();

		this.GetBindingObject<ScrollRect>("ContentScroll").normalizedPosition = Vector2.one;

		// The text asset is released after parsing. Its strings have already been copied into the
		// UI.
		Resources.UnloadAsset(textAsset);		
	}

	/// <summary>
	/// An optional file is read from streaming assets with WWW and written into the temporary cache
	/// to get a real file path. The handlers here pass no file, so only empty text and the store
	/// link are shared.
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

	private void OnTwitterClick()
	{
		StartCoroutine(this.Share());
	}

	private void OnFacebookClick()
	{
		StartCoroutine(this.Share());
	}

	private void OnMenuCloseClick()
	{
		// The modal is unloaded before the optional target is told the dialog closed.
		ViewManager.Instance.UnloadModalView("Diary");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
		if (this.dialogFinishTarget != null)
		{
			this.dialogFinishTarget.SendMessage("OnDialogClose");
		}
	}

	private void OnLeftClick()
	{
		// Clamped at 0, so pressing left on the first entry reloads the same entry, which
		// LoadScenario skips.
		selectIndex = Mathf.Max(0, selectIndex - 1);
		LoadScenario(releaseDiaryList[selectIndex]);
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
	}
	
	private void OnRightClick()
	{
		// Clamped to the last index, mirroring OnLeftClick.
		selectIndex = Mathf.Min(releaseDiaryList.Count - 1, selectIndex + 1);
		LoadScenario(releaseDiaryList[selectIndex]);
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
	}
}
