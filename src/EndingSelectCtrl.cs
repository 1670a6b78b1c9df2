/*
 * Replay menu for endings already reached. OnActive enables each of three buttons only if its
 * PP_LEVEL_7/8/9 key exists and swaps its sprite to match. Picking one opens the Opening view in
 * ending mode with that ending's scenario and background, passing this object as the callback
 * target, and closes this menu.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class EndingSelectCtrl : BaseCtrl
{
	[SerializeField]
	private Sprite imageOn;

	[SerializeField]
	private Sprite imageOff;
	
	public override void OnActive (object data)
	{
		base.OnActive (data);
		SetupButton("Button_Ending1", UnityEngine.PlayerPrefs.HasKey(string.Format("PP_LEVEL_{0}", 7)));
		SetupButton("Button_Ending2", UnityEngine.PlayerPrefs.HasKey(string.Format("PP_LEVEL_{0}", 8)));
		SetupButton("Button_Ending3", UnityEngine.PlayerPrefs.HasKey(string.Format("PP_LEVEL_{0}", 9)));
	}
	
	private void SetupButton(string key, bool enabled)
	{
		this.GetBindingObject<Button>(key).interactable = enabled;
		// Uses the same key as the Button, so the button's own Image is reskinned.
		this.GetBindingObject<Image>(key).sprite = enabled ? imageOn : imageOff;
	}
	
	private void Select(int number)
	{
		string filename = "scenario_" + number + "_ending";
		string bgFilename = "bg_" + number + "_ending";
		// For 8 this loads scenario_8_ending and bg_8_ending. isOpening false makes OpeningCtrl
		// send OnEndingClose to the target.
		ViewManager.Instance.LoadModalView("Opening", new Dictionary<string, object>() { { "filename", filename }, { "target", this.gameObject }, { "bgFilename", bgFilename }, { "isOpening", false} });
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
		ViewManager.Instance.UnloadModalView("EndingSelect");
	}

	private void OnEnding1Click()
	{
		Select(7);
	}

	private void OnEnding2Click()
	{
		Select(8);
	}

	private void OnEnding3Click()
	{
		Select(9);
	}

	private void OnMenuCloseClick()
	{
		ViewManager.Instance.UnloadModalView("EndingSelect");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
	}

}
