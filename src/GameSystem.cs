using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Root singleton: starts the first view, owns background music and a service registry keyed by
/// type.
/// </summary>
public class GameSystem : MonoBehaviour
{
    public static GameSystem Instance { get; private set; }

	private AudioSource audioSource;
    private UnityEngine.Object bgmObject;

	[SerializeField]
	private string entryView = "Title";

    private Dictionary<Type, MonoBehaviour> serviceMap = new Dictionary<Type, MonoBehaviour>();

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
        
        Instance = this;
    }

	void Start ()
    {
        ViewManager.Instance.LoadView(entryView, null, false);

        // 端末の言語をセットする
        Localization.Change();
	}

    /// <summary>
    /// アプリケーション一時停止・再起動
    /// </summary>
    /// <param name="pause">If set to <c>true</c> pause.</param>
    void OnApplicationPause(bool pause)
    {
        // Data is saved on pause and reloaded on resume, then every BaseCtrl is told; those
        // without the handler are skipped.
        if (pause)
        {
            // アプリケーションの終了直前に保存しておく
            GameData.Instance.SaveData();
        }
        else
        {
            // 再起動後はデータ再読込
            GameData.Instance.LoadData();

            // アプリケーション再起動通知
            BaseCtrl[] ctrls = FindObjectsOfType<BaseCtrl>();
            foreach(BaseCtrl ctrl in ctrls) {
                ctrl.SendMessage("OnApplicationResume", SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// アプリケーションの終了時に呼ばれる
    /// </summary>
    void OnApplicationQuit()
    {
        GameData.Instance.SaveData();
    }

    //-------------------main-------------------

    /// <summary>
    /// ステージBGMを流す
    /// </summary>
    /// <param name="index">Index.</param>
    public void PlayStageBgm(int index)
    {
        var bgmName = string.Format("bgm_{0:D}", index);
        PlayBgm(bgmName);
    }

    /// <summary>
    /// BGMを設定する
    /// </summary>
    /// <param name="name">Name.</param>
    public void PlayBgm(string name)
    {
        var path = string.Format("Bgms/{0}", name);

        // Asking for the track already loaded does nothing, so music does not restart.
        if (bgmObject && bgmObject.name == name)
        {
            Debug.Log("Requested bgm is same");
            return;
        }

        // The new clip starts before the old asset is unloaded, and bgmObject is replaced only
        // once the load finishes.
        StartCoroutine(Load(path, delegate(UnityEngine.Object o) {
            audioSource.clip = o as AudioClip;
            audioSource.loop = true;
            audioSource.Play();

            // 既存のBGMは破棄
            if (bgmObject) {
                Resources.UnloadAsset(bgmObject);
            }

            bgmObject = o;
        }));
    }

    /// <summary>
    /// 再生中のBGMを停止します
    /// </summary>
    public void StopBgm()
    {
        if (audioSource) {
            audioSource.Stop();
            audioSource.clip = null;
        }

        if (bgmObject) {
            Resources.UnloadAsset(bgmObject);
            bgmObject = null;
        }
    }

    /// <summary>
    /// サービスを登録する
    /// </summary>
    /// <param name="go">Go.</param>
    /// <typeparam name="T">The type of service to add.</typeparam>
    public T AddService<T>(GameObject go) where T : MonoBehaviour
    {
        T comp = go.GetComponent<T>();

        // Registering the same type twice throws, because Add rejects duplicate keys.
        serviceMap.Add(typeof(T), comp);
        return comp;
    }

    /// <summary>
    /// サービスを取得する
    /// </summary>
    /// <typeparam name="T">The type of service to get.</typeparam>
    public T GetService<T>() where T : MonoBehaviour
    {
        // Getting a type that was never registered throws KeyNotFoundException.
        return serviceMap[typeof(T)] as T;
    }
        
    IEnumerator Load(string path, Action<UnityEngine.Object> callback)
    {
        ResourceRequest rr = Resources.LoadAsync(path);
        yield return rr;
        // isDone is already true after the yield; a missing asset arrives as null, and then the
        // callback is skipped and a warning is logged.
        if (rr.isDone && rr.asset) {

            callback.Invoke(rr.asset);

        } else {
            Debug.LogWarning("Load failed. path : " + path);
        }
    }
}
