/*
 * Shows a creature's status panel: a kenkou gauge and a manpuku gauge, plus an item-effect icon
 * and a time-effect icon. Each gauge is a cover polygon that hides the unfilled right part of a
 * bar 122 units long. Every frame, `onUpdate` starts an animation coroutine for each gauge that is
 * idle, running from the width last shown toward a target width taken from the current mogu. Each
 * coroutine step resizes and moves the cover. `onAwake` finds the seven child polygons and
 * computes the bar's left edge, which `SetMaterial`, `setVisible` and the `SetEffect` methods rely
 * on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalExt;

public class StatusPartsComponent : LocalMono
{
	private int kenkou;
	private int manpuku;
	private UserData userData;
	
	private SimplePolygon m_ikuseiStatus;
	private SimplePolygon m_effectItem;
	private SimplePolygon m_effectTime;
	
	private SimplePolygon m_kenkouGauge;
	private SimplePolygon m_manpukuGauge;
	
	private SimplePolygon kenkouGaugeCover;
	private SimplePolygon manpukuGaugeCover;
	
	/// <summary>
	/// Local x of the bar's left edge. It is the kenkou gauge centre minus 122 / 2 in integer
	/// division (61), so a centre at 0 gives -61. Both gauges use this value.
	/// </summary>
	private float gaugeMinX;
	
	public int Kenkou{
		set{kenkou = value;}
	}
	
	public int Manpuku{
		set{manpuku = value;}
	}
	
	/// <summary>
	/// Depends on the polygon references found in `onAwake`.
	/// </summary>
	public void SetMaterial(Material mat)
	{
		m_ikuseiStatus.SetMaterial(mat);
		m_effectItem.SetMaterial(mat);
		m_effectTime.SetMaterial(mat);
		m_kenkouGauge.SetMaterial(mat);
		m_manpukuGauge.SetMaterial(mat);
		kenkouGaugeCover.SetMaterial(mat);
		manpukuGaugeCover.SetMaterial(mat);
	}
	
#region 初期化
	
	// バーの長さ(ゲージカバーの幅が最大になるとき)
	private readonly int barRange = 122;
	
	/// <summary>
	/// Child polygons are looked up by object name. `setVisible(true)` then shows them all,
	/// provided every lookup succeeded.
	/// </summary>
	protected override void onAwake()
	{
		base.onAwake();
		
		userData = AppHelper.GetUserData();
		
		var dbgStr = kenkou.ToString();
		dbgStr = manpuku.ToString();
		
		
		//------------------
		// UI更新
		//------------------
		m_ikuseiStatus = this.GetComponentFromChildren<SimplePolygon>	("IkuseiStatus"							);
		m_effectItem = this.GetComponentFromChildren<SimplePolygon>	("StatusEffectItem"						);
		m_effectTime = this.GetComponentFromChildren<SimplePolygon>	("StatusEffectTime"						);
		
		m_kenkouGauge = this.GetComponentFromChildren<SimplePolygon>	("StatusKenkouGauge"					);
		m_manpukuGauge = this.GetComponentFromChildren<SimplePolygon>	("StatusManpukuGauge"					);
		
		kenkouGaugeCover = this.GetComponentFromChildren<SimplePolygon>	("KenkouGaugeCover"
		                                                                );
		manpukuGaugeCover = this.GetComponentFromChildren<SimplePolygon>	("ManpukuGaugeCover"
		                                                                );

		// ステータスゲージの左端のx座標
		gaugeMinX = m_kenkouGauge.GetLocalPosition().x - barRange / 2;
		
		setVisible(true);
	}
    #endregion
    
    protected override void onStart ()
    {
        base.onStart ();
        
            
    }
    
    /// <summary>
    /// A new animation from the last finished value is started once the previous one has ended, so
    /// only one coroutine writes each cover at a time.
    /// </summary>
    protected override void onUpdate ()
    {
    	base.onUpdate ();

		
		// ゲージ更新
		applyKenkou();
		applyManpuku();
    }
    
#region UI更新
    
    /// <summary>
    /// Returns false and changes nothing if any of the seven polygons is missing, for example when
    /// it is called before `onAwake`. Otherwise it sets them all and returns true.
    /// </summary>
    public bool setVisible(bool i_b){
	    if (m_ikuseiStatus == null)
	    {
	    	return false;
	    }
	    if (m_effectItem == null)
	    {
	    	return false;
	    }
	    if (m_effectTime == null)
	    {
	    	return false;
	    }
	    if (m_kenkouGauge == null)
	    {
	    	return false;
	    }
	    if (m_manpukuGauge == null)
	    {
	    	return false;
	    }
	    if (kenkouGaugeCover == null)
	    {
	    	return false;
	    }
	    if (manpukuGaugeCover == null)
	    {
	    	return false;
	    }
	    
	    m_ikuseiStatus.visible = i_b;
		m_effectItem.visible = i_b;
		m_effectTime.visible = i_b;
		
		m_kenkouGauge.visible = i_b;
		m_manpukuGauge.visible = i_b;
		
		kenkouGaugeCover.visible = i_b;
		manpukuGaugeCover.visible = i_b;
		
		return true;
    }
    
    /// <summary>
    /// `n` is a filled width in bar units (0 to 122), not a percentage. The cover's `localScale.x`
    /// becomes the unfilled width, and its centre is placed in the middle of the unfilled part. For
    /// example, n 97.6 gives rate 0.8 and cover 24.4, centred at `gaugeMinX` + 109.8, so the right
    /// edge meets `gaugeMinX` + 122.
    /// </summary>
    private void SetKenkouGauge(float n)
    {
		int max = 100;
		if (max == 0) return;
		
		// ゲージカバーの幅を計算
		float rate = n / barRange;
		float gaugeCoverWidth = barRange * (1.0f - rate);
		float gaugeWidth = barRange * rate;
		
		// ゲージカバーを更新
		Vector3 coverScale = kenkouGaugeCover.transform.localScale;
		coverScale.x = gaugeCoverWidth;
		kenkouGaugeCover.transform.localScale = coverScale;

		// 中心位置を算出
		Vector3 coverPosition = kenkouGaugeCover.transform.localPosition;
		coverPosition.x = gaugeMinX + gaugeWidth + gaugeCoverWidth / 2;
		kenkouGaugeCover.transform.localPosition = coverPosition;
    }
    
    
    /// <summary>
    /// The width the last kenkou animation ended at, which is where the next one starts.
    /// `kenkouAnimFrame` is -2 while no animation runs, so the check in `applyKenkou` always passes
    /// then.
    /// </summary>
    private float dispKenkouValue = 0.0f;
    private int kenkouAnimFrame = -2;
    private void applyKenkou()
	{
		// A running coroutine stamps the current frame number. If it stamped frame 100, then at
		// frame 101 the difference is 1 and no new animation starts; after it ends, the -2 value
		// lets the next frame start one.
		if (Time.frameCount - kenkouAnimFrame <= 1) return;
		float startVal = dispKenkouValue;
		float aimVal = getKenkouAim(userData.GetCurrentMogu().Kenkou);
			
		var anum = new AnimationNumber(startVal, aimVal, AnimationNumber.FadingFrame);
		
		//START COROUTINE
		this.StartKenkouAnim(this, anum);
	}

	public void StartKenkouAnim(MonoBehaviour mono, AnimationNumber dispVal)
	{
		mono.StartCoroutine(this.kenkouAnimProc(dispVal));
	}
	
	/// <summary>
	/// Each step stamps the frame, advances the number by one frame and applies `Current`. On the
	/// step where `OnFinish` fires, that value is still applied before `End` is stored and the
	/// stamp is cleared.
	/// </summary>
	IEnumerator kenkouAnimProc(AnimationNumber dispVal)
	{
		var loopFlag = true;
		dispVal.AddOnFinish(()=>{loopFlag = false;});
		
		while(true)
		{
			this.kenkouAnimFrame = Time.frameCount;
			dispVal.Frame();
			this.SetKenkouGauge(dispVal.Current);
			
			if(loopFlag == false){
				this.dispKenkouValue = dispVal.End;
				this.kenkouAnimFrame = -2;
				yield break;
			}
			else{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Treats kenkou as 0 to 100 of the full bar. For example, 50 gives 0.5 × 122 = 61.
	/// </summary>
	private float getKenkouAim(int kenkou)
	{
		//animationframe 5
		// ゲージカバーの幅を計算
		// (80/100) * 122 = 97.6
		float width = (kenkou / 100f) * barRange;	// 実数の割り算にする

		return width;
	}
	
	
	// マンプク度のゲージを更新
	// n: マンプク度の値
    private void SetManpukuGauge(float n)
    {
		// Same layout as the kenkou gauge, but it does nothing while the current mogu's manpuku
		// max is 0.
		int max = userData.GetCurrentMogu().GetManpukuMax();
		if (max == 0) return;
		
		// ゲージカバーの幅を計算
		float rate = n / barRange;
		float gaugeCoverWidth = barRange * (1.0f - rate);
		float gaugeWidth = barRange * rate;
		
		// ゲージカバーを更新
		Vector3 coverScale = manpukuGaugeCover.transform.localScale;
		coverScale.x = gaugeCoverWidth;
		manpukuGaugeCover.transform.localScale = coverScale;

		// 中心位置を算出
		Vector3 coverPosition = manpukuGaugeCover.transform.localPosition;
		coverPosition.x = gaugeMinX + gaugeWidth + gaugeCoverWidth / 2;
		manpukuGaugeCover.transform.localPosition = coverPosition;
    }
    
    
    /// <summary>
    /// Same role for manpuku as `dispKenkouValue` and `kenkouAnimFrame` have for kenkou.
    /// </summary>
    private float dispManpukuValue = 0.0f;
    private int manpukuAnimFrame = -2;
    private void applyManpuku()
	{
		if (Time.frameCount - manpukuAnimFrame <= 1) return;
		float startVal = dispManpukuValue;
		float aimVal = getManpukuAim(userData.GetCurrentMogu().Manpuku);
			
		var anum = new AnimationNumber(startVal, aimVal, AnimationNumber.FadingFrame);
		
		//START COROUTINE
		this.StartManpukuAnim(this, anum);
	}

	public void StartManpukuAnim(MonoBehaviour mono, AnimationNumber dispVal)
	{
		mono.StartCoroutine(this.manpukuAnimProc(dispVal));
	}
	
	IEnumerator manpukuAnimProc(AnimationNumber dispVal)
	{
		var loopFlag = true;
		dispVal.AddOnFinish(()=>{loopFlag = false;});
		
		while(true)
		{
			this.manpukuAnimFrame = Time.frameCount;
			dispVal.Frame();
			this.SetManpukuGauge(dispVal.Current);
			
			if(loopFlag == false){
				this.dispManpukuValue = dispVal.End;
				this.manpukuAnimFrame = -2;
				yield break;
			}
			else{
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Scales manpuku against the current mogu's own maximum. For example, 30 of a max of 60 gives
	/// 0.5 × 122 = 61.
	/// </summary>
	private float getManpukuAim(int manpuku)
	{
		//animationframe 5
		// ゲージカバーの幅を計算
		// (80/100) * 122 = 97.6
		float width = (float)manpuku / (float)userData.GetCurrentMogu().GetManpukuMax() * (float)barRange;	// 実数の割り算にする

		return width;
	}
	
	/// <summary>
	/// `Add1` and `Add2` choose the icon's texture position; any other flag hides it. `DirtyFlag`
	/// makes the polygon apply the change.
	/// </summary>
	public void SetEffectItem()
	{
		var currentMogu = userData.GetCurrentMogu();
		if (currentMogu.AddFoodFlg == Mogu.EnumAddFoodFlg.Add1) {
			m_effectItem.TextureSourceLeft = 392;
			m_effectItem.visible = true;
		}else if(currentMogu.AddFoodFlg == Mogu.EnumAddFoodFlg.Add2){
			m_effectItem.TextureSourceLeft = 344;
			m_effectItem.visible = true;
		}else{
			m_effectItem.visible = false;
		}
		
		m_effectItem.DirtyFlag = true;
	}
	
	/// <summary>
	/// `Short1` and `Short2` choose the icon's texture position; any other flag hides it.
	/// `DirtyFlag` makes the polygon apply the change.
	/// </summary>
	public void SetEffectTime()
	{
		var currentMogu = userData.GetCurrentMogu();
		if (currentMogu.TansakuJikanFlg == Mogu.EnumTansakuJikanFlg.Short1) {
			m_effectTime.TextureSourceLeft = 368;
			m_effectTime.visible = true;
		}else if(currentMogu.TansakuJikanFlg == Mogu.EnumTansakuJikanFlg.Short2){
			m_effectTime.TextureSourceLeft = 320;
			m_effectTime.visible = true;
		}else{
			m_effectTime.visible = false;
		}
		
		m_effectTime.DirtyFlag = true;
	}

#endregion
}
