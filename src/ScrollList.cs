using UnityEngine;

/// <summary>
/// Scrolling list of plates: rows going down, or columns going right when isYoko. The subclass sets
/// the layout fields, builds the plates and calls init(). Plate i shows item startId + i.
/// adjustCell places the plates and fills them again; it runs from init() and whenever the list
/// moves by a whole plate (the plates are reused). Smaller moves only shift the plates.
/// </summary>
public abstract class ScrollList : LocalMono
{
	/// <summary>
	/// Travel of the pointer from the press beyond which the touch is a drag, not a click.
	/// </summary>
	private const float CLICK_RANGE = 5.0f;

	// 1フレームごとの減速
	private const float SPEED_DECAY = 0.9f;

	//--レイアウト (継承先がbase.onAwakeの前に設定)
	protected GameObject[] plates;
	protected int platesNum;			// 作ったプレート数
	protected int platesNumMax;
	protected int platesDispNum;
	protected int itemNum;				// 項目数
	protected float plateHeight;		// プレートの間隔 (isYokoなら幅)
	protected float plateTopY;			// 先頭の項目の位置 (一番上までスクロールした時)
	protected float plateBottomY;		// 最後の項目の位置 (一番下までスクロールした時)
	protected float frameWindowHeight;	// 見える範囲の長さ (スクロールバーの長さの割合に使う)
	protected bool isYoko;
	protected bool isDispScrollBar;		// スクロールできる時だけtrue (init()が決める)

	//--スクロール状態
	protected int startId;				// 先頭のプレートが表示する項目
	protected float startPos;			// 先頭のプレートの位置
	protected float topY;				// 一番上からスクロールした量 (0 = 一番上)
	protected float movePos;			// 最後に動いた量
	protected float speed;				// 指を離した後の慣性 (1フレームの移動量)

	//--スクロールバー
	protected GameObject scrollBar;
	protected GameObject scrollBarBg;
	protected ScrollBarBgComponent scrollBarBgComponent;
	protected ScrollBarMoverComponent scrollBarMoverComponent;
	private GameObject scrollBarBaseOf;
	private Vector3 scrollBarBasePos;	// バーの中央 (プレハブの位置)

	//--タッチ
	private bool isDrag;
	private bool isClick;
	private bool isTouch;
	private bool isTouchPrev;
	private float touchStartPos;
	private float touchPrevPos;
	private DelayCounter delayCounter = new DelayCounter(6, 3);

	public int PlatesNum { get { return platesNum; } }
	public int PlatesNumMax { get { return platesNumMax; } }
	public int StartId { get { return startId; } }
	public float StartPos { get { return startPos; } }
	public float Move { get { return movePos; } }
	public bool IsDispScrollBar { get { return isDispScrollBar; } }
	public ScrollBarMoverComponent ScrollBarMoverComponent { get { return scrollBarMoverComponent; } }

	/// <summary>
	/// False once the touch has travelled more than a few units since the press, so a plate's
	/// release after a drag is not taken as a pick. It keeps its value after the release.
	/// </summary>
	public bool IsClick { get { return isClick; } }

	/// <summary>
	/// True while ScrollMove gets the touch. An owner may clear it every frame before its input
	/// and call Release() when it went from true to false (the finger left the list).
	/// </summary>
	public bool IsTouch { get { return isTouch; } set { isTouch = value; } }
	public bool IsTouchPrev { get { return isTouchPrev; } set { isTouchPrev = value; } }

	// 並ぶ向き: 後ろの項目がある方向 (縦は下、横は右)
	private float dir { get { return isYoko ? 1.0f : -1.0f; } }

	/// <summary>
	/// Back to the top, stopped and untouched. The plates are not moved until init().
	/// </summary>
	protected override void onAwake()
	{
		base.onAwake();
		startId = 0;
		startPos = plateTopY;
		topY = 0.0f;
		movePos = 0.0f;
		speed = 0.0f;
		isDrag = false;
		isTouch = false;
		isTouchPrev = false;
		delayCounter.Reset();
	}

	/// <summary>
	/// Inertia after a fling; it stops at either end.
	/// </summary>
	protected override void onUpdate()
	{
		base.onUpdate();
		// 指がリストの外で離れた時もドラッグを終える
		if(isDrag && !Input.GetMouseButton(0)) {
			Release();
		}
		if(isDrag || speed == 0.0f) {
			return;
		}
		movePositionY(speed);
		if(topY <= 0.0f || topY >= getMaxTopY()) {
			speed = 0.0f;
			return;
		}
		speed *= SPEED_DECAY;
		if(Mathf.Abs(speed) < 0.1f) {
			speed = 0.0f;
		}
	}

	/// <summary>
	/// Lays the plates out again from startId/startPos (kept within the list) and sizes the scroll
	/// bar. Call it after the plates exist and itemNum is set.
	/// </summary>
	public void init()
	{
		isDispScrollBar = getMaxTopY() > 0.0f;
		speed = 0.0f;

		// startId/startPosからスクロール量を出す (冷蔵庫は保存した値を入れてから呼ぶ)
		float top = startId * plateHeight + (plateTopY - startPos) * dir;
		setTop(top, true);

		if(scrollBarMoverComponent != null) {
			float scale = 1.0f;
			if(itemNum > 0 && plateHeight > 0.0f) {
				scale = Mathf.Clamp01(frameWindowHeight / (itemNum * plateHeight));
			}
			scrollBarMoverComponent.IsScaleSet = false;
			scrollBarMoverComponent.setMoverScale(scale);
			scrollBarMoverComponent.setVisible(isDispScrollBar);
		}
		if(scrollBarBgComponent != null) {
			scrollBarBgComponent.setVisible(isDispScrollBar);
		}
		updateScrollBar();
	}

