/// <summary>
/// Holds the game's tuning constants, such as the score table, point and item scores, level and
/// ending counts, animation timings and ad frequencies, which other classes such as Character read
/// statically.
/// </summary>
public static class Setting
{
	//スコアの獲得値
	public static readonly int[] ScoreTable = new int[]
	{	50
		, 120
		, 200
		, 300
		, 420
		, 540
		, 660
		, 1200
        , 1200
        , 1200
        , 9999
	};

    public const string ReviewUrl = "https://play.google.com/store/apps/details?id=com.dorlavo.cat&hl=ja";
    public const string ShareTitle = "";

    // ポイントの設置反転：右方向へ移動するときに反転するか
    public const bool ReverseWhenMoveToRight = true;

    // ヘルプの枚数
    public const float HelpPageMax = 3;
    // ヘルプのページのスクロール速度
    public const float OpeningSpeed = 128;

    // ゲーム中に設置や動きの更新を行う間隔（秒）
    public const float UpdateObjectSecs = 5f;

    // ポイントの最大数
    public const int MaxPoints = 8;

    // ポイント成功1回で追加するスコア値
    public const int PointAddScore = 5;

    // LoveItemの所持可能数
    public const int LoveItemMax = 3;

    // LoveItem成功1回で追加するスコア値
    public const int LoveItemAddScore = 10;

    // LoveItemの回復にかかる時間（秒）
    public const float LoveItemRecoverSeconds = 180f;

    // ゲーム中に次のLoveItemを設置するまでの秒数
    public const float LoveItemWatingSecs = 2f;

    // 最大レベル
    public const int LastLevel = 6;

    // エンディングのパターン数
    public const int EndingPattern = 3;


    // アニメーション
    public const float CharacterAnimationSecs = 0.75f;
    /// <summary>
    /// After arriving, Character waits this long before showing the catch pose, then holds it for
    /// CharacterCachtGraphicSecs; with 0.2 and 1, the catch ends 1.2 seconds after arrival.
    /// </summary>
    public const float CharacterChangeToCatchAnimationSecs = 0.2f;
    /// <summary>
    /// Length of the linear tween in Character.MoveTo.
    /// </summary>
    public const float CharacterMoveToTargetSecs = 0.2f;
    public const float CharacterChangeCatchTargetSecs = 0.2f;
    public const float CharacterCachtGraphicSecs = 1f;
    public const int LevelUpFlashCount = 3;
    public const float LevelUpFlashTime = 0.3f;
    public const float LevelUpFlashTimeLast = 1.0f;
    public const float LevelUpCharaChangeFinishWaitingTime = 1.5f;

    // インタースティシャル広告を出す頻度
    public const int ItemCatchInterstitialCount = 10;
    public const int DialyInterstitialRate = 2;
}
