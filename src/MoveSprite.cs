using UnityEngine;

public class MoveSprite : LocalMono
{

		/*! @brief 自動追従用オブジェクトの取得 */
		protected		GameObject	mover;


		/// <summary>
		/// Unset until startMove is called, so the sprite stays still.
		/// </summary>
		bool		m_bMove;	//!< フラグ;動いているかどうか
		protected	float		m_velocityX;//!< X方向移動量
		Vector3	m_appearPos;//!< 出現座標
		float		m_disappearPosX;//!< 消滅X座標
		protected	bool	m_bDirRight;//!< 向きのフラグ

	/*! @brief 初期化 */
	protected override void onAwake() {
		base.onAwake();
		
		// Both the appear and disappear positions start at zero until startMove supplies them.
		Vector3	appearPos = new Vector3( 0, 0, 0 );
		m_appearPos	= appearPos;
		m_disappearPosX = 0;
	}
	
		/** 更新前処理 */
		protected override void onUpdate() {
				base.onUpdate();

			// Before startMove, and after stopMove, the mover is left untouched.
			if (!m_bMove) return;
			if (mover == null) return;

			// Moves by m_velocityX per frame, not per second, so speed depends on frame rate.
			mover.transform.Translate(m_velocityX, 0, 0);
		}


		/// <summary>
		/// 移動中かどうか取得する
		/// </summary>
		public bool bMove {
			get { return m_bMove; }
		} 
		
		
		/// <summary>
		/// X軸移動量を取得する
		/// </summary>
		public float velocityX {
			get { return m_velocityX; }
			set { m_velocityX = value; }
		} 
		
		
		/// <summary>
		/// 最初に出現させる座標	を取得する
		/// </summary>
		public Vector3 appearPos {
			get { return m_appearPos; }
		} 
		
		
		/// <summary>
		/// 画面外に消える座標を取得する(X)
		/// </summary>
		public float disappearPosX {
			get { return m_disappearPosX; }
		} 



	/*! @brief 更新処理（LateUpdate） */
	protected override void onLateUpdate() {
		base.onLateUpdate();
	}
	

		#region [メソッド] 開始・停止
		//! @name		メソッド　開始・停止
		//! @{

			/*! @brief 動作開始する
			    @param		i_appVec	初期出現座標
			    @param		i_disAppX	消失座標（X）
			    @param		i_vX		移動速度（X）
			    @return		なし										*/
			protected void startMove( Vector3 i_appVec, float i_disAppX, float i_vX ){
				m_bMove = true;
				m_appearPos = i_appVec;
				m_disappearPosX = i_disAppX;
				m_velocityX = i_vX;
				// mover must be assigned before this call; the position is set in parent-local
				// space.
				mover.transform.localPosition = m_appearPos;

				//向きを決める
				if(m_appearPos.x <= m_disappearPosX){
					m_bDirRight	=	true;
				}else{
					m_bDirRight	=	false;
				}

				return;
			}



			/*! @brief 動作停止する
			    @return		なし										*/
			public void stopMove(){
				// Position and velocity are kept, so the movement can be inspected after stopping.
				m_bMove = false;
				return;
			}

		//! @}
		#endregion

}