	/// <summary>
	/// Moves the list with the pointer along its axis. Down starts a drag, Button follows the
	/// pointer, Up lets go with the speed of the last moves.
	/// </summary>
	public void ScrollMove(UserInput.KeyState key)
	{
		Vector3 origin = UserInput.MousePositionRay.origin;
		float pos = isYoko ? origin.x : origin.y;

		switch(key) {
		case UserInput.KeyState.Down:
			isDrag = true;
			isClick = true;
			isTouch = true;
			touchStartPos = pos;
			touchPrevPos = pos;
			speed = 0.0f;
			delayCounter.Reset();
			break;
		case UserInput.KeyState.Button:
			// 押した所がリストの外なら動かさない
			if(!isDrag) break;
			isTouch = true;
			float delta = pos - touchPrevPos;
			touchPrevPos = pos;
			if(Mathf.Abs(pos - touchStartPos) > CLICK_RANGE) {
				isClick = false;
			}
			delayCounter.Save(delta);
			movePositionY(delta);
			break;
		case UserInput.KeyState.Up:
			Release();
			break;
		}
	}

	/// <summary>
	/// Ends the drag; the list goes on with the largest of the last moves and slows down.
	/// </summary>
	public void Release()
	{
		isTouch = false;
		if(!isDrag) return;
		isDrag = false;
		speed = delayCounter.MaxAbsValue;
		delayCounter.Reset();
	}

	/// <summary>
	/// Moves the plates by move along the list's axis (up or right is plus), no further than the
	/// ends.
	/// </summary>
	public void movePositionY(float move)
	{
		if(move == 0.0f) return;
		setTop(topY - dir * move, false);
		updateScrollBar();
	}

	/// <summary>
	/// Places plate i at startPos plus i plate heights, fills it with item i_startId + i and
	/// returns true. The subclass draws its own plates.
	/// </summary>
	protected virtual bool adjustCell(int i_startId, float i_startPos, float move)
	{
		return false;
	}

	// 最後の項目がplateBottomYに来るまでスクロールできる
	private float getMaxTopY()
	{
		float max = (itemNum - 1) * plateHeight - Mathf.Abs(plateBottomY - plateTopY);
		return Mathf.Max(0.0f, max);
	}

	private void setTop(float top, bool force)
	{
		top = Mathf.Clamp(top, 0.0f, getMaxTopY());
		// 項目数を超えないよう先頭の項目を抑える。その分プレートは先頭から外れた位置に来る
		int maxStartId = Mathf.Max(0, itemNum - platesNum);
		int id = 0;
		if(plateHeight > 0.0f) {
			id = Mathf.Clamp((int)(top / plateHeight), 0, maxStartId);
		}
		float pos = plateTopY - dir * (top - id * plateHeight);

		movePos = top - topY;
		topY = top;
		if(force || id != startId) {
			startId = id;
			startPos = pos;
			// プレートができる前はinit()で並べる
			if(isPlatesReady()) {
				adjustCell(startId, startPos, movePos);
			}
			return;
		}
		startPos = pos;
		shiftPlates();
	}

	private bool isPlatesReady()
	{
		if(plates == null) return false;
		for(int i = 0; i < plates.Length; i++) {
			if(plates[i] == null) return false;
		}
		return true;
	}

	// 中身はそのまま、位置だけ合わせる
	private void shiftPlates()
	{
		if(plates == null) return;
		for(int i = 0; i < plates.Length; i++) {
			if(plates[i] == null) continue;
			Vector3 p = plates[i].transform.localPosition;
			if(isYoko) {
				p.x = startPos + dir * i * plateHeight;
			} else {
				p.y = startPos + dir * i * plateHeight;
			}
			plates[i].transform.localPosition = p;
		}
	}

	// つまみはスクロール量に合わせてバーの端から端まで動く
	private void updateScrollBar()
	{
		if(scrollBar == null || scrollBarMoverComponent == null) return;
		if(scrollBarBaseOf != scrollBar) {
			scrollBarBaseOf = scrollBar;
			scrollBarBasePos = scrollBar.transform.localPosition;
		}
		if(!isDispScrollBar) return;

		float scale = Mathf.Clamp01(frameWindowHeight / (itemNum * plateHeight));
		float travel = scrollBarMoverComponent.ScrollBarRange - scrollBarMoverComponent.calcMoverRange(scale);
		float rate = topY / getMaxTopY();
		Vector3 p = scrollBarBasePos;
		if(isYoko) {
			p.x += dir * travel * (rate - 0.5f);
		} else {
			p.y += dir * travel * (rate - 0.5f);
		}
		scrollBar.transform.localPosition = p;
		if(movePos != 0.0f) {
			scrollBarMoverComponent.setVisible(true);
		}
	}
}
