/*
 * Singleton that holds the player's progress and saves it through PlayerPrefs: score, level, love
 * items, level-up count and the on-screen points. The constructor unlocks diary 0, then LoadData
 * restores saved values and uses the UTC timestamp written by SaveData to credit time away with
 * extra points and love item recovery. Catching points and giving love items add score through
 * AddScore, which raises OnUpdateScore and calls LevelUp once TargetScore is reached. Events are
 * invoked without null checks, so handlers must be attached before score or level changes.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class GameData
{
    // プレイヤー情報
    private const string PP_OPENING = "PP_OPENING";
    private const string PP_TOTAL_SCORE = "PP_TOTAL_SCORE";
    private const string PP_POINT_COUNT = "PP_POINT_COUNT";
    private const string PP_LOVE_COUNT = "PP_LOVE_COUNT";
    /// <summary>
    /// Ticks are stored as a string because a long does not fit PlayerPrefs.SetInt.
    /// </summary>
    private const string PP_TICKS = "PP_TICKS";
    /// <summary>
    /// The current level. This is separate from the per-diary unlock keys built as PP_LEVEL_n.
    /// </summary>
    private const string PP_LEVEL = "PP_LEVEL";
    private const string PP_LEVELUP_COUNT = "PP_LEVELUP_COUNT";

    public event UnityAction<int> OnUpdateScore;
    public event UnityAction<int> OnLevelUp;
    public event UnityAction<int> OnSelectEnding;
    public event UnityAction OnGameClear;
    public event UnityAction OnDisplayAd;

    // シングルトン
    private static GameData instance;

    /// <summary>
    /// Not saved, so it restarts at 0 with each new GameData.
    /// </summary>
    private int pointCatchCount;    // ポイントを獲得した数

    // ポイント情報
    private PointData[] points = new PointData[Setting.MaxPoints];

    public static GameData Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameData();
            }
            return instance;
        }
    }

    // コンストラクタ
    public GameData()
    {
        // 最初から0エピソードを開放しておく
        PlayerPrefs.SetInt("PP_LEVEL_0", 1);
        PlayerPrefs.Save();

        // The recover timer is set before LoadData, so offline recovery in UpdateLoveItem counts
        // the time away down from a full 180 seconds.
        this.LoveItemRecoverTime = Setting.LoveItemRecoverSeconds;
        LoadData();
    }

    /// <summary>
    /// Replaces the singleton. Handlers attached to the old instance's events do not carry over.
    /// </summary>
    public static void Restart()
    {
        instance = new GameData();
    }

    /// <summary>
    /// データを更新する
    /// </summary>
    public void UpdatePoints()
    {
        // ポイントの作成
        CreatePoint();

        // 存在するポイントの次の行き先を設定
        SetupNextDistinationOfExistsPoint();
    }

	public void UpdateLoveItem(float time)
	{
		// Example with a 180-second interval, timer 180 and time 400. The first pass gives timer
		// -220, so 1 item is added, the timer resets and time becomes 220. The second pass gives
		// timer -40, 1 more item and time 40. The third pass leaves the timer at 140 and exits.
		if (LoveItem >= Setting.LoveItemMax) return;
		while(time > 0)
		{
			this.LoveItemRecoverTime -= time;
			if (this.LoveItemRecoverTime <= 0)
			{
				LoveItemRecoverTime = Setting.LoveItemRecoverSeconds;
				LoveItem = Mathf.Min(this.LoveItem + 1, Setting.LoveItemMax);
				if (LoveItem >= Setting.LoveItemMax)
				{
					break;
				}
			}
			time -= Setting.LoveItemRecoverSeconds;
		}
	}

    /// <summary>
    /// ポイントを捕まえた所得, 個数
    /// </summary>
    public void CatchPoint(int id)
    {
        for (int i = 0; i < points.Length; i++)
        {
            PointData d = points[i];
            if (d == null) continue;
            if (d.Id == id)
            {
                // Freeing the slot lets CreatePoint reuse it.
                points[i] = null;
                pointCatchCount++;
                AddScore(Setting.PointAddScore);
                // 一定回数ごとに広告表示を通知
                if (pointCatchCount % Setting.ItemCatchInterstitialCount == 0)
                {
                    OnDisplayAd.Invoke();
                }
                // Ids are unique, so at most one slot matches.
                break;
            }
        }
    }

	/// <summary>
	/// ラブアイテムを与える
	/// </summary>
	public bool GiveLoveItem()
	{
		// With no items left it returns false and changes nothing.
		if (LoveItem > 0)
		{
			LoveItem--;
			AddScore(Setting.LoveItemAddScore);
			return true;
		}
		return false;
	}

    /// <summary>
    /// データを読み込む
    /// </summary>
    public void LoadData()
    {
		IsOpening = PlayerPrefs.GetInt(PP_OPENING, 0) == 1;
		TotalScore = PlayerPrefs.GetInt(PP_TOTAL_SCORE, 0);
		// On a first run love items start at the maximum.
		LoveItem = PlayerPrefs.GetInt(PP_LOVE_COUNT, Setting.LoveItemMax);
		Level = PlayerPrefs.GetInt(PP_LEVEL);
		LevelUpCount = PlayerPrefs.GetInt(PP_LEVELUP_COUNT);

        int count = PlayerPrefs.GetInt(PP_POINT_COUNT, 0);
        long sec = CalcProcessSecondsFromLast();
		// Adds one point for each UpdateObjectSecs elapsed since the last save. The total is then
		// capped at the number of slots.
		int append = Mathf.RoundToInt(sec / Setting.UpdateObjectSecs);
        count = Mathf.Min(count + append, points.Length);
        // On resume the points still held are part of the saved count.
        foreach (PointData p in points)
        {
            if (p != null) count--;
        }
        for (int i = 0; i < count; i++)
        {
            CreatePoint();
        }
        // Offline seconds also advance love item recovery.
        UpdateLoveItem(sec);
    }

    /// <summary>
    /// データを保存する
    /// </summary>
    public void SaveData()
    {
        // いま存在するポイントの数を取得する
        int count = 0;
        for (int i = 0; i < points.Length; i++)
        {
            if (points[i] != null) count++;
        }
        PlayerPrefs.SetInt(PP_TOTAL_SCORE, TotalScore);
        PlayerPrefs.SetInt(PP_LOVE_COUNT, LoveItem);
        PlayerPrefs.SetInt(PP_POINT_COUNT, count);
        PlayerPrefs.SetInt(PP_LEVELUP_COUNT, LevelUpCount);
        // Read back by CalcProcessSecondsFromLast on the next load.
        PlayerPrefs.SetString(PP_TICKS, System.DateTime.UtcNow.Ticks.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 与えたポイント分のスコアを加算する
    /// </summary>
    /// <param name="value"></param>
    private void AddScore(int value)
    {
        TotalScore += value;
        // Example: target 100, score 95, add 10. The score becomes 105, is clamped to 100 and
        // reported, then LevelUp resets it to 0, so the overflow is dropped.
        if (TotalScore < TargetScore)
        {
            // スコア更新
			OnUpdateScore.Invoke(TotalScore);
        }
        else
        {
            // スコア更新して、レベルアップ
            TotalScore = TargetScore;
			OnUpdateScore.Invoke(TotalScore);
            LevelUp();
        }
    }

    private long CalcProcessSecondsFromLast()
    {
        long diffTicks = 0;
        // With no saved timestamp (first run) the elapsed time is 0.
        string savedTicks = PlayerPrefs.GetString(PP_TICKS, null);
        if (!string.IsNullOrEmpty(savedTicks))
        {
            long lastClosed = long.Parse(savedTicks);
            diffTicks = DateTime.UtcNow.Ticks - lastClosed;
			// Ticks are 100 ns units. Dividing by TicksPerSecond gives whole seconds, truncated.
			diffTicks = diffTicks / TimeSpan.TicksPerSecond;
        }
		return diffTicks;
	}


    public void FinishOpening()
    {
		PlayerPrefs.SetInt(PP_OPENING, 1);
		PlayerPrefs.Save();
		IsOpening = true;
    }

    public void LevelUp()
    {
        // The score resets even when the game-clear branch returns early. That branch saves
        // neither score nor level.
        TotalScore = 0;
		LevelUpCount++;
		// ゲーム終了フラグ
		if (Level > Setting.LastLevel)
		{
			OnGameClear.Invoke();
			return;
		}
		// Normal level-ups stop at 7.
		Level = Mathf.Min(this.Level + 1, 7);

		PlayerPrefs.SetInt(PP_TOTAL_SCORE, TotalScore);
		PlayerPrefs.SetInt(PP_LEVEL, Level);
		PlayerPrefs.Save();

		OnLevelUp.Invoke(Level);
    }

    public void Ending(int targetLevel)
    {
		IsOpening = false;
        TotalScore = 0;
        // Capped at 9. EndingCtrl passes 7, 8 or 9.
        Level = Mathf.Min(targetLevel, 9);

		// 選んだエンディングの日記を開放
		PlayerPrefs.SetInt(string.Format("PP_LEVEL_{0}", Level), 1);
		PlayerPrefs.SetInt(PP_TOTAL_SCORE, TotalScore);
		PlayerPrefs.SetInt(PP_LEVEL, Level);
		PlayerPrefs.Save();

        OnSelectEnding.Invoke(Level);
    }

    /// <summary>
    /// Resets only the opening flag, score and level. Love items, level-up count, points and the
    /// PP_LEVEL_n unlocks are left as they are.
    /// </summary>
    public void ResetAllData()
    {
		IsOpening = false;
		TotalScore = 0;
		Level = 0;
        PlayerPrefs.SetInt(PP_OPENING, 0);
        PlayerPrefs.SetInt(PP_TOTAL_SCORE, TotalScore);
        PlayerPrefs.SetInt(PP_LEVEL, Level);
        PlayerPrefs.Save();
    }

    public PointData[] Points { get { return points; } }
    public bool IsOpening { get; private set; }
	public int Level { get; private set; }
    public int TotalScore { get; private set; }
	/// <summary>
	/// Indexed by Level, so ScoreTable needs an entry for every level that can be reached, up to 9.
	/// </summary>
	public int TargetScore { get { return Setting.ScoreTable[Level]; } }
    public int LoveItem { get; private set; }
	public float LoveItemRecoverTime { get; private set; }
	public int LevelUpCount { get; private set; }

    #region パーティクルを関する処理
    /// <summary>
    /// Fills the first free slot and returns false when every slot is taken.
    /// </summary>
    private bool CreatePoint()
    {
        for (int i = 0; i < points.Length; i++)
        {
            PointData p = points[i];
            if (p == null)
            {
                points[i] = new PointData();

                // とりあえず生成したので処理を終える
                return true;
            }
        }

        // 作成の余裕が無い
        return false;
    }

    /// <summary>
    /// ポイントの移動先を現在の位置を基準に再計算
    /// </summary>
    private void SetupNextDistinationOfExistsPoint()
    {
        // Moves every existing point one step from where it is now.
        for (int i = 0; i < points.Length; i++)
        {
            PointData p = points[i];
            if (p != null)
            {
                p.UpdatePosition();
            }
        }
    }
    #endregion
}
