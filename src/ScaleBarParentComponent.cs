/*
 * Drives a horizontal slider that sets one accessory scale. A rate between 0 and 1 moves the Mover
 * knob and stretches the BGWhite fill. The same rate is turned into a scale between
 * Accessory.MinScale and Accessory.MaxScale. SetScaleFromUserData, called from onStart, reads the
 * three Vector2 scales from user data, and only ApplyScaleUserData writes them back. Clicks on the
 * ScaleBar polygon convert the pointer x to a rate, and setSpriteScale stores the resulting scale
 * in whichever Vector2 matches the type last passed to SetState.
 */
using UnityEngine;
using LocalExt;

/**
 *  çºƒï©žè­™é­é™¦ãƒ»ƒè³ã—é««‚‹é¯›ã¾ã‚“é›ã¨.
 */
public class ScaleBarParentComponent : LocalMono
{
    private SimplePolygon scaleBar;

    private SimplePolygon mover;

    private SimplePolygon bgWhite;

    private SimplePolygon bgBlack;

    /// <summary>
    /// é¯–é–ƒãƒ†æ…•é‡–é–ƒèŸ›é¯–é–ƒã˜é¯–é–ƒã®.
    /// </summary>
    const float barRange = 220.0f;

    /// <summary>
    /// 0%çš„ãªè­«çœå“ºé—‹é˜é«®çœç¸²ã¦ŽçœŽçœ—ã±É”ã˜é¯–.
    /// </summary>
    const float zeroPos = -110.0f;

    /// <summary>
    /// 100%çš„ãªè­«æœèˆŽé—‹é˜é«®æœç¸²ã¦ŽæœŽæœ—ã±É”ã˜é¯–.
    /// </summary>
    const float maxPos = 110.0f;

    private UserData userData;
    
    /// <summary>
    /// Holds the last scale computed by SetScaleBarFromRate, which always lies between MinScale and
    /// MaxScale because the rate is clamped first.
    /// </summary>
    private float scale;
    private Vector2 atamaScale;
    private Vector2 senakaScale;
    private Vector2 karadaScale;
    /// <summary>
    /// Selects which of the three scales setSpriteScale writes; it changes only through SetState
    /// and holds the enum's default value until then.
    /// </summary>
    private AccessoryScene.EnumAccessoryType state;

    public Vector2 AtamaScale { get {return this.atamaScale;} }
    public Vector2 SenakaScale { get {return this.senakaScale;} }
    public Vector2 KaradaScale { get {return this.karadaScale;} }

    protected override void onAwake()
    {
        base.onAwake();
        this.userData = AppHelper.GetUserData();

        this.scaleBar = this.GetComponentFromChildren<SimplePolygon>("ScaleBar");
        this.mover = this.GetComponentFromChildren<SimplePolygon>("Mover");
        this.bgBlack = this.GetComponentFromChildren<SimplePolygon>("BGBlack");
        this.bgWhite = this.GetComponentFromChildren<SimplePolygon>("BGWhite");
        this.setVisible(true);

        this.userData = AppHelper.GetUserData();
    }

    public void SetScaleBarFromScale(float scale) {
        // Mover邏ï¼æ€§çœ‰é—œçœéŽçœ£è«å–‚éƒœÉ”ç™ªçŸ½ã¦é•¹ï¤‚å››é—˜ï¼çµžæœŽéŽæœ¬è«–éƒœÉ”ç™ªçŸ½æœæ—·è•ã¦é©åµ¯å…ˆçœîƒ¤è¹Œ.
        float rate = (scale - Accessory.MinScale) / (Accessory.MaxScale - Accessory.MinScale);
        // The rate is the scale's position within the allowed range: a scale a quarter of the way
        // from MinScale to MaxScale gives 0.25.
        this.SetScaleBarFromRate(rate);
    }
    public void SetScaleBarFromRate(float rate) {
        // Clamping keeps every derived value on the track: a rate of -0.2 becomes 0 and 1.3
        // becomes 1.
        if(rate < 0.0f) rate = 0.0f;
        else if(rate > 1.0f) rate = 1.0f;

        // èª¼æ’ƒé–€çœéœ±å°»é­èŸ¥å¿œè®å“¬é˜”è§¦èœ·ç«¥è³Žæ€­è­™é«„æ…æ€§å—šï½»èž»å—‚é¯–é–ƒã‚Šé¯–é–ƒã®é–ƒ.
        Vector3 tmpWhiteScale = this.bgWhite.transform.localScale;
        // The fill width grows with the rate: 0.5 gives 110 and 1 gives the full 220.
        tmpWhiteScale.x = rate * barRange;
        this.bgWhite.transform.localScale = tmpWhiteScale;

        // èª¼æ’•ç™’ï½»ç…é—•ó …‰ï¼•ï¼é—‡ï¤å¶å‡„èŸ¯èŸ¯èŸ¯é©¥ä¸‚éœ°é›ã¦œç·¤é텿… é––ã‚Šå­µé©¥ç«©ï¤å½“è£‘ï£¾åž‚èŸ»è„ã”éµã—é‡–çœéœ±å°».
        Vector3 tmpWhitePos = this.bgWhite.transform.localPosition;
        // Centres the fill halfway between zeroPos and the knob: rate 0.5 gives 220 * 0.5 * 0.5 -
        // 110 = -55, midway between -110 and the knob at 0.
        tmpWhitePos.x = (barRange * rate * 0.5f) + ScaleBarParentComponent.zeroPos;
        this.bgWhite.transform.localPosition = tmpWhitePos;


        // The scale is rebuilt from the clamped rate, not taken from the caller, so
        // SetScaleBarFromScale with an out-of-range scale stores MinScale or MaxScale.
        float defaultRange = Accessory.MaxScale - Accessory.MinScale;
        float moveRange = defaultRange * rate;
        this.scale = Accessory.MinScale + moveRange;
        this.setSpriteScale(this.scale);

        // è­«æ‰‹ç´”é‘•ï½ªã—é‡–é›ã¦œç·¤éŽéŽæœ¬è­™é«„æ…æ€§å—šï½»èž»å—‚éœ°å†³.
        float moverScale = ScaleBarParentComponent.zeroPos + rate * barRange;
        // The knob x runs linearly from zeroPos (-110) at rate 0 to 110 at rate 1; rate 0.5 puts
        // it at 0.
        Vector3 tmpMoverPos = this.mover.transform.localPosition;
        tmpMoverPos.x = moverScale;
        this.mover.transform.localPosition = tmpMoverPos;
    }

