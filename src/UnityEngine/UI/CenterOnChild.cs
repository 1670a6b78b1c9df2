using UnityEngine;
using System.Collections;

namespace UnityEngine.UI
{
	/// <summary>
	/// Snaps a paged ScrollRect to the nearest active child and animates Prev, Next and Jump.
	/// </summary>
	public class CenterOnChild : MonoBehaviour
	{
		private const float DEFAULT_DURATION = 0.2f;

		/// <summary>
		///  Having movement track (mouse or touch) and animating values
		///  has been separated out into a separate component so it can be
		///  disabled/enabled separately from this scripts animation/event logic.
		/// </summary>
		/// <value>The scroll rect component.</value>
		protected ScrollRect Scroll{
			get{
				if(scroll == null)
				{
					scroll = GetComponentInParent<ScrollRect>();
				}
				return scroll;
			}
		}
		private ScrollRect scroll;

		/// <summary>
		/// スクロールを中断する場合
		/// </summary>
		[SerializeField]
		private bool scrolling = false;

		/// <summary>
		/// スクロール移動が完了するまでの時間 (単位 : 秒)
		/// </summary>
		/// <value>The duration.</value>
		public float Duration{ get; set; }

		/// <summary>
		/// 現在表示しているページ
		/// </summary>
		/// <value>The current page.</value>
		public int CurrentPage { get; private set; }

		/// <summary>
		/// 移動中
		/// </summary>
		[SerializeField]
		private bool moving = false;

		/// <summary>
		/// スクロール移動値
		/// </summary>
		private Vector2 pos;

		/// <summary>
		/// スクロール時間
		/// </summary>
		private Vector2 time;

		/// <summary>
		/// スクロールタイプ
		/// </summary>
		[SerializeField]
		private DirectionType directionType;

		public enum DirectionType
		{
			Horizontal = 0,
			Vertical,
		}

		// イベント
		public System.Action<int> OnChangeStart; // スクロール (移動) 開始
		public System.Action<int> OnChangeFinish; // スクロール (移動) 終了

		// Use this for initialization
		void Start ()
		{
			Duration = DEFAULT_DURATION;

			if (Scroll) {
				scroll.onValueChanged.AddListener (OnValueChange);
			}
		}

		// Update is called once per frame
		void Update ()
		{
			// A drag ends when the mouse or touch is released; OnValueChange sets scrolling while
			// the content moves.
			if (scrolling && Input.GetMouseButtonUp (0)) {
				scrolling = false;

				// 現在のページを計算
				// スクロール移動が中断された場合は中断した位置で止める
				CalcCurrentPage (0, false);
				// If a snap animation is already running, the drag result is left alone rather
				// than starting a new snap.
				if (moving) {
					return;
				}

				// スクロール移動終了した場合は、一番近い項目にスナップして停止させる
				Setup (0, false);
			}

			Move ();
		}

		/// <summary>
		/// 前
		/// </summary>
		public void Prev ()
		{
			Setup (-1, false);
		}

		/// <summary>
		/// 次
		/// </summary>
		public void Next ()
		{
			Setup (1, false);
		}

		/// <summary>
		/// ジャンプ
		/// </summary>
		/// <param name="page">Page.</param>
		public void Jump (int page)
		{
			Setup (page, true);
		}

		void Setup (int offset, bool jump)
		{
			if (!Scroll) {
				Debug.LogWarning ("ScrollRectが取得できません");
				return;
			}

			// ページ数計算
			int page = 0;
			Transform parent = scroll.content.transform;
			for (int i = 0; i < scroll.content.transform.childCount; i++) {
				if (parent.GetChild (i).gameObject.activeSelf)
					page++;
			}

			// 割合
			float size = 1f / (page - 1);
			float val = CalcCurrentPage (offset, jump);

			// 戻値が負の場合は不正な値のため処理を行わない
			if (val < 0f) {
				// A target outside 0..1, such as Prev on the first page, is ignored.
				return;
			}

			// 値設定
			pos.y = val;
			// スクロールを開始する移動時間を取得する
			time.y = Duration * (Mathf.Abs (pos.x - pos.y) / size);
			// ジャンプの場合は即座にセットする
			time.x = jump ? 0f : time.y;

			// 移動中に設定
			moving = true;

			// 移動開始を通知する
			if (OnChangeStart != null) {
				OnChangeStart (CurrentPage);
			}
		}

