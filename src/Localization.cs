/*
 * Keeps a static table of localized strings for the current language, loaded from a "key,value"
 * text asset under _Localization/<language>/words. Change picks the language, by default the
 * device language, and rebuilds the table. Get falls back to the key itself, so a missing key, or
 * any lookup before Change runs, yields the raw keyword.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class Localization : MonoBehaviour
{
    private static string currentLanguage = SystemLanguage.Japanese.ToString();
    private static Dictionary<string, string> keywordMap = new Dictionary<string, string>();

    public static string CurrentLanguage { get { return currentLanguage; } }
    public static string ResourcePath { get { return string.Format("_Localization/{0}", currentLanguage); } }

    /// <summary>
    /// 言語変更（端末で使用する言語が対象）
    /// </summary>
    public static void Change()
    {
        Change(Application.systemLanguage);
    }

    /// <summary>
    /// 言語変更
    /// </summary>
    public static void Change(SystemLanguage specificLanguage)
    {
        // Only Japanese and English are kept; any other language, for example French, becomes
        // Japanese.
        currentLanguage = CheckValidateLanguage(specificLanguage.ToString());
        SetupLocalizationKeyword();
    }

    /// <summary>
    /// 指定したキーワードのテキスト文字を取得する
    /// </summary>
    /// <returns>指定したキーワードに対応するテキスト</returns>
    /// <param name="key">Key.</param>
    public static string Get(string key)
    {
        if (keywordMap.ContainsKey(key))
            return keywordMap[key];
        else
            return key;
    }

    private static string CheckValidateLanguage(string requestLanguage)
    {
        switch (requestLanguage)
        {
            case "Japanese":
            case "English":
                return requestLanguage;
            default:
                // 定義ファイル以外はすべて「Japanese」にする
                return SystemLanguage.Japanese.ToString();
        }
    }

    private static void SetupLocalizationKeyword()
    {
        keywordMap.Clear();

        TextAsset localFile = Resources.Load<TextAsset>(string.Format ("{0}/words", ResourcePath));
        var reader = new StringReader(localFile.text);
        for (;;) {
            var line = reader.ReadLine();
            if (line == null)
                break;

            // One pair per line, split at the first comma; a line with no comma throws on keys[1],
            // and a repeated key throws on Add.
            var keys = line.Split (new char[] { ',' }, 2);	// 左項がキー、右項が値
            // Example: the line "TITLE,Hello, world" stores key TITLE with value "Hello, world",
            // because the split stops after the first comma.
            keywordMap.Add(keys[0], keys[1]);
        }
    }
}
