/*
 * Sets the attached Text to the localized string for keyword whenever the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour
{
    [SerializeField]
    private string keyword;

    void OnEnable()
    {
        var text = GetComponent<Text>();
        text.text = Localization.Get(keyword);
    }
}
