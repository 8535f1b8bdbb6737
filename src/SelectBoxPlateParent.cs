/*
 * Builds and drives the horizontal list of selection plates on top of ScrollList. onAwake sets the
 * layout, sizes the per-plate arrays, finds the scroll bar objects by name and starts loading a
 * plate prefab and a material for each slot. onUpdate waits until every loader is done, then
 * instantiates the plates, assigns their materials, calls init and registers the plate callback on
 * the owning AccessoryScene. Only after that does ScrollList's onUpdate run each frame. adjustCell
 * lays the plates out along x and reloads their icons for the current start id.
 */
using UnityEngine;
using LocalExt;

/**
 *  èŸ¯è§¦éƒœé˜ªé–ƒæˆ¾é–ƒãƒžè­¦é—˜è»Šé˜ƒã™é–ƒã®.
 */
public class SelectBoxPlateParent : ScrollList 
{
    private enum State
    {
        None, Loading, Update
    }

    private SelectBoxPlateComponent[] plateComponent;

    private ResourceLoader<GameObject>[] plateLoader;

    private ResourceLoader<Material>[] matLoader;

    private State state;

    /// <summary>
    /// One material per plate slot, indexed by slot, so platesNum cannot exceed these 5 entries.
    /// </summary>
    private string[] matName = new string[]
    {
        "common/Accessory/Materials/SelBoxMat0",
        "common/Accessory/Materials/SelBoxMat1",
        "common/Accessory/Materials/SelBoxMat2",
        "common/Accessory/Materials/SelBoxMat3",
        "common/Accessory/Materials/SelBoxMat4",
    };

    private int atamaItemNum = 10;

    protected override void onAwake()
    {
        // The layout fields are set before base.onAwake so they are already in place while
        // ScrollList's awake runs.
        this.platesNumMax = 5;   //  é—•çŠ°ç§³é–µå²¿çƒé˜˜éŸå¦ä¸œé˜”åž·è¹Œ.
        this.platesDispNum = 5;
        this.plateHeight = 88.0f;
        this.plateTopY = -115.0f;
        this.plateBottomY = 115.0f;
        this.frameWindowHeight = 320.0f;
        this.isYoko = true;
        this.startPos = this.plateTopY;

        base.onAwake();

        // èŸ­é˜®è¶³é—•çŠ°ãƒ»é–è½ŽçžŽå…˜èŸ¯åŸŽô¾†šé¯–ï¾‚é–ƒã™é˜”åž·èœ·ç«¥벆ï½©é˜”å‰„å§·éŽé˜ªæ²®ïˆæ…µì—–±îçŽè°œé˜Ãã›ç›…è™.
        // èŸ­é˜®è¶³é—•çŠ°ãƒ»éŽã›é˜•ã›çECÔé˜”å‰„å§·éŽé˜ªèº°ï¤‡é–¬å‰¤é–ƒèŸ›çƒé˜˜éŸå«é˜ã®é–¨æ¸£îˆé–ƒã™è™.
        this.itemNum = this.atamaItemNum;
        // èŸ­é˜®è¶³é™·é˜˜èˆŽé©¯é˜¿åŽšî‚‡é’è±¸å¦è¹Œ.
        this.platesNum = this.platesNumMax;
        // é–¨å—‰æ…µæ™·é–€ãƒ¼å°‹è‚ºé˜˜èœœä¹žç·©ãƒ™ç†™é¯–ã»æ…«é—˜å“¨é˜®è¶³çŽå‡Œé˜”åŸŽîµãƒ—é–¿å•£é˜ªç¥žæž¡é–¨ç¾Šé–°ãƒ»î„§é¯–îæ­»è¹Œ.
        if(this.platesNum > this.itemNum) this.platesNum = this.itemNum;

        // platesNum is the smaller of platesNumMax and itemNum: min(5, 10) gives 5 plates, and
        // every array below uses that length.
        this.plates = new GameObject[this.platesNum];
        this.plateComponent = new SelectBoxPlateComponent[this.platesNum];
        this.plateLoader = new ResourceLoader<GameObject>[this.platesNum];
        this.matLoader = new ResourceLoader<Material>[this.platesNum];
        for(int index = 0;index<this.platesNum;++index) {
            this.plateLoader[index] = new ResourceLoader<GameObject>();
            this.matLoader[index] = new ResourceLoader<Material>();
        }

        // Objects named BarMover and BarBG have to be active in the scene at this point, since
        // GameObject.Find returns null otherwise and the next lines use the result.
        this.scrollBar = GameObject.Find("BarMover");
        this.scrollBarBg = GameObject.Find("BarBG");

        this.scrollBarMoverComponent = this.scrollBar.GetComponent<ScrollBarMoverComponent>();
        this.scrollBarBgComponent = this.scrollBarBg.GetComponent<ScrollBarBgComponent>();
        // Replaces the default 280 track length, so thumb sizes for this list are computed from
        // 303.
        this.scrollBarMoverComponent.ScrollBarRange = 303.0f;

        this.state = State.Loading;

        this.startLoading();
    }

