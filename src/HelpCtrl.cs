/*
 * Paged help modal. Start clones the bound Cell page and Dot indicator to build PageCount pages.
 * Clones load help_1, help_2 and so on, while page 0 keeps its authored sprite. Page changes go
 * through a CenterOnChild scroller, and when it reports a finished change the arrows and the
 * highlighted dot are updated. OnActive jumps back to page 0 each time the view is shown.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class HelpCtrl : BaseCtrl
{
	private GameObject cell;
	private CenterOnChild coc;
	
	/// <summary>
	/// Sets both the number of pages built and the number of dots iterated in SetCurrentDot.
	/// </summary>
	private int PageCount = 3;
	private List<Image> dotList = new List<Image>();
	private Sprite dotSprite;
	private Sprite dotCurrentSprite;

	private void Start()
	{
		// ドットを作成
		dotSprite = Resources.Load<Sprite>("Helps/dot");
		dotCurrentSprite = Resources.Load<Sprite>("Helps/dot_current");


		coc = this.GetBindingObject<CenterOnChild>("Scroll");
		// The callback is assigned before the cloned pages exist.
		coc.OnChangeFinish = OnScrollChangeFinish;
		
		// 元のページをベース
		cell = this.GetBindingObject<Transform>("Cell").gameObject;
		var dot = this.GetBindingObject<Transform>("Dot").gameObject;

		
		// ヘルプの作成
		for (int i = 0; i < this.PageCount; i++)
		{
			var page = cell;
			var dotObject = dot;
			if (i > 0)
			{
				page = Instantiate(cell);
				// worldPositionStays false keeps the clone's local layout under the same parent as
				// the original.
				page.transform.SetParent(cell.transform.parent, false);
				var image = page.GetComponent<Image>();
				image.sprite = Resources.Load<Sprite>(string.Format("Helps/help_{0}", i));

				dotObject = Instantiate(dot);
				dotObject.transform.SetParent(dot.transform.parent, false);
			}
			
			dotList.Add(dotObject.GetComponent<Image>());
		}
	}

	public override void OnActive (object data)
	{
		base.OnActive (data);
		// 最初は1ページ目
		this.GetBindingObject<CenterOnChild>("Scroll").Jump(0);
		// 最初は左矢印は非表示
		this.GetBindingObject<Button>("Button_Left").gameObject.SetActive(false);
	}
	
	private void SetCurrentDot(int index)
	{
		for (int i = 0; i < this.PageCount; i++)
		{
			// Exactly one dot, the one at index, gets the current sprite.
			dotList[i].sprite = (i == index) ? this.dotCurrentSprite : this.dotSprite;
		}
	}
	
	private void OnMenuCloseClick()
	{
		ViewManager.Instance.UnloadModalView("Help");
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
	}
	
	private void OnLeftClick()
	{
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
		this.GetBindingObject<CenterOnChild>("Scroll").Prev();
	}
	
	private void OnRightClick()
	{
		GameSystem.Instance.GetService<AudioService>().Play("se_button");
		this.GetBindingObject<CenterOnChild>("Scroll").Next();
	}

	private void OnScrollChangeFinish(int index)
	{
		// With 3 pages, index 0 hides left, index 2 hides right, and index 1 shows both.
		this.GetBindingObject<Button>("Button_Left").gameObject.SetActive(0 < index);
		this.GetBindingObject<Button>("Button_Right").gameObject.SetActive(index < this.PageCount - 1);
		SetCurrentDot(index);
	}
}
