/*
 * Base class for UI view controllers. On Awake it scans every child Transform, inactive ones
 * included, and indexes each object whose name is wrapped in braces under the inner name. Every
 * button whose name (braces removed) starts with Button_ gets a click listener that calls
 * SendMessage with On + rest + Click, so subclasses only declare handler methods. OnActive is a
 * hook that subclasses override to receive data each time the view is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class BaseCtrl : MonoBehaviour
{
	
	// GameObject配下の名称が{}で囲まれているものを取得する
	private Dictionary<string, GameObject> bindingMap = new Dictionary<string, GameObject>();
	private Dictionary<string, Button> buttonMap = new Dictionary<string, Button>();

	private void Awake()
	{
		var list = this.GetComponentsInChildren<Transform>(true);

		for (int i = 0;i < list.Length;i++)
		{
			string name = list[i].name;
			if (name.StartsWith("{") && name.EndsWith("}"))
			{
				// For "{Title}" the key is "Title". Dictionary.Add throws on a duplicate key, so
				// two children with the same braced name stop Awake here.
				string key = name.Substring(1, name.Length - 2);
				var target = list[i].gameObject;
				bindingMap.Add(key, target);
			}
		}

		// このオブジェクト配下のボタンにクリックイベントを登録する
		var buttons = this.GetComponentsInChildren<Button>(true);
		foreach(var b in buttons)
		{
			// ボタンの名称は{Button_XXX} → XXXのみとする
			string key = b.name.Replace("{", string.Empty).Replace("}", string.Empty);
			if (!key.StartsWith("Button_")) continue;

			key = key.Replace("Button_", string.Empty);
			// Example: "{Button_Left}" becomes key "Left" and handler "OnLeftClick". SendMessage
			// reaches any component on this GameObject that has that method.
			string functionName = string.Format("On{0}Click", key);
			b.onClick.AddListener(() => {
				this.SendMessage(functionName);
			});
			
			// buttonMap uses the short key ("Left"), while bindingMap keeps the full braced name
			// ("Button_Left"). That is why subclasses call
			// GetBindingObject<Button>("Button_Left").
			buttonMap.Add(key, b);
		}
		
	}

	public virtual void OnActive(object data)
	{
	}

	/// <summary>
	/// Returns null when the key was not registered in Awake.
	/// </summary>
	protected GameObject GetBindingObject(string key)
	{
		if (bindingMap.ContainsKey(key))
		{
			return bindingMap[key];
		}

		return null;
	}

	protected T GetBindingObject<T>(string key) where T : class
	{
		if (bindingMap.ContainsKey(key))
		{
			return bindingMap[key].GetComponent<T>();
		}

		return null;
	}

	protected Button GetButtonObject(string key)
	{
		if (buttonMap.ContainsKey(key))
		{
			return buttonMap[key];
		}

		return null;
	}

}
