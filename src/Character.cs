/*
 * Animates a UI character drawn through a RawImage: a two-frame walk loop in Update, random
 * wandering tweened with iTween, and a catch sequence started by MoveTo. Each level has three
 * textures loaded from Resources, two walk frames and a catch pose, and the next level's set is
 * preloaded in the background so ReloadGraphic can swap it in. Mode.Catch pauses both the walk
 * loop and random moves until the catch sequence ends and calls finishAction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

public class Character : MonoBehaviour
{
    private RawImage rawImage;
    private float updateFrame = 0f;
    private int frameIndex = 0;

    /// <summary>
    /// Slots 0 and 1 hold the walk frames and slot CATCH_GRAPHIC the catch pose; a non-null last
    /// slot marks a fully loaded set, since both load paths fill it last.
    /// </summary>
    private Object[] currentGraphics = new Object[GRAPHIC_MAX];
    private Object[] nextGraphics = new Object[GRAPHIC_MAX];

    private Mode mode;
    private bool lockAnimation = false;

    private UnityAction moveEndAction = null;
    private UnityAction finishAction = null;
    private bool forLevelUp;

    private const int GRAPHIC_MAX = 3;
    private const int FRAME_MAX = 2;
    private const int CATCH_GRAPHIC = 2;

	[SerializeField]
	private float baseScale = 1f;

	// 中央から400px以上離れた場合に中央に戻す
	private const float SAFTY_AREA = 400f;

	void Awake()
	{
        rawImage = GetComponent<RawImage>();

		// Replaces the serialized value with the object's current x scale, which SetTexture then
		// reapplies uniformly.
		baseScale = transform.localScale.x;
	}

    void Start()
    {
        ReloadGraphic(false);
    }

    void Update()
    {
        if (mode == Mode.Catch)
        {
            return;
        }

        if (rawImage == null || currentGraphics[currentGraphics.Length - 1] == null)
        {
            return;
        }

        updateFrame -= Time.deltaTime;
        if (!lockAnimation && updateFrame <= 0f)
        {
            updateFrame = Setting.CharacterAnimationSecs;
            // With FRAME_MAX 2 the index alternates 0, 1, 0, so the walk loop never shows the
            // catch pose in slot 2.
            frameIndex = (frameIndex+1) % FRAME_MAX;
            SetTexture(currentGraphics[frameIndex] as Texture);
        }
    }

    /// <summary>
    /// 表示
    /// </summary>
    /// <param name="visible">If set to <c>true</c> visible.</param>
    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// アニメーションを切る
    /// </summary>
    /// <param name="isLock">If set to <c>true</c> is lock.</param>
    public void SetLockAnimation(bool isLock)
    {
        lockAnimation = isLock;
    }

    //-------------------main-------------------

    // アニメーションするときのターゲットの場所
    private Vector3 lastTarget = Vector3.zero;

    /// <summary>
    /// ランダムに動く
    /// </summary>
    /// <param name="time">Time.</param>
    public void MoveRandomPlace(float time)
    {
        if (mode == Mode.Catch)
        {
            return;
        }

		Vector3 pos;
        // 中央から離れすぎている場合は中央に寄せる
        if (transform.localPosition.magnitude > SAFTY_AREA) {
            // Example: at (500, 0) the step is (-30, 0) and the target becomes (470, 0);
            // lastTarget is left unchanged in this branch.
            pos = (Vector3.zero - transform.localPosition).normalized * 30;
		} else {
			// Draws grid offsets from -75 to 60 in steps of 15, since the int Random.Range
			// excludes 5. Any point other than lastTarget differs by at least 15, so the loop
			// repeats only when it draws lastTarget again.
			do
			{
				pos = new Vector3(Random.Range(-5, 5) * 15, Random.Range(-5, 5) * 15);
				var diff = pos - lastTarget;
				if (diff.magnitude >= 5)
				{
					break;
				}
			}
			while (true);
            lastTarget = pos;
        }
        var target = transform.localPosition + pos;

		// 鏡向きにする
		var reverse = (transform.localPosition.x < target.x);
		// Turns 180 degrees about Y when the target lies to the right and 0 otherwise, mirroring
		// the image.
		transform.localRotation = Quaternion.AngleAxis(reverse ? 180 : 0, Vector3.up);

        iTween.Stop(gameObject, "move");
        iTween.MoveTo(gameObject, iTween.Hash("x", target.x, "y", target.y, "islocal", true, "time", time, "easeType", iTween.EaseType.linear));
    }

    public void MoveTo(Vector3 position, UnityAction moveEndAction, UnityAction finishAction, bool forLevelUp = false)
    {
        mode = Mode.Catch;
        this.moveEndAction = moveEndAction;
        this.finishAction = finishAction;
        this.forLevelUp = forLevelUp;

        SetTexture(currentGraphics[0] as Texture);
        updateFrame = Setting.CharacterAnimationSecs;

        var reverse = (transform.localPosition.x < position.x);
		transform.localRotation = Quaternion.AngleAxis(reverse ? 180 : 0, Vector3.up);

        iTween.Stop(gameObject, "move");
        // When the tween ends after CharacterMoveToTargetSecs, iTween calls OnMoveComplete on this
        // object by name.
        iTween.MoveTo(gameObject, iTween.Hash("x", position.x, "y", position.y, "islocal", true, "time", Setting.CharacterMoveToTargetSecs, "easeType", iTween.EaseType.linear, "oncomplete", "OnMoveComplete", "oncompletetarget", gameObject));
    }

    void OnMoveComplete()
    {
        moveEndAction.Invoke();

        if (forLevelUp)
        {
            mode = Mode.Walk;
            finishAction.Invoke();
        }
        else
        {
            // The coroutine shows the catch pose after 0.2 s and holds it for 1 s, then returns to
            // frame 0; only after that does it leave Catch mode and call finishAction.
            StartCoroutine(StartCatchGraphigs(finishAction));
        }
    }

    //-------------------------------------------

    /// <summary>
    /// グラフィックを再読込みします
    /// </summary>
    /// <param name="async">If set to <c>true</c> async.</param>
    public void ReloadGraphic(bool async = true)
    {
        var gameData = GameData.Instance;
        var level = gameData.Level;
        var basePath = string.Format("Characters/c{0:D}_", level);

        // The first animation step comes one animation interval after a reload.
        updateFrame = Setting.CharacterAnimationSecs;

        // IMPORTANT: ScrollViewで表示している場合、Refreshを行うと子の状態が不正になるため表示を切る
        rawImage.texture = null;

        // If the preload has not finished, the current level's set is loaded synchronously;
        // otherwise the old set is unloaded and the preloaded one takes its place. Example: level
        // 3 loads Characters/c3_0 to c3_2, then preloads c4_0 to c4_2.
        if (nextGraphics[nextGraphics.Length-1] == null) {
            for (int i = 0; i < GRAPHIC_MAX; i++) {
                currentGraphics[i] = Resources.Load(basePath + i);
            }
        }
        else {
            for (int i = 0; i < GRAPHIC_MAX; i++) {
                Resources.UnloadAsset(currentGraphics[i]);
                currentGraphics[i] = nextGraphics[i];
                nextGraphics[i] = null;
            }
        }

        SetTexture(currentGraphics[0] as Texture);

        // 次のキャラクターのアセットをロードしておく
        if (level < Setting.LastLevel)
        {
            // Skipped at Setting.LastLevel, so nextGraphics stays empty and the next reload falls
            // back to synchronous loading.
            StartCoroutine(StartLoadNextGraphigs(string.Format("Characters/c{0:D}_", level + 1)));
        }
    }

    /// <summary>
    /// 次のキャラクターのアセットをロードする
    /// </summary>
    IEnumerator StartLoadNextGraphigs(string basePath)
    {
        for (int i = 0; i < GRAPHIC_MAX; i++) {
            var rr = Resources.LoadAsync(basePath + i);
            yield return rr;
            nextGraphics[i] = rr.asset;
        }
    }

    /// <summary>
    /// キャッチ時のグラフィック切り替えを行います
    /// </summary>
    /// <returns>The catch graphigs.</returns>
    IEnumerator StartCatchGraphigs(UnityAction finishAction)
    {
        yield return new WaitForSeconds(Setting.CharacterChangeToCatchAnimationSecs);
        SetTexture(currentGraphics[CATCH_GRAPHIC] as Texture);

        yield return new WaitForSeconds(Setting.CharacterCachtGraphicSecs);
        SetTexture(currentGraphics[0] as Texture);

        mode = Mode.Walk;
        finishAction.Invoke();
    }

    /// <summary>
    /// テクスチャを設定する
    /// </summary>
    /// <param name="texture">Texture.</param>
    void SetTexture(Texture texture)
    {
        rawImage.texture = texture;
        // Resizes the rect to each texture's pixel size, and the line below reapplies the one
        // uniform scale.
        rawImage.SetNativeSize();
        rawImage.rectTransform.localScale = Vector3.one * baseScale;
    }

    enum Mode
    {
        Walk = 0,
        Catch,
    }
}