		/// <summary>
		/// 直近の項目を計算し、現在のページを算出する
		/// </summary>
		/// <returns>The current page.</returns>
		/// <param name="offset">Offset.</param>
		/// <param name="jump">If set to <c>true</c> jump.</param>
		float CalcCurrentPage (int offset, bool jump)
		{
			int page = 0;
			Transform parent = scroll.content.transform;
			for (int i = 0; i < scroll.content.transform.childCount; i++) {
				if (parent.GetChild (i).gameObject.activeSelf)
					page++;
			}

			// サイズ
			float size = 1f / (page - 1);
			// 値
			float val = 0f;
			// ページ
			int pageIndex = 0;

			// ジャンプ動作か？
			if (jump) {
				// ページそのままのため
				pageIndex = offset;
				val = pageIndex * size;
			} else {
				// 割合で求める
				switch (directionType) {
				case DirectionType.Horizontal:
					{
						// 左右
						// 比率を求める
						pos.x = scroll.horizontalNormalizedPosition;
						// ページを求める
						val = pos.x / size;
						break;
					}
				case DirectionType.Vertical:
					{
						// 上下
						// 比率を求める
						pos.x = scroll.verticalNormalizedPosition;
						// ページを求める
						val = pos.x / size;
						break;
					}
				}
				// ページ数 (四捨五入)
				pageIndex = Mathf.RoundToInt (val) + offset;
				val = pageIndex * size;
			}

			// 見つからない場合
			if (val < 0f || val > 1f) {
				return -1f;
			}

			// 現在のページを設定
			CurrentPage = pageIndex;

			return val;
		}

		/// <summary>
		/// 移動処理
		/// </summary>
		void Move ()
		{
			// While idle it keeps CurrentPage in step with manual scrolling.
			if (!moving) {
				// スクロール中以外は、現在のページを算出するのみ
				CalcCurrentPage (0, false);
				return;
			}

			// 残り時間
			time.x -= Time.deltaTime;
			// 経過時間
			float deltaTime = 0f;

			if (time.x > 0f) {
				// 経過時間の割合を、残り時間から計算する
				deltaTime = (1f - time.x / time.y);
			} 
			else {
				// 残り時間が「0」以下の場合は、移動終了
				deltaTime = 1f;
				moving = false;

				// スクロール終了後に、コールバックを必ず呼び出すため、コルーチンを開始しておく
				StartCoroutine (StartFinishMoving ());
			}

			// 位置設定
			float val = Mathf.Lerp (pos.x, pos.y, deltaTime);
			switch (directionType) {
			case DirectionType.Horizontal:
				scroll.horizontalNormalizedPosition = val;
				break;
			case DirectionType.Vertical:
				scroll.verticalNormalizedPosition = val;
				break;
			}
		}

		/// <summary>
		/// スクロール終了時のコールバックを呼び出す
		/// </summary>
		/// <returns>The finish moving.</returns>
		IEnumerator StartFinishMoving ()
		{
			yield return null;

			// 移動終了を通知する
			if (OnChangeFinish != null) {
				OnChangeFinish (CurrentPage);
			}

			scrolling = false;
		}

		/// <summary>
		/// 値変更 (スクロール中に呼ばれる)
		/// 条件を満たせばスクロールを途中で中断する
		/// </summary>
		/// <param name="value">Value.</param>
		void OnValueChange (Vector2 value)
		{
			scrolling = true;
		}
	}
}
