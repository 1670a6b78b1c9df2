/*
 * Shows a tutorial arrow under this object, instantiating the prefab from Resources only on the
 * first ShowArrow and afterwards just activating it; HideArrow before any show does nothing.
 */
using UnityEngine;

public class Point : MonoBehaviour {

    private GameObject arrow;

    /// <summary>
    /// 矢印を表示する
    /// </summary>
    public void ShowArrow() {
        if (arrow == null) {
            var asset = Resources.Load("Prefabs/Objects/TutorialArrow");
            arrow = Instantiate(asset) as GameObject;
            arrow.transform.SetParent(transform, false);
        }
        arrow.SetActive(true);
    }

    /// <summary>
    /// 矢印を非表示にする
    /// </summary>
    public void HideArrow() {
        if (arrow != null) {
            arrow.SetActive(false);
        }
    }
}
