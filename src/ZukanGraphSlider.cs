/*
 * Drives a horizontal paging slider whose position is ListSliderOffset: 0 is the first page, and
 * each page lies 320 units further into the negative range. Setup routes a LocalMono handler's
 * press, hold and release callbacks into the private mouse methods, which record drag speed, drag
 * direction and clicks. OnUpdate must run once per frame: it applies the auto-slide, the drag
 * speed or an eased snap to the nearest page edge, in that order of priority, and then clamps the
 * offset to [sliderMaxOffset, 0].
 */
using UnityEngine;
using System;

public class ZukanGraphSlider
{
	/// <summary>
	/// Distance moved per OnUpdate while an auto slide runs.
	/// </summary>
	const float hosei = 60f;
	/// <summary>
	/// When the offset is closer than this to a page edge, it jumps onto the edge instead of easing
	/// toward it.
	/// </summary>
	const float snap = 20f;
	const float pageUnit = 320f;
	const float pageHalfUnit = pageUnit / 2f;
	public bool IsValid = true;
	/// <summary>
	/// Gives the horizontal mouse delta through Latest and is reset on both press and release.
	/// </summary>
	private DelayMouseCounter dc = new DelayMouseCounter(6, 3);
	public Action<Vector2> OnClickedCallback = (pos) =>
	{
		/*	マウスダウンしてすぐにマウスアップしたらクリックとみなして、そのポジションを通知する	*/
	};
	public float ListSliderOffset = 0f;
	private float speed = 0f;
	private Vector2 downPoint;
	private bool mouseState = false;

	private float directionSign;
	private float autoSpeed = 0f;
	public float AutoSpeed
	{
		get { return autoSpeed; }
	}
	private float putoSlideEndPos;
	/// <summary>
	/// Lower clamp for ListSliderOffset, so it should be 0 or negative.
	/// </summary>
	public int sliderMaxOffset;
	
	public void Setup(LocalMono handler, string mouseProcessId)
	{
		handler.AddOnMouseDownCallback(mouseProcessId, (arg1, arg2) =>
		{
			onMouseDown();
			return true;
		});
		handler.AddOnMouseButtonCallback(mouseProcessId, (arg1, arg2) =>
		{
			onMouse();
			return true;
		});
		handler.AddOnMouseUpCallback(mouseProcessId, (arg1, arg2) =>
		{
			onMouseUp();
			return true;
		});
	}

	/// <summary>
	/// Gives the signed distance to the nearest multiple of d2 for non-negative d1, for example
	/// (300, 320) gives -20 and (50, 320) gives 50.
	/// </summary>
	private static float roundMod(float d1, float d2)
	{
		float result = d1 % d2;
		if (result > d2/2f)
		{
			result -= d2;
		}
		return result;
	}

	public bool IsSnapped
	{
		get
		{
			return -ListSliderOffset % pageUnit < 1f;
		}
	}

	/// <summary>
	/// Right targets the next edge strictly past the current one (-100 gives -320, and -320 gives
	/// -640). Left targets the edge at or before it (-100 and -320 both give 0).
	/// </summary>
	public void StartAutoSlide(bool isRight)
	{
		if (isRight)
		{
			float offsetLimit = 0;
			while (offsetLimit <= -ListSliderOffset)
			{
				offsetLimit += pageUnit;
			}
			putoSlideEndPos = -offsetLimit;
			autoSpeed = -hosei;
		}
		else
		{
			float offsetLimit = 0;
			while (-ListSliderOffset > offsetLimit)
			{
				offsetLimit += pageUnit;
			}
			putoSlideEndPos = -(offsetLimit - pageUnit);
			autoSpeed = hosei;
		}
	}

	public void StopAutoSlide()
	{
		autoSpeed = 0f;
	}

