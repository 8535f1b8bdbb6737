/*
 * Shows a horizontal scrolling strip of five plates, each holding one furniture thumbnail, and
 * fills it from the furniture list that SystemScene holds. onAwake wires the toggle button and the
 * scroll collision. It sizes the loader and plate arrays from resetParam and starts loading a
 * plate prefab and a material for each slot. onStart sorts the furniture data into the Kabe and
 * Tansu lists. onUpdate stays in the Loading state until every loader is done, then instantiates
 * the plates, applies the current furniture type and hands control to the ScrollList base update.
 * The chosen type lives in HeyaRoot.KaguTypeState, which SetKaguType, adjustCell and
 * GetCurrentKaguList read to pick a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LocalExt;

public class HeyaSelectBox : ScrollList {

	/// <summary>
	/// Loading holds the strip back until every prefab and material load has finished, and Update
	/// runs the base scrolling. None is never assigned in this class.
	/// </summary>
	enum State
	{
		None,
		Loading,
		Update
	}

	/// <summary>
	/// Swaps between the Kabe and Tansu lists. Its texture source top is 112 when idle and 168
	/// while held.
	/// </summary>
	SimplePolygon kirikaeButton;
	HeyaRoot heyaRoot;
	
	SimplePolygon m_collision;
	/// <summary>
	/// Parallel to plates: index i is the same slot in both arrays, and in both loader arrays too.
	/// </summary>
	HeyaSelectBoxPlateComponent[] plateComponent;
	
	ResourceLoader<GameObject>[] plateLoader;
	
	ResourceLoader<Material>[] matLoader;
	
	
	/// <summary>
	/// startLoading reads matName[i] for each slot, so platesNum (5 from resetParam) must not
	/// exceed the five entries here.
	/// </summary>
	string[] matName = {
			"common/Accessory/Materials/SelBoxMat0",
			"common/Accessory/Materials/SelBoxMat1",
			"common/Accessory/Materials/SelBoxMat2",
			"common/Accessory/Materials/SelBoxMat3",
			"common/Accessory/Materials/SelBoxMat4" };
	
	SystemScene systemScene;
	
	/// <summary>
	/// Both lists are only appended to, in addKagu, and the properties below hand out these same
	/// list objects.
	/// </summary>
	List<KaguData> kaguListKabe = new List<KaguData>();
	List<KaguData> kaguListTansu = new List<KaguData>();
	
	State state;
	
	public List<KaguData> KaguListKabe {
		get {
			return kaguListKabe;
		}
	}
	public List<KaguData> KaguListTansu {
		get {
			return kaguListTansu;
		}
	}
	
	/// <summary>
	/// Sorts each entry of SystemScene's furniture list into kaguListKabe or kaguListTansu, using
	/// the type derived from its Id, and drops entries of any other type. It returns with both
	/// lists untouched when the list is null. It appends without clearing, so a second call would
	/// repeat every entry.
	/// </summary>
	void addKagu()
	{
		KaguDataList kaguDataList = systemScene.KaguDataListProp;
		if (kaguDataList == null)
		{
			return;
		}

		for (int i = 0; i < kaguDataList.Data.Count; ++i)
		{
			AppHelper.KaguType type = AppHelper.GetKaguType(kaguDataList.Data[i].Id);

			switch (type)
			{
				case AppHelper.KaguType.Kabe:
					kaguListKabe.Add(kaguDataList.Data[i]);
					break;
				case AppHelper.KaguType.Tansu:
					kaguListTansu.Add(kaguDataList.Data[i]);
					break;
				default:
					break;
			}
		}
	}

	protected override void onAwake()
	{
		// GameObject.Find returns null when no active object has this name, and GetComponent on
		// that result then throws.
		heyaRoot = GameObject.Find("HeyaRoot(Clone)").GetComponent<HeyaRoot>();
		
		kirikaeButton = this.GetComponentFromChildren<SimplePolygon>("HeyaKirikae");
		setVisible(true);
		
		m_collision = this.GetComponentFromChildren<SimplePolygon>("ListCollision");
		// Ignores events for other names, and scrolls only when PlatesNum is at least PlatesNumMax
		// - 1; with the maximum of 5, a count of 4 or 5 scrolls.
		m_collision.AddMouseCallback((UserInput.KeyState ket, string str) => {

			if (str.CompareTo("ListCollision") != 0) {
				return;
			}

			if (this.PlatesNum < this.PlatesNumMax - 1) {
				return;
			}
	
			// プレート数が上限数のときのみ、コリジョンの判定をする
			ScrollMove(ket);
		});
		
		// Releasing the toggle flips KaguTypeState between Kabe and Tansu and leaves any other
		// value as it is. SetKaguType then re-applies the plates for that type.
		kirikaeButton.AddOnMouseUpCallback("SelectBoxComponent", (str, key) => {
			switch (heyaRoot.KaguTypeState)
			{
				case AppHelper.KaguType.Kabe:
					heyaRoot.KaguTypeState = AppHelper.KaguType.Tansu;
					break;
				case AppHelper.KaguType.Tansu:
					heyaRoot.KaguTypeState = AppHelper.KaguType.Kabe;
					break;
				default:
					break;
			}
			SetKaguType(heyaRoot.KaguTypeState);
			return true;
			});
		
		// The pressed row only lasts while this callback keeps firing, because onUpdate puts 112
		// back every frame before MouseProcess runs.
		kirikaeButton.AddOnMouseButtonCallback("SelectBoxComponent", (str, key) => {
			kirikaeButton.TextureSourceTop = 168;
			return true;
			});
		
		heyaRoot = GameObject.Find("HeyaRoot(Clone)").GetComponent<HeyaRoot>();
		systemScene = GameObject.Find("SystemScene").GetComponent<SystemScene>();
		
		// Sets platesNum to 5. The arrays created below are sized by it, so this call must come
		// first.
		resetParam();
		
		base.onAwake();
		
		plates = new GameObject[platesNum];
		
		plateComponent = new HeyaSelectBoxPlateComponent[platesNum];
		
		plateLoader = new ResourceLoader<GameObject>[platesNum];
		matLoader = new ResourceLoader<Material>[platesNum];
		for ( int i = 0; i<platesNum; ++i) {
			plateLoader[i] = new ResourceLoader<GameObject>();
			matLoader[i] = new ResourceLoader<Material>();
		}
		
		setUpScrollBar();
		// The state is set to Loading before the loads start, so onUpdate keeps polling from the
		// first frame.
		state = State.Loading;
		startLoading();
	}

	protected override void onStart()
	{
		base.onStart();
		// Runs after onAwake has located systemScene, which addKagu reads.
		addKagu();
	}
	
	protected override void onUpdate()
	{
		// Resets the button to its idle row. The MouseProcess calls that follow may replace it
		// with the pressed row in the same frame.
		kirikaeButton.TextureSourceTop = 112;
		MouseProcess("ScaleBarParentComponent");
		MouseProcess("SelectBoxComponent");
		MouseProcess("ListCollision");
		
		kirikaeButton.DirtyFlag = true;

		switch (state)
		{
			case State.Loading:
				bool isDone = true;
			    // Every material loader and every plate loader must report IsDone; a single
			    // pending one keeps the strip in Loading for this frame.
			    for(int i = 0; i < platesNum; i++) {
					if(!matLoader[i].IsDone) {
						isDone = false;
					}		
					if(!plateLoader[i].IsDone) {
						isDone = false;
					}
				}
				if(!isDone) {
					break;
				}
				
			    for(int i = 0; i<platesNum; ++i) {
			        plates[i] = GameObject.Instantiate(plateLoader[0].Resource) as GameObject;
					plateComponent[i] = plates[i].GetComponent<HeyaSelectBoxPlateComponent>();
			        Material mat = matLoader[i].Resource;
			        // Slot i gets its own material, so plate 2 shows SelBoxMat2.
			        plateComponent[i].Icon.GetComponent<MeshRenderer>().material = mat;
			    }
			
				// This runs only after the plates exist, because setup reaches into
				// plateComponent. The state switches last, so base.onUpdate first runs with the
				// plates already set up.
				SetKaguType(heyaRoot.KaguTypeState);
				heyaRoot.SetPlateCallback();
				state = State.Update;
				break;
			case State.Update:
				base.onUpdate();
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// Finds the scroll bar parts by scene object name and fixes the mover's range at 303.
	/// </summary>
	void setUpScrollBar()
	{
		scrollBar = GameObject.Find("BarMover");
		scrollBarBg = GameObject.Find("BarBG");
		scrollBarMoverComponent = scrollBar.GetComponent<ScrollBarMoverComponent>();
		scrollBarBgComponent = scrollBarBg.GetComponent<ScrollBarBgComponent>();
		scrollBarMoverComponent.ScrollBarRange = 303f;
	}

	/// <summary>
	/// Each visible plate is parented to this box and placed at x = i_startPos, y = -55, z = 0. It
	/// is then moved i * plateHeight along its own x axis, so with a plateHeight of 88, plate 2
	/// sits 176 further along. Plate i shows item i + startId of the current list; for example, a
	/// startId of 3 puts item 3 on plate 0. Only min(platesNum, list count) plates are touched, and
	/// the method returns true in every case.
	/// </summary>
	protected override bool adjustCell(int i_startId, float i_startPos, float move)
	{
		Vector3 localPosition = new Vector3(0,0,0);

		// For a type other than Kabe or Tansu the list stays empty, so no plate is laid out.
		List<KaguData> curKaguData = new List<KaguData>();
		switch (heyaRoot.KaguTypeState)
		{
			case AppHelper.KaguType.Kabe:
				curKaguData = kaguListKabe;
				break;
			case AppHelper.KaguType.Tansu:
				curKaguData = kaguListTansu;
				break;
			default:
				break;
		}

		for(int i = 0, max = Mathf.Min(platesNum, curKaguData.Count); i < max; ++i)
		{
			plates[i].transform.parent = this.transform;

			localPosition = plates[i].transform.localPosition;

			localPosition.x = i_startPos;
			localPosition.z = 0;
			localPosition.y = -55.0f;

			plates[i].transform.localPosition = localPosition;

			plates[i].transform.Translate(i*plateHeight, 0, 0);

			Debug.Log("i = 131219_" + i);
			Debug.Log("startId = 131219_" + startId);

			plateComponent[i].SetIcon(curKaguData[i+startId].Id);

		}

		return true;
	}
	
	/// <summary>
	/// Returns null for any id outside 0 to platesNum - 1. Before loading completes, the entries
	/// themselves are still null.
	/// </summary>
	public HeyaSelectBoxPlateComponent GetPlate(int id)
	{
		if (0 > id || platesNum <= id) {
			return null;
		}
		return plateComponent[id];
	}
	
	public SelectBox GetParent()
	{
		// The parent transform must exist and carry a SelectBox component.
		return this.transform.parent.GetComponent<SelectBox>();
	}
	
	/// <summary>
	/// Returns the live list itself, not a copy, so a caller's changes reach this box. A type other
	/// than Kabe or Tansu gets a new empty list.
	/// </summary>
	public List<KaguData> GetCurrentKaguList()
	{
		List<KaguData> curKaguData = new List<KaguData>();
		switch (heyaRoot.KaguTypeState)
		{
			case AppHelper.KaguType.Kabe:
				curKaguData = kaguListKabe;
				break;
			case AppHelper.KaguType.Tansu:
				curKaguData = kaguListTansu;
				break;
			default:
				break;
		}

		return curKaguData;
	}
	
	/// <summary>
	/// The type argument is not used; the current type of HeyaRoot decides the list. Capped by the
	/// list size, but i + startId must still stay below Count.
	/// </summary>
	public void SetIcon(AppHelper.KaguType type)
	{
		List<KaguData> curKaguData = GetCurrentKaguList();
		
		for( int i = 0, max = Mathf.Min(platesNum, curKaguData.Count); i < max; ++i )
		{
			plateComponent[i].SetIcon(curKaguData[i+startId].Id);
		}
	}

	/// <summary>
	/// For each slot, this lets the plate release its loader and then destroys the plate's
	/// GameObject. If it is called before loading completes, the plateComponent entries are still
	/// null.
	/// </summary>
	public void DestroySafety()
	{
		for ( int i = 0; i<platesNum; ++i ) {
			plateComponent[i].DestroySafety();
			LocalMono.destroySafety(plates[i]);
		}
	}
	
	/// <summary>
	/// Each slot starts a load of the same plate prefab path, together with its own material from
	/// matName.
	/// </summary>
	void startLoading()
	{
	    for ( int i = 0; i<platesNum; ++i ) {
	        plateLoader[i].StartLoading( this, "common/Prefabs/HeyaSelectBoxPlate" );
	        matLoader[i].StartLoading( this, matName[i] );
	    }
	}
	
	/// <summary>
	/// itemNum takes the chosen list's size, and any other type keeps the previous itemNum. setup
	/// then shows or hides plates to match.
	/// </summary>
	public  void SetKaguType(AppHelper.KaguType type)
	{
		switch (type)
		{
			case AppHelper.KaguType.Kabe:
				itemNum = kaguListKabe.Count;
				break;
			case AppHelper.KaguType.Tansu:
				itemNum = kaguListTansu.Count;
				break;
			default:
				break;
		}
		setup();
	}
	
	/// <summary>
	/// Activates the first itemNum plates and deactivates the rest; for example, with 3 Tansu
	/// items, plates 3 and 4 are hidden. resetParam then restores the fixed layout values and zero
	/// speed before init.
	/// </summary>
	void setup()
	{
		for (int i = 0; i < platesNum; i++) {
			if( i >= itemNum) {
				plateComponent[i].gameObject.SetActiveRecursively(false);
			} else {
				plateComponent[i].gameObject.SetActiveRecursively(true);
			}
		}
		
		resetParam();

		init();
	}
	
	/// <summary>
	/// These layout values are fixed. platesNum equals platesNumMax (5), and startPos begins at
	/// plateTopY, -115.
	/// </summary>
	void resetParam()
	{
		platesNumMax = 5;
		platesDispNum = 5;
		plateHeight = 88;
		plateTopY = -115.0f;	//	プレートの縦幅が違うので、そのずれを計算
		plateBottomY = 115.0f;

		frameWindowHeight = 320;

		isYoko = true;
		
		platesNum = platesNumMax;
		startPos = plateTopY;
		speed = 0f;
	}
	
	bool setVisible(bool b)
	{
		kirikaeButton.visible = b;
		return true;
	}
}