    protected override void onStart()
    {
        base.onStart();
        this.SetScaleFromUserData();

        this.scaleBar.AddMouseCallback((UserInput.KeyState ket, string str) => {
            // Only events tagged with the same name that onUpdate passes to MouseProcess are
            // handled here.
            if(str.CompareTo("ScaleBarParentComponent") != 0) return;
            switch(ket) {
            case UserInput.KeyState.Button:
                Vector3 origin = UserInput.MousePositionRay.origin;
                // Inverts the knob formula: a ray origin x of 0 gives (0 + 110) / 220 = 0.5, and
                // points beyond the track are clamped by SetScaleBarFromRate.
                float rate = (origin.x - zeroPos) / barRange;
                this.SetScaleBarFromRate(rate);
                break;
            // Up and Down are ignored, so only the Button state moves the knob.
            case UserInput.KeyState.Up:
                break;
            case UserInput.KeyState.Down:
                break;
            }
        });
    }

    protected override void onUpdate()
    {
        base.onUpdate();

        this.MouseProcess("ScaleBarParentComponent");
    }

    /// <summary>
    /// è¼”ãƒ»æ…«èŸ¯ãƒ»ï¥†ä¸˜é—–å“¨é˜ªí€¶ç…§è¹Œ.
    /// </summary>
    public bool setVisible(bool i_b)
    {
        // All four checks run before any assignment, so one missing child leaves every polygon
        // unchanged.
        if(null == this.scaleBar) return false;
        if(null == this.mover) return false;
        if(null == this.bgBlack) return false;
        if(null == this.bgWhite) return false;

        this.scaleBar.visible = i_b;
        this.mover.visible = i_b;
        this.bgBlack.visible = i_b;
        this.bgWhite.visible = i_b;
        return true;
    }

    public void ApplyScaleUserData() {
        // Writes all three scales, not only the selected one.
        this.userData.SetAtamaScale(this.atamaScale);
        this.userData.SetSenakaScale(this.senakaScale);
        this.userData.SetKaradaScale(this.karadaScale);
    }

    public void SetScaleFromUserData() {
        this.atamaScale = this.userData.GetAtamaScale();
        this.senakaScale = this.userData.GetSenakaScale();
        this.karadaScale = this.userData.GetKaradaScale();

        // The bar shows the scale of the parent's selected type; None falls back to
        // AccessoryScene.DefaultType, and a type with no case below leaves the bar where it was.
        AccessoryScene.EnumAccessoryType sel = GetParent().Sel;
        if(AccessoryScene.EnumAccessoryType.None == sel) sel = AccessoryScene.DefaultType;
        switch(sel) {
        case AccessoryScene.EnumAccessoryType.Atama:
            // SetScaleBarFromScale also passes the clamped value through setSpriteScale into the
            // scale chosen by state, which is not necessarily the type held in sel.
            this.SetScaleBarFromScale(this.atamaScale.x);
            print ("SetScaleFromUserData : atama scale = " + this.atamaScale.x);
            break;
        case AccessoryScene.EnumAccessoryType.Karada:
            this.SetScaleBarFromScale(this.karadaScale.x);
            print ("SetScaleFromUserData : karada scale = " + this.karadaScale.x);
            break;
        case AccessoryScene.EnumAccessoryType.Senaka:
            this.SetScaleBarFromScale(this.senakaScale.x);
            print ("SetScaleFromUserData : senaka scale = " + this.senakaScale.x);
            break;
        }
    }

    public AccessoryScene GetParent() {
        // Expects the direct parent to carry an AccessoryScene component.
        return this.transform.parent.GetComponent<AccessoryScene>();
    }

    public void SetState(AccessoryScene.EnumAccessoryType s) {
        this.state = s;
    }

    private void setSpriteScale(float scale) {
        switch(this.state) {
        case AccessoryScene.EnumAccessoryType.None:
            break;
        case AccessoryScene.EnumAccessoryType.Atama:
            // x and y get the same value, so the slider always yields a uniform scale; None leaves
            // all three scales unchanged.
            this.atamaScale.x = this.atamaScale.y = scale;
            break;
        case AccessoryScene.EnumAccessoryType.Karada:
            this.karadaScale.x = this.karadaScale.y = scale;
            break;
        case AccessoryScene.EnumAccessoryType.Senaka:
            this.senakaScale.x = this.senakaScale.y = scale;
            break;
        }
    }
}
