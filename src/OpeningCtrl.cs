/*
 * Auto-scrolling text view used both for the opening and for endings. OnActive reads isOpening,
 * target, filename and bgFilename from the passed dictionary, loads the scenario text and
 * background, and starts scrolling. Update moves the text upward until it has fully passed, then
 * after two seconds closes itself through the same path as the close button. Closing tells the
 * target OnOpeningClose and marks the opening done, or sends OnEndingClose.
 */
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

public class OpeningCtrl : BaseCtrl
{
	private Text content;
	private bool scrolling;
	/// <summary>
	/// Starts at minus the viewport height, so the text begins just below the visible area and
	/// rises into view.
	/// </summary>
	private float scrollOffset;
	private float contentHeight;
	private bool isOpening;
	private GameObject dialogFinishTarget;
	public override void OnActive (object data)
	{
		base.OnActive (data);

		isOpening = (bool)((data as Dictionary<string, object>)["isOpening"]);
		dialogFinishTarget = (GameObject)((data as Dictionary<string, object>)["target"]);
		string filename = (string)((data as Dictionary<string, object>)["filename"]);
		LoadScenario(filename);

		
		string bgFilename = (string)((data as Dictionary<string, object>)["bgFilename"]);
		var img = this.GetBindingObject<RawImage>("Decoration");
		string bgTextureFilename = string.Format("Backgrounds/{0}", bgFilename);
		img.texture = Resources.Load(bgTextureFilename) as Texture;
	}

	private void Update()
	{
		if (!scrolling) return;

		scrollOffset += Time.deltaTime * Setting.OpeningSpeed;
		content.rectTransform.anchoredPosition = new Vector2(0, scrollOffset);
		// The height is reread every frame before it is compared with the offset.
		contentHeight = content.rectTransform.rect.height;
		// Scrolling stops once the offset reaches the text's height, when the text has moved past
		// the top.
		if (scrollOffset >= contentHeight)
		{
			scrolling = false;
			
			StartCoroutine(StartFinishScroll());
		}
	}
	
	private void LoadScenario(string filename)
	{
		string path = string.Format("{0}/{1}", Localization.ResourcePath, filename);
		var textAsset = Resources.Load<TextAsset>(path);
		var parser = new ScenarioParser(textAsset.text);
		
		// Example: a 600-unit viewport puts the text at y = -600 first.
		scrollOffset = -this.GetBindingObject<RectTransform>("Viewport").rect.height;
		content = this.GetBindingObject<Text>("Content");
		content.text = parser.Content;
		content.rectTransform.anchoredPosition = new Vector2(0, scrollOffset);

		Resources.UnloadAsset(textAsset);

		scrolling = true;

	}
	
	private void OnMenuCloseClick()
	{
		ViewManager.Instance.UnloadModalView("Opening");

		// Only the opening path records that the opening finished.
		if (isOpening)
		{
			dialogFinishTarget.SendMessage("OnOpeningClose");
			GameData.Instance.FinishOpening();
		}
		else
		{
			dialogFinishTarget.SendMessage("OnEndingClose");

		}
	}

	private IEnumerator StartFinishScroll()
	{
		yield return new WaitForSeconds(2f);
		this.OnMenuCloseClick();

		yield break;
	}
}
