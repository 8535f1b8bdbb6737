using UnityEngine;
using System;
using System.Collections;

/*
 * 編集不可のclassです。
 * 改変したい場合は、継承してください。
 */
public abstract class LocalMono : MonoBehaviour
{
	private ZukanActiveCrawler	crawler;

	// ローカルMonoのマウス保隊用
	ArrayList onMouseCallbackInfoList = new ArrayList();
	ArrayList mouseCallbackList = new ArrayList();


	// Updateの後、最後に実行するキューが複数モノ渡された場合を考慮
	// Awake前に登録される処理もあり得るので、格納はlazyにした
	ArrayList lastUpdateQueue;
	ArrayList beforeLastUpdateQueue;

	ArrayList onDestroyQueue = new ArrayList();

	/*
	 * 子要素を全てアクティブ/非アクティブにするための準備を行う。
	 * Awakeで呼ぶ想定。
	 * (各MonoのStart前に正しい状態に戻っているのを期待)
	 */
	protected void StoreActiveChildren() {
		if (this.crawler == null) {
			this.crawler = new ZukanActiveCrawler();
		}
		this.crawler.ScanFull(gameObject);
	}

	/*
	 * 子要素を全て(非)アクティブにします
	 */
	protected void SetActiveStoredChildren(bool isActive) {
		if (this.crawler != null) {
			this.crawler.SetActive(isActive);
		}
	}

	/*
	 * ストアしたchilled分を破棄します
	 */
	protected void ReleaseStoredChildren() {
		if (this.crawler != null) {
			this.crawler.Clear();
			this.crawler = null;
		}
	}

	// メッセンジャー置き換え
	protected void MouseProcess( string subName ) {
		UserInput.MouseProcess("LocalMonoMouseProc", new  object[]{ subName } );
	}

	protected void LocalMonoMouseProc(object p ) {
		object[] pp = p as object[];
		string subName = (pp[1] as object[])[0] as string;
		UserInput.KeyState state = ( UserInput.KeyState)(pp[0]);
		MouseCallback(state, subName);
	}

	public void AddMouseCallbackInfo(string name, UserInput.KeyState key, Func<string, UserInput.KeyState, bool> cb ) {
		onMouseCallbackInfoList.Add(new MouseCallbackInfo(name, key, cb));
	}

		public void AddOnMouseDownCallback(string name, Func<string, UserInput.KeyState, bool> cb ) {
		onMouseCallbackInfoList.Add( new MouseCallbackInfo( name, UserInput.KeyState.Down, cb) );
	}
	public void AddOnMouseUpCallback(string name, Func<string, UserInput.KeyState, bool> cb ) {
		onMouseCallbackInfoList.Add( new MouseCallbackInfo( name, UserInput.KeyState.Up, cb) );
	}

	public void AddOnMouseButtonCallback(string name, Func<string, UserInput.KeyState, bool> cb ) {
		onMouseCallbackInfoList.Add( new MouseCallbackInfo( name, UserInput.KeyState.Button, cb) );
	}

	public void AddMouseCallback(Action<UserInput.KeyState, string> cb)
	{
		mouseCallbackList.Add(cb);
	}

	protected virtual void MouseCallback( UserInput.KeyState key, string subName) {
		foreach( MouseCallbackInfo c in onMouseCallbackInfoList ) {
			if (subName.Equals(c.key) ) {
				if( c.state == UserInput.KeyState.None || c.state == key ) {
					c.callback(subName, key);
				}
			}
		}

		// 旧形式
		foreach( Action<UserInput.KeyState, string> func in mouseCallbackList){
			func(key, subName);
		}
	}
	
	public void addLateUpdateAction(Action a) {
		if( lastUpdateQueue == null ) {
			lastUpdateQueue = new ArrayList();
		}
		lastUpdateQueue.Add( a );
	}
	
	public void addBeforeLateUpdateAction(Action a) {
		if( beforeLastUpdateQueue == null ) {
			beforeLastUpdateQueue = new ArrayList();
		}
		beforeLastUpdateQueue.Add( a );
	}

	public void DestroyThisOnLastUpdate() {
		addLateUpdateAction( () => {
			LocalMono.destroySafety( gameObject );
		});
	}

	protected virtual void onAwake(){
	}
	
	void Awake() {
		onAwake();	
	}
	

	protected virtual void onStart() {
	}
	
	void Start() {
		onStart();
	}

	/// <summary>
	/// Update環境での処理
	/// </summary>
	protected virtual void onUpdate() {
	}
	/// <summary>
	/// PLAYING中支配下でのUpdate
	/// </summary>
	protected virtual void onUpdatePlaying() {
	}
	
	/// <summary>
	/// エディタ下でのUpdate
	/// </summary>
	protected virtual void onEditorUpdate() {
	}

	void Update() {
		onUpdate();
			onUpdatePlaying();
	}
	
	protected virtual void onLateUpdatePlaying() {
	}
	
	
	protected virtual void onEditorLateUpdate() {
	}
	
	protected virtual void onLateUpdate() {
		onLateUpdatePlaying();
	}
	void LateUpdate() {
		if( beforeLastUpdateQueue != null ) {
			foreach( Action a in beforeLastUpdateQueue) {
				a();
			}
			beforeLastUpdateQueue.Clear();
			beforeLastUpdateQueue = null;
		}
	
		onLateUpdate();	

		if( lastUpdateQueue != null ) {
			foreach( Action a in lastUpdateQueue ) {
				a();
			}
			lastUpdateQueue.Clear();
			lastUpdateQueue = null;
		}
	}
	
	protected void display( object obj ) {
		if( DebugFlgChecker.IsDebugMode ) {
			DebugDisplay.PrintMessage( obj );
		}
	}

	public static void destroySafety(UnityEngine.Object obj) {
		if (obj == null) {
			return;
		}
		UnityEngine.Object.Destroy (obj);
	}

	public void AddOnDestroyAction( Action a ) {
		onDestroyQueue.Add(a);
	}

	void OnDestroy() {
		foreach( Action a in onDestroyQueue ) {
			a();
		}
		onDestroyQueue.Clear();
	}
//--------------------
static	public void onBackKeyDown(System.Action i_action){
	#if(UNITY_ANDROID)
	if (Input.GetKeyDown(KeyCode.Escape))
	{
		SystemScene.aamc.StopSeAll();
		i_action();
	}
	#endif
	return;
}
static public void onBackKeyButton(System.Action i_action){
	#if(UNITY_ANDROID)
	if (Input.GetKey(KeyCode.Escape))
	{
		i_action();
	}
	#endif
	return;
}
static public void onBackKeyUp(System.Action i_action){
	#if(UNITY_ANDROID)
	if (Input.GetKeyUp(KeyCode.Escape))
	{
		i_action();
	}
	#endif
	return;
}
//--------------------

}

public class MouseCallbackInfo {
	public string key;
	public UserInput.KeyState state;
	public System.Func<string, UserInput.KeyState, bool> callback;

	public MouseCallbackInfo( string s, UserInput.KeyState k, System.Func<string, UserInput.KeyState, bool> cb ) {
		key = s;
		state = k;
		callback = cb;
	}
}
