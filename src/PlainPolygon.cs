/*
 * Draws a flat rectangle mesh sized PlainBoardWidth by PlainBoardHeight, centred on the object and
 * tinted with BaseColor, with an optional MeshCollider. calculateParams creates the mesh once and
 * then resets its vertices, colours and collider. It runs in Awake, on every Update while the
 * editor is not playing, and in play mode only when DirtyFlag is set, which it then clears.
 * LateUpdate passes the visible flag to the renderer, and the mesh the component created is
 * destroyed with it.
 */
using UnityEngine;

/*
 * PlainPolygonクラスは平面ボードを描画するための
 * コンポーネントです。
 * MeshRendererとMeshFilterはコンポーネントはDestroyされなければ消えません。
 * 重複なしでMeshRendererとMeshFilterを置いてください。
 */
[ExecuteInEditMode]
[RequireComponent( typeof(MeshRenderer ))]
[RequireComponent( typeof(MeshFilter) )]
public class PlainPolygon : LocalMono
{
	/// <summary>
	/// 背景色を変えずに更新されたかどうかを判定するデーティブラグ
	/// 更新されたらTrueにして、更新処理が終わったらFalseにしてください
	/// </summary>
	public bool DirtyFlag { get; set; }

	public Color 	BaseColor;
	public int 	    PlainBoardWidth;
	public int 	    PlainBoardHeight;
	public bool     IsMeshCollider;

	private Mesh	myMesh;
	private Texture	texture;
	private	bool		visible;
	
	/// <summary>
	/// Awake内で初期セットしフリーズで作成したメッシュを解放します
	/// (Destroyしないとメッシュが残ります)
	/// </summary>
	protected override void onAwake() {
		base.onAwake();
		myMesh	 	= null;
        calculateParams();
	}


	/// <summary>
	/// 毎回の更新処理
	/// (エディタ編集中・開始時対応)
	/// </summary>
	protected override void onUpdate() {
		base.onUpdate();
		
		// ExecuteInEditMode makes Update run in the editor, so rebuilding every frame shows
		// inspector edits at once.
		if (!Application.isPlaying	) {
            calculateParams();	
		} else if (DirtyFlag) {
			calculateParams();
		}
	}
	
	protected override void onLateUpdate() {
		base.onLateUpdate();
		renderer.enabled = visible;
	}

	
	void OnDestroy() {
		destroySafety(myMesh);
	}
	
	
	
	
	
	/// <summary>
	/// 矩形パラメータ更新前の処理
	/// </summary>
	 
	protected virtual void onPreCalculateParams() {
	
	}
	
	/// <summary>
	/// 矩形情報の最終更新
	/// </summary>
	private void calculateParams() {
    	if (myMesh == null	) {
			myMesh	 	= MeshCreator.CreateMesh();
			myMesh.name = "PlainPolygon";
			// The filter's previous mesh is destroyed before it is replaced, so it does not
			// linger.
			destroySafety(GetComponent< MeshFilter >().mesh);
			GetComponent< MeshFilter >().mesh = myMesh;
		}
		this.onPreCalculateParams();
        this.recalculateSize();
		this.refreshColor();
		MeshCollider meshCollider = gameObject.GetComponent<MeshCollider>();
		// A collider is added only when none exists, so repeated rebuilds never stack colliders.
		// With the flag off, any existing collider is removed.
		if (IsMeshCollider) {
			if (meshCollider == null) {
				gameObject.AddComponent<MeshCollider>();
			}
		} else {
			destroySafety(meshCollider);
		}
		visible = true;
		DirtyFlag	= false;
    }
	
	
	private void recalculateSize() {
		// Example: width 100 and height 50 give corners at x ±50 and y ±25, in the order top-left,
		// top-right, bottom-left, bottom-right.
		float halfWidth 	= 0.5f * PlainBoardWidth;
		float halfHeight 	= 0.5f * PlainBoardHeight;
		myMesh.vertices = new Vector3[] {
                         new Vector3( -halfWidth,  halfHeight, 0 ),
			             new Vector3(  halfWidth,  halfHeight, 0),
			             new Vector3( -halfWidth, -halfHeight, 0),
		    			 new Vector3(  halfWidth, -halfHeight, 0)
	    };
	} 
	
	void refreshColor() {	
		// The loop covers as many entries as the mesh's current colour array has, setting each to
		// BaseColor.
		Color[]	colors	=	myMesh.colors;
		for ( int vertex_id = 0; vertex_id < colors.Length;++vertex_id) {
			colors[vertex_id] = BaseColor;
		}
		myMesh.colors = colors;
	}
}