	public void OnUpdate()
	{
		if (!IsValid)
		{
			return;
		}
		if (autoSpeed != 0f)
		{
			/*	自動で動いている場合	*/
			if (autoSpeed > 0f)
			{
				// The last step shrinks to exactly the remaining distance. On the next frame the
				// same check sets autoSpeed to 0, which ends the slide.
				if (ListSliderOffset + autoSpeed > putoSlideEndPos)
				{
					autoSpeed = putoSlideEndPos - ListSliderOffset;
				}
			}
			else if (autoSpeed < 0f)
			{
				/*	お皿１枚分を越えたら、そこでとめる	*/
				if (ListSliderOffset + autoSpeed < putoSlideEndPos)
				{
					autoSpeed = putoSlideEndPos - ListSliderOffset;
				}
			}
			ListSliderOffset += autoSpeed;
		}
		else if (mouseState)
		{
			/*	slideしているさいちゅうはスピードに反映	*/
			ListSliderOffset += speed;
		}
		else
		{
			/*	お皿のポジションと大もとの包を見て、包よりもお皿のほうが大きかったら、包のほうに合わせに行く	*/
			float offsetRound = roundMod(-ListSliderOffset, pageUnit);
			// For example, 310 units into a page gives a result of -10, so the offset lands
			// exactly on the next edge.
			if (Mathf.Abs(offsetRound) < snap)
			{
				ListSliderOffset += offsetRound;
			}
			else
			{
				/*	ドラッグ中の移動速度が速く、皿１枚分の移動が途中で止まってしまった場合はきわどいところでのバネでとめに行く	*/
				var oldOffset = -ListSliderOffset % pageUnit;
				// When the drag ended leftward 100 to 160 units into a page, the target becomes
				// the next edge instead of the nearer previous one. For example, 120 gives -200.
				if (directionSign < 0f && 100f < oldOffset && oldOffset < pageHalfUnit)
				{
					offsetRound = -(pageUnit - oldOffset);
				}
				if (directionSign > 0f && (pageUnit-100f) > oldOffset && oldOffset > pageHalfUnit)
				{
					offsetRound = 380f - oldOffset;
				}
				
				// Covers a quarter of the gap each frame, so 100 becomes 75 and then 56.25, until
				// the gap is inside snap.
				ListSliderOffset += offsetRound / 4;
			}
		}

		Debug.Log("autoSpeed = " + autoSpeed);
		Debug.Log("ListSliderOffset = " + ListSliderOffset);

		// Hitting either end also cancels any auto slide.
		if (ListSliderOffset > 0f) {
			ListSliderOffset = 0f;
			autoSpeed = 0f;
		}
		else if (ListSliderOffset < sliderMaxOffset)
		{
			/* 右端での処理 */
			ListSliderOffset = sliderMaxOffset;
			autoSpeed = 0f;
		}
		// Cleared every frame, so drag speed applies only when onMouse ran since the previous
		// OnUpdate.
		mouseState = false;
	}
	
	
	
	private void onMouseDown()
	{
		if (!IsValid)
		{
			return;
		}
		
		/*ドラッグ中かどうかのカウンタ*/
		dc.Reset();
		dc.InitializeXPosition();
		
		/*クリック地点を記憶する*/
		downPoint = new Vector2(UserInput.MousePositionRay.origin.x, UserInput.MousePositionRay.origin.y);
		
		/*スピード初期化*/
		speed = 0f;
	}

	private void onMouse()
	{
		if (!IsValid)
		{
			return;
		}
		
		/*マウスのポジション位置差分をカウンタから取得*/
		dc.SaveMouseXPosition();
		
		/*差分をそのままスピードとする*/
		speed =  dc.Latest;
		
		/*マウスが押された状態(ドラッグ状態)を記録*/
		mouseState = true;
	}


	private void onMouseUp()
	{
		if (!IsValid)
		{
			return;
		}
		
		/*マウスのポジションを計算してマウスのカウンター増減で確認*/
		dc.SaveMouseXPosition();
		dc.Reset();
		
		/*ドラッグが終了した方向を覚えておいて、お皿のバネでとめる場所を計算するときに使用する*/
		directionSign = UserInput.MousePositionRay.origin.x - downPoint.x;

		/*マウスのステートを解放にする。*/
		mouseState = false;
		
		/*クリック地点とリリース地点の差が小さい場合はクリックと判断*/
		Vector2 releasePoint = new Vector2(UserInput.MousePositionRay.origin.x, UserInput.MousePositionRay.origin.y);
		// A click still leaves the normal snap to run on later frames.
		if (Vector2.Distance(downPoint, releasePoint) < 5f)
		{
			/*クリックした位置を返す*/
			OnClickedCallback(downPoint);
		}
	}
}
