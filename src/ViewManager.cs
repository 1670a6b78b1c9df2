/*
 * Manages the screen controllers that sit below this object, showing one main screen at a time
 * plus optional overlays. Awake finds every BaseCtrl child, including inactive ones, keys each by
 * its name with "View" removed, and hides them all. LoadView and LoadModalView show a screen by
 * that key and call its OnActive. Only non-additive loads replace currentCtrl, so an overlay stays
 * open until UnloadModalView hides it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// ManagerをHierarchyからAddComponentしている。
public class ViewManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so a later instance overwrites it.
    /// </summary>
    public static ViewManager Instance { get; private set; }

    private BaseCtrl currentCtrl;
    private Dictionary<string, BaseCtrl> ctrlMap = new Dictionary<string, BaseCtrl>();

    private void Awake()
    {
        Instance = this;

        // すでにHierarchyにViewオブジェクトが設置されていることから実行時にLoadすることにした
        // ファイル内検索でViewをAddComponentしているロジックを探すのは手間
        BaseCtrl[] ctrls = this.GetComponentsInChildren<BaseCtrl>(true);
        foreach (BaseCtrl ctrl in ctrls)
        {
            // ViewのnameにViewをつけると『MainView』=『MainView』になるから消す処理を入れる
            string key = ctrl.name.Replace("View", string.Empty);
            // Dictionary.Add throws on a duplicate key, so children named "MainView" and "Main"
            // would both map to "Main" and stop Awake.
            ctrlMap.Add(key, ctrl);
            ctrl.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (currentCtrl)
        {
            CallDeactive(currentCtrl);
        }
    }

    // 指定したViewを読み込む
    public void LoadView(string viewName, object data = null, bool additive = false)
    {
        // The old main screen is hidden before the new one is shown; an overlay load leaves it
        // visible.
        if (currentCtrl && !additive)
        {
            CallDeactive(currentCtrl);
        }

        if (ctrlMap.ContainsKey(viewName))
        {
            BaseCtrl ctrl = ctrlMap[viewName];
            ctrl.gameObject.SetActive(true);

            ctrl.OnActive(data);

            if (!additive)
            {
                currentCtrl = ctrl;
            }
        }
        else
        {
            // An unknown name in a normal load leaves no current screen, since it was hidden above;
            // an overlay keeps the current one.
            if (!additive)
            {
                currentCtrl = null; //< Modalを表示させて標準のを非表示にした際にcurrentCtrlがないままになるため
            }
            Debug.LogWarning("ViewName is not exist. viewName : " + viewName);
        }
    }

    public void LoadModalView(string viewName, object data = null)
    {
        LoadView(viewName, data, true);
    }

    public void UnloadModalView(string viewName)
    {
        if (ctrlMap.ContainsKey(viewName))
        {
            BaseCtrl ctrl = ctrlMap[viewName];
            // The main screen can't be hidden here; it is only replaced through LoadView.
            if(ctrl == currentCtrl)
            {
                Debug.LogWarning("This view is current view. viewName : " + viewName);
                return;
            }

            CallDeactive(ctrl);
        }
    }
    
    private void CallDeactive(BaseCtrl ctrl)
    {
        // DontRequireReceiver lets a controller without an OnDeactive method be hidden without an
        // error.
        ctrl.gameObject.SendMessage("OnDeactive", SendMessageOptions.DontRequireReceiver);
        ctrl.gameObject.SetActive(false);
    }
}
