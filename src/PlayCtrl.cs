/*
 * Drives the main play screen. On activation it binds the UI, subscribes to GameData events and
 * starts a repeating timer that syncs clickable point objects with GameData.Points. Clicking a
 * point walks the character there, destroys the object on arrival and reports the catch to
 * GameData when the move ends. The runningPoint and runningEvent flags stop catches, love-item use
 * and dialogs from overlapping with a catch or with the level-up sequence. Each frame it advances
 * love-item recovery, refreshes the love button, gauge and timer, and during level 0 marks a
 * tutorial point. Level changes reload the background, item texture, score bar and stage BGM.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class PlayCtrl : BaseCtrl
{
    /// <summary>
    /// Update indexes this with LoveItem - 1 clamped to 0..2, so it needs at least three sprites
    /// and only the first three are ever shown.
    /// </summary>
    [SerializeField]
    private Sprite[] loveNumbers; // 愛情ゲージの数

    /// <summary>
    /// Keeps the loaded background asset so UpdateBackground can skip a reload when the name
    /// matches and can unload the old asset before loading a new one.
    /// </summary>
    Object backgroundObject; // 背景オブジェクト
    RawImage backgroundRawImage; // 背景生画像
    Image expImage;
    Image loveNumber;
    Text scoreText;
    Text loveRecoverTimeText;
    Button loveButton;
    private Character character = null; // キャラクター
    private GameObject pointRoot = null; // ポイント格納場所
    private GameObject pointTemplate = null; // ポイント複製用
    /// <summary>
    /// Maps PointData.Id to its clone; an entry can point to a destroyed object until
    /// UpdateObjectPositions or CatchPoint removes it.
    /// </summary>
    private Dictionary<int, GameObject> pointMap = new Dictionary<int, GameObject>();
    /// <summary>
    /// True for the whole level-up coroutine; while set, position updates, catches, love items, the
    /// menu and the review dialog are all ignored.
    /// </summary>
    private bool runningEvent = false; // イベント中
    /// <summary>
    /// True from the start of a walk to a point until that move ends, so only one catch runs at a
    /// time.
    /// </summary>
    private bool runningPoint = false; // アイテム取得中
    /// <summary>
    /// Counts down each frame and is floored at -1; OnLoveClick sets it to REACH_OBJECT_SECS, so a
    /// love item can be given at most once every 2 seconds.
    /// </summary>
    private float loveItemWatingSecs = 0f; // アイテム獲得のインターバル
    private const float UPDATE_OBJECT_POSITION_SECS = 5f; // アイテム更新間隔秒数
    /// <summary>
    /// Shared by the point tweens, the character's random moves and the love-item cooldown.
    /// </summary>
    private const float REACH_OBJECT_SECS = 2f; // オブジェクトへの到達時間

    /// <summary>
    /// OnActive overwrites this with the template's local x scale, so the serialized value only
    /// applies before activation.
    /// </summary>
    [SerializeField]
    private float baseItemScale = 1f;

    private GameObject tutorialPoint = null; // チュートリアルアイテムキャッシュ

    /// <summary>
    /// 初期化
    /// </summary>
    public override void OnActive(object data)
    {
        base.OnActive(data);
        // ポイント一覧を初期化
        this.pointMap.Clear();
        this.backgroundRawImage = this.GetBindingObject<RawImage>("Background");
        this.expImage = this.GetBindingObject<Image>("Exp");
        this.scoreText = this.GetBindingObject<Text>("Score");
        this.loveRecoverTimeText = this.GetBindingObject<Text>("LoveRecoverTime");
        this.loveNumber = this.GetBindingObject<Image>("LoveNumber");
        this.loveButton = this.GetBindingObject<Button>("Button_Love");
        this.character = this.GetBindingObject<Character>("Character");
        this.pointRoot = this.GetBindingObject("Points");
        // A child named Template must exist under Points; it is hidden so that only its clones
        // appear as points.
        this.pointTemplate = this.pointRoot.transform.Find("Template").gameObject;
        this.pointTemplate.SetActive(false);
        this.baseItemScale = this.pointTemplate.transform.localScale.x;
        // データ更新イベントを追加
        var gameData = GameData.Instance;
        // The same five handlers are removed in OnDeactive.
        gameData.OnUpdateScore += this.Data_OnUpdateScore;
        gameData.OnLevelUp += this.GameData_Instance_OnLevelUp;
        gameData.OnSelectEnding += this.Data_OnSelectEnding;
        gameData.OnGameClear += this.GameData_OnGameClear;
        gameData.OnDisplayAd += this.GameData_OnDisplayAd;
        // 定期的に初期化
        base.InvokeRepeating("UpdateObjectPositions", UPDATE_OBJECT_POSITION_SECS, UPDATE_OBJECT_POSITION_SECS);
        // 最初に実行
        this.UpdateObjectPositions();
        this.UpdateScoreDisplay(); // スコア初期化
        this.character.ReloadGraphic(true); // キャラクター初期化
        // Runs after UpdateObjectPositions, so the clones just created also receive the current
        // level's item texture.
        this.Reload();
        // オープニング複数回見ないように
        // プレイヤーの設定に任せる
        if (GameData.Instance.IsOpening)
        {
            // When IsOpening is set, the opening scenario is skipped and only the stage BGM for
            // the current level starts.
            GameSystem.Instance.PlayStageBgm(GameData.Instance.Level);
        }
        else
        {
            // Shows the opening as a modal with its own background and BGM, passing isOpening as
            // true.
            this.ShowScrollScenario("scenario_opening", true, "bg_opening", "bgm_opening");
        }
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    private void OnDeactive()
    {
        // データ更新イベントを破棄
        var gameData = GameData.Instance;
        gameData.OnUpdateScore -= this.Data_OnUpdateScore;
        gameData.OnLevelUp -= this.GameData_Instance_OnLevelUp;
        gameData.OnSelectEnding -= this.Data_OnSelectEnding;
        gameData.OnGameClear -= this.GameData_OnGameClear;
        gameData.OnDisplayAd -= this.GameData_OnDisplayAd;
    }

    void OnDestroy()
    {
        // Also stops the repeating UpdateObjectPositions timer, so it cannot fire after the object
        // is destroyed.
        base.CancelInvoke();
    }

    void Update()
    {
        var gameData = GameData.Instance;
        // GameData owns the love-item count and the recovery time read below; this only feeds it
        // the frame time.
        gameData.UpdateLoveItem(Time.deltaTime);
        if (this.loveButton)
        {
            // The button works only while at least one love item remains.
            this.loveButton.enabled = (gameData.LoveItem > 0);
        }
        if (this.loveRecoverTimeText)
        {
            // The countdown shows only below Setting.LoveItemMax; CeilToInt rounds up, so 2.1
            // seconds left displays as 3.
            this.loveRecoverTimeText.gameObject.SetActive(gameData.LoveItem < Setting.LoveItemMax);
            this.loveRecoverTimeText.text = string.Format(
                Localization.Get("RECOVER_SECS"),
                Mathf.CeilToInt(gameData.LoveItemRecoverTime));
        }
        // 取得インターバル
        this.loveItemWatingSecs = this.loveItemWatingSecs - Time.deltaTime;
        // Flooring at -1 stops the value from shrinking without bound while idle; any value at or
        // below 0 allows the next use.
        if (this.loveItemWatingSecs < -1f)
        {
            this.loveItemWatingSecs = -1f;
        }
        // ゲージの更新
        this.loveNumber.gameObject.SetActive(gameData.LoveItem > 0);
        // LoveItem 1 gives sprite 0 and 3 gives sprite 2, and 5 also gives sprite 2; at 0 the
        // index clamps to 0, but the line above hides the gauge.
        this.loveNumber.sprite = this.loveNumbers[Mathf.Clamp(gameData.LoveItem - 1, 0, 2)];
        // チュートリアル
        if (GameData.Instance.Level == 0)
        {
            // Runs every frame during level 0 but only acts while no tutorial point is set.
            this.ChoiceTutorialPoint();
        }
    }

    #region アイテム位置の移動



    /// <summary>
    /// カーソル位置を更新
    /// </summary>
    void UpdateObjectPositions()
    {
        // Points stay still during the level-up event.
        if (this.runningEvent)
        {
            return;
        }
        var gameData = GameData.Instance;
        // GameData refreshes Points first; null slots are skipped.
        gameData.UpdatePoints();
        for (int i = 0; i < gameData.Points.Length; i++)
        {
            PointData point = gameData.Points[i];
            if (point == null)
            {
                continue;
            }
            if (pointMap.ContainsKey(point.Id))
            {
                // A destroyed GameObject tests false, as after a catch's arrival callback, so its
                // stale entry is dropped here instead of being tweened.
                if (this.pointMap[point.Id])
                {
                    // Tweens linearly to the new local x and y over REACH_OBJECT_SECS; z is left
                    // unchanged.
                    iTween.MoveTo(this.pointMap[point.Id], iTween.Hash(
                        "x", point.Position.x,
                        "y", point.Position.y,
                        "islocal", true,
                        "time", REACH_OBJECT_SECS,
                        "easeType", iTween.EaseType.linear
                    ));
                }
                else
                {
                    this.pointMap.Remove(point.Id);
                }
            }
            else
            {
                // 子要素を複製して、位置をセットして、更新イベント登録
                GameObject newPointObj = Instantiate(this.pointTemplate);
                newPointObj.SetActive(true);
                // Id 7 gives the name Point_0007.
                newPointObj.name = string.Format("Point_{0:D4}", point.Id);
                Transform pointTransform = newPointObj.transform;
                // Passing false keeps the local values set below relative to Points instead of
                // preserving world position.
                pointTransform.SetParent(this.pointRoot.transform, false);
                pointTransform.localPosition = point.Position;
                pointTransform.localScale = Vector3.one * this.baseItemScale;
                // ボタンにイベントを登録
                Button pointButton = newPointObj.GetComponent<Button>();
                // The lambda captures the point declared inside the loop, so each button reports
                // its own Id.
                pointButton.onClick.AddListener(() =>
                {
                    CatchPoint(point.Id);
                });

                this.pointMap.Add(point.Id, newPointObj);
            }
        }
        // The character wanders to a random spot on every pass, whether or not any points changed.
        this.character.MoveRandomPlace(REACH_OBJECT_SECS);
    }

    #endregion

    #region ポイントを取得




    /// <summary>
    /// ポインタをクリック
    /// </summary>
    void CatchPoint(int pointId)
    {
        // Clicks are ignored during level-up or while another catch is in progress.
        if (this.runningEvent || this.runningPoint)
        {
            return;
        }
        // The Id may already have been removed after an earlier catch.
        if (this.pointMap.ContainsKey(pointId))
        {
            this.runningPoint = true;
            // ポインタの方へキャラクターを移動
            GameObject pointObject = this.pointMap[pointId];
            // The first callback runs on arrival and destroys the object; the second runs when the
            // move ends, tells GameData of the catch, drops the entry and clears runningPoint so
            // the next catch can start.
            this.character.MoveTo(pointObject.transform.localPosition, () =>
            {
                // 到着時
                if (tutorialPoint == pointObject)
                {
                    // Clearing this lets ChoiceTutorialPoint pick another point on the next frame
                    // during level 0.
                    this.tutorialPoint = null;
                }
                // ポインタオブジェクトを削除
                GameSystem.Instance.GetService<AudioService>().Play("se_item");
                Destroy(pointObject);
            }, () =>
            {
                // 移動終了時
                GameData.Instance.CatchPoint(pointId);
                pointMap.Remove(pointId);
                this.runningPoint = false;
            }, false);
        }
    }

    /// <summary>
    /// チュートリアルポインタを選択
    /// </summary>
    void ChoiceTutorialPoint()
    {
        if (this.tutorialPoint == null && this.pointMap.Count > 0)
        {
            // Takes whichever entry the Dictionary enumerates first, which is not necessarily the
            // oldest.
            GameObject point = this.pointMap.Values.First();
            // A destroyed entry tests as null and is skipped, so the choice is retried on the next
            // frame.
            if (point != null)
            {
                this.tutorialPoint = point;
                point.GetComponent<Point>().ShowArrow();
            }
        }
    }

    /// <summary>
    /// チュートリアルポインタを消す
    /// </summary>
    void EndTutorial()
    {
        // Hides the arrow on every live point but leaves tutorialPoint set.
        foreach (var point in this.pointMap.Values)
        {
            if (point != null)
            {
                point.GetComponent<Point>().HideArrow();
            }
        }
    }

    #endregion

    /// <summary>
    /// 背景を更新する
    /// </summary>
    private void UpdateBackground(int index)
    {
        // Index 3 gives bg_3, loaded from Backgrounds/bg_3.
        var name = string.Format("bg_{0:D}", index);
        var resourcePath = string.Format("Backgrounds/{0}", name);
        // リソースの展開を確認
        if (this.backgroundObject && this.backgroundObject.name == name)
        {
            // Nothing is reloaded when the loaded asset already has this name.
            Debug.Log("Resource is same");
            return;
        }
        if (this.backgroundObject)
        {
            // The previous background is unloaded before the new one is loaded.
            Resources.UnloadAsset(this.backgroundObject);
        }
        this.backgroundObject = Resources.Load(resourcePath);
        // If the resource is not a Texture, the cast yields null.
        this.backgroundRawImage.texture = this.backgroundObject as Texture;
    }

    /// <summary>
    /// スコア表示をリロードする
    /// </summary>
    void UpdateScoreDisplay()
    {
        var gameData = GameData.Instance;
        this.scoreText.text = string.Format("{0} / {1}", gameData.TotalScore, gameData.TargetScore);
        // The float cast avoids integer division, which would give 0 until the target is reached;
        // 30 / 120 fills 0.25.
        this.expImage.fillAmount = (float)gameData.TotalScore / gameData.TargetScore;
    }

    /// <summary>
    /// あらすじを見せる
    /// </summary>
    private void ShowScrollScenario(string filename, bool isOpening, string bgFilename, string bgmFilename = null)
    {
        // The Opening modal receives the scenario file, this game object as target, the background
        // name and the opening flag.
        var data = new Dictionary<string, object>{
            {"filename", filename},
            {"target", base.gameObject},
            {"bgFilename", bgFilename},
            {"isOpening", isOpening},
        };
        ViewManager.Instance.LoadModalView("Opening", data);
        // The BGM changes only when a name is given; the game-clear path passes none and sets the
        // stage BGM itself.
        if (bgmFilename != null)
        {
            GameSystem.Instance.PlayBgm(bgmFilename);
        }
    }

    /// <summary>
    /// リロードする
    /// </summary>
    void Reload()
    {
        // 背景を更新
        var level = GameData.Instance.Level;
        this.UpdateBackground(level);
        // 各オブジェクトの状態を更新
        var path = string.Format("Items/item_{0:D}", level);
        var rawImage = this.pointTemplate.GetComponent<RawImage>();
        // Loads item_{level} onto the template so future clones use it, then copies the texture to
        // every existing clone.
        rawImage.texture = Resources.Load<Texture2D>(path);
        foreach (var pointId in pointMap.Keys)
        {
            pointMap[pointId].GetComponent<RawImage>().texture = rawImage.texture;
        }
    }

    /// <summary>
    /// ステージを再描画する
    /// </summary>
    void StageReflesh()
    {
        // Reloads the background and items, the score bar and the stage BGM together after a level
        // change or a reset.
        this.Reload();
        this.UpdateScoreDisplay();
        GameSystem.Instance.PlayStageBgm(GameData.Instance.Level);
    }

    #region 演出開始時

    /// <summary>
    /// レベルアップ時のアクション
    /// </summary>
    IEnumerator StartLevelUpAction(System.Action charaChangeFinishAction, System.Action eventFinishAction)
    {
        // Kept true until the end of the sequence, so points and input stay frozen;
        // SetLockAnimation(true) is undone in OnDialogClose, not here.
        this.runningEvent = true;
        this.character.SetLockAnimation(true);
        // Flipped by MoveTo's end callback; WaitWhile polls it each frame until the walk to the
        // origin finishes.
        var movingChara = true;
        // 歩いてくる
        this.character.MoveTo(Vector3.zero, () =>
        {
        }, () =>
        {
            movingChara = false;
        }, true);
        yield return new WaitWhile(() => movingChara);
        // シルエットが光って黒が発生
        for (int i = 0; i < Setting.LevelUpFlashCount; i++)
        {
            // Flashes LevelUpFlashCount times, hidden then shown for LevelUpFlashTime each; a
            // count of 3 at 0.1 s takes 0.6 s, followed by a final hide for LevelUpFlashTimeLast.
            this.character.SetVisible(false);
            yield return new WaitForSeconds(Setting.LevelUpFlashTime);
            this.character.SetVisible(true);
            yield return new WaitForSeconds(Setting.LevelUpFlashTime);
        }
        this.character.SetVisible(false);
        yield return new WaitForSeconds(Setting.LevelUpFlashTimeLast);
        this.character.SetVisible(true);
        // スパーク
        charaChangeFinishAction();
        // パターン数分Waitする
        yield return new WaitForSeconds(Setting.LevelUpCharaChangeFinishWaitingTime);

        // Cleared before eventFinishAction, so the event is over by the time the diary opens.
        this.runningEvent = false;
        eventFinishAction();
    }
    #endregion

    /// <summary>
    /// アプリが再開するとき
    /// </summary>
    private void OnApplicationResume()
    {
        // Resyncs points at once instead of waiting up to UPDATE_OBJECT_POSITION_SECS for the
        // timer.
        this.UpdateObjectPositions();
    }

    #region 愛情アイテムを使用
    /// <summary>
    /// 愛情アイテムのクリック
    /// </summary>
    void OnLoveClick()
    {
        if (this.runningEvent || this.runningPoint)
        {
            return;
        }
        // Because of short-circuiting, GiveLoveItem is not called during the cooldown; the sound
        // and a new cooldown follow only when it returns true.
        if (this.loveItemWatingSecs <= 0f && GameData.Instance.GiveLoveItem())
        {
            GameSystem.Instance.GetService<AudioService>().Play("se_love");
            this.loveItemWatingSecs = REACH_OBJECT_SECS;
        }
    }
    #endregion



    #region メニューを表示

    void OnMenuClick()
    {
        // Blocked during level-up but not during a catch.
        if (this.runningEvent)
        {
            return;
        }
        ViewManager.Instance.LoadModalView("Menu");
        GameSystem.Instance.GetService<AudioService>().Play("se_button");
    }

    #endregion

    #region データ更新イベントを取得

    /// <summary>
    /// The argument is unused; the display reads GameData directly.
    /// </summary>
    void Data_OnUpdateScore(int newScore)
    {
        this.UpdateScoreDisplay();
    }

    void LevelUpSequenceAction()
    {
        // The BGM stays stopped through the sequence; StageReflesh restarts the stage BGM.
        GameSystem.Instance.StopBgm();
        StartCoroutine(this.StartLevelUpAction(() =>
        {
            // Runs midway, after the flashes, so the new graphic appears as the effect plays.
            this.character.ReloadGraphic(true);
            GameSystem.Instance.GetService<AudioService>().Play("se_levelup_effect");
        }, () =>
        {
            // 日記を開く
            var data = new Dictionary<string, object>{
                {"scenario", true},
                {"target", base.gameObject},
            };
            ViewManager.Instance.LoadModalView("Diary", data);
        }));
    }

    void GameData_Instance_OnLevelUp(int newLevel)
    {
        // レベルが上限以上ならエンディングへ
        if (newLevel > Setting.LastLevel)
        {
            // Levels past Setting.LastLevel open the Ending instead of a level-up; with LastLevel
            // 5, newLevel 6 goes to the Ending.
            ViewManager.Instance.LoadModalView("Ending");
        }
        else
        {
            // Records the reached level under a key such as PP_LEVEL_3 = 1 and saves immediately.
            PlayerPrefs.SetInt(string.Format("PP_LEVEL_{0}", newLevel), 1);
            PlayerPrefs.Save();
            LevelUpSequenceAction();
        }
        // Runs on every level change, hiding all tutorial arrows.
        this.EndTutorial();
    }

    void Data_OnSelectEnding(int arg0)
    {
        Debug.Log("Select ending");
        // Ignores its argument and runs the same level-up sequence without recording a PlayerPrefs
        // level.
        LevelUpSequenceAction();
    }

    #endregion


    void GameData_OnGameClear()
    {
        // エンディングを見せる
        Debug.Log("Game clear");
        // Level 2 gives scenario_2_ending with bg_2_ending; with no BGM name passed, the stage BGM
        // is set on the next line.
        string file = string.Format("scenario_{0}_ending", GameData.Instance.Level);
        string bg = string.Format("bg_{0}_ending", GameData.Instance.Level);
        this.ShowScrollScenario(file, false, bg);
        GameSystem.Instance.PlayStageBgm(GameData.Instance.Level);
    }

    void GameData_OnDisplayAd()
    {
        // Only logs; no ad is shown here.
        Debug.Log("ShowAd");
    }

    /// <summary>
    /// モーダルウィンドウ終了時
    /// </summary>
    void OnDialogClose()
    {
        // Unlocks the animation locked in StartLevelUpAction, then redraws the stage.
        this.character.SetLockAnimation(false);
        this.StageReflesh();
    }

    #region ゲーム終了時


    void OnOpeningClose()
    {
        GameSystem.Instance.PlayStageBgm(GameData.Instance.Level);
    }

    /// <summary>
    /// エンディング終了時
    /// </summary>
    void OnEndingClose()
    {
        // Clears all game data, then redraws the character and stage from that reset state.
        GameData.Instance.ResetAllData();
        this.character.ReloadGraphic(true);
        this.StageReflesh();
    }
    #endregion

    #region 評価表示

    void OnReviewClick()
    {
        // Blocked during level-up, as the menu is.
        if (this.runningEvent)
        {
            return;
        }
        ViewManager.Instance.LoadModalView("Review");
        GameSystem.Instance.GetService<AudioService>().Play("se_button");
    }
    #endregion
}