    protected override void onStart()
    {
        base.onStart();
    }

    protected override void onUpdate()
    {
        switch(this.state) {
        case State.Loading:
            // Loading counts as done only when every material and prefab loader reports IsDone; a
            // single pending loader keeps the list waiting.
            bool isLoadingDone = true;
            for(int index = 0;index<this.platesNum;++index) {
                if(false == this.matLoader[index].IsDone) isLoadingDone = false;
                if(false == this.plateLoader[index].IsDone) isLoadingDone = false;
            }
            if(false == isLoadingDone) return;

            this.setup();

            // Runs once, because the state then moves to Update; it reaches AccessoryScene through
            // the parent SelectBox.
            this.GetParent().GetParent().SetPlateCallback();   // ç²‰å‹»é—…ç„¶îš™é©¥è™¹ç•ç˜•おé¯–ãã›ç›™é ¦åŠµçƒÈ¨é©ªä»‹å®µé¯–é–ƒãƒ¼é–¨æ¸£îˆè¹Œ.

            this.state = State.Update;
            break;
        case State.Update:
            base.onUpdate();
            break;
        }
    }

    /// <summary>
    /// èŸ›îˆ†åŽšã™ç§³éµã—æžŒæˆç£éœ°æœ—å¥¨îˆé•¹ï¤‹å¥„è­˜ã¢î šðð™ð€éœ˜ä¾ƒä«®é–˜ã‚Šé¯–é–ƒã®é–ƒ.
    /// </summary>
    /// <returns><c>true</c>, if cell was adjusted, <c>false</c> otherwise.</returns>
    /// <param name="i_startPos">I_start position.</param>
    protected override bool adjustCell(int i_startId, float i_startPos, float move)
    {
        Vector3 pos = new Vector3(0.0f, 0.0f, 0.0f);
        for(int index = 0;index<this.platesNum;index++) {
            // Each plate is re-parented under this list before its local position is set, so
            // positions are relative to the list.
            this.plates[index].transform.parent = this.transform;
            pos = this.plates[index].transform.localPosition;
            pos.x = i_startPos;
            pos.y = 0.0f;
            this.plates[index].transform.localPosition = pos;

            // Shifts each plate by index * plateHeight along its own x axis: plate 2 ends up 176
            // units beyond plate 0.
            this.plates[index].transform.Translate(index * this.plateHeight, 0.0f, 0.0f);

            AccessoryScene parent = this.GetParent().GetParent();
            // Icon ids are index + i_startId, which have to stay within the 12 paths per type in
            // SelectBoxPlateComponent.
            this.plateComponent[index].SetIcon(index + i_startId, parent.State);
        }
        return true;
    }
    
    public SelectBoxPlateComponent GetPlate(int id) {
        // Ids outside 0 to platesNum - 1 return null instead of throwing.
        if(0 > id || this.platesNum <= id) return null;
        return this.plateComponent[id];
    }

    public SelectBox GetParent() {
        return this.transform.parent.GetComponent<SelectBox>();
    }

    /// <summary>
    /// é»˜é˜®å¯‡å¶ãƒ»èŸ­é˜®è¶³é—˜æ»‚æ±Ÿé–«ãŒé–¢å¼æœé™Œé˜ï¾é–ƒï¾é¯–é–ƒï½¤é–ƒã®é¯–é–ƒãƒ›é–ƒã™é–ƒã™é¯–é–ƒï½é¯–é–ƒï¾.
    /// </summary>
    /// <param name="type">Type.</param>
    public void SetIcon(AccessoryScene.EnumAccessoryType type) {
        for(int i = 0;i<this.platesNum;i++) {
            this.plateComponent[i].SetIcon(i + this.startId, type);
        }
    }

    public void DestroySafety()
    {
        for(int index = 0;index<this.platesNum;index++) {
            // plateComponent entries are filled only by setup, so this expects loading to have
            // finished.
            this.plateComponent[index].DestroySafety();
            destroySafety(this.plates[index]);
        }
    }

    private void startLoading()
    {
        for(int index = 0;index<this.platesNum;++index) {
            this.plateLoader[index].StartLoading(this, "common/Prefabs/SelectBoxPlate");
            this.matLoader[index].StartLoading(this, matName[index]);
        }
    }

    private void setup()
    {
        for(int index = 0;index<this.platesNum;++index) {
            // Each slot instantiates its own copy of its loaded prefab and takes the material
            // loaded for the same index.
            this.plates[index] = GameObject.Instantiate(this.plateLoader[index].Resource) as GameObject;
            this.plateComponent[index] = this.plates[index].GetComponent<SelectBoxPlateComponent>();

            Material mat = this.matLoader[index].Resource;
            this.plateComponent[index].Icon.GetComponent<MeshRenderer>().material = mat;
        }

        // init runs only after every plate and its component exist.
        this.init();
    }
}
