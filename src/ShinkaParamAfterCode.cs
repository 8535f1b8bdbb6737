/*
 * Shows six after values as three-digit displays, each paired with a SimplePolygon. onAwake binds
 * all twelve parts by child object name, so every other method relies on it having run first.
 * setAfterParam clears the max markers and asks the user data for the after values of the given
 * RyouriData. It then writes each value into its display or, when the value is negative, marks
 * that display as maxed. The other public methods apply one flag to the whole group.
 */
using UnityEngine;
using LocalExt;

/**
 * 経過後パラメータ表示クラス
 */
public class ShinkaParamAfterCode : LocalMono
{
	ShinkaParamDigit3Code spOhukuroAfter;
	ShinkaParamDigit3Code spRichAfter;
	ShinkaParamDigit3Code spHosonagaAfter;
	ShinkaParamDigit3Code spSpicyAfter;
	ShinkaParamDigit3Code spSweetAfter;
	ShinkaParamDigit3Code spStaminaAfter;
	
	SimplePolygon yajirushiOhukuro;
	SimplePolygon yajirushiHosonaga;
	SimplePolygon yajirushiStamina;
	SimplePolygon yajirushiSweet;
	SimplePolygon yajirushiSpicy;
	SimplePolygon yajirushiRich;
	
	//------------------------------------------------------------------------
	//初期化
	//------------------------------------------------------------------------
	protected override void onAwake() {
		base.onAwake();
		
	// Fields are bound by child object name, so a child renamed in the scene must be renamed here
	// too; the Hosonaga display is taken from the Slim child.
	spOhukuroAfter = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamOhukuroAfter");
	spHosonagaAfter = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamSlimAfter");
	spRichAfter = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamRichAfter");
	spSpicyAfter = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamSpicyAfter");
	spSweetAfter = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamSweetAfter");
	spStaminaAfter = this.GetComponentFromChildren<ShinkaParamDigit3Code>("ShinkaParamStaminaAfter");
	
	yajirushiOhukuro = this.GetComponentFromChildren<SimplePolygon>("YajirushiOhukuro");
	yajirushiHosonaga = this.GetComponentFromChildren<SimplePolygon>("YajirushiHosonaga");
	yajirushiStamina = this.GetComponentFromChildren<SimplePolygon>("YajirushiStamina");
	yajirushiSweet = this.GetComponentFromChildren<SimplePolygon>("YajirushiSweet");
	yajirushiSpicy = this.GetComponentFromChildren<SimplePolygon>("YajirushiSpicy");
	yajirushiRich = this.GetComponentFromChildren<SimplePolygon>("YajirushiRich");

	}
	/**
	 *  経過後表示状態
	 */
	
	public void SetVisible(bool b)
	{
		// Only the digit displays change here; the SimplePolygons keep their visible state, which
		// SetActive sets.
		spOhukuroAfter.SetVisible(b);
		spHosonagaAfter.SetVisible(b);
		spRichAfter.SetVisible(b);
		spSpicyAfter.SetVisible(b);
		spSweetAfter.SetVisible(b);
		spStaminaAfter.SetVisible(b);

	
	}
	protected override void onStart() {
		base.onStart();
	}

	protected override void onUpdate() {
		base.onUpdate();
		
	
	}

	/**
	 * SimplePolygonのvisibleを切り替えて表示
	 */
	public void SetActive(bool b)
	{
	// Digit displays are switched as whole game objects with their children, while the
	// SimplePolygons stay active and only get visible plus DirtyFlag.
	spOhukuroAfter.gameObject.SetActiveRecursively(b);
	spHosonagaAfter.gameObject.SetActiveRecursively(b);
    spStaminaAfter.gameObject.SetActiveRecursively(b);
    spSweetAfter.gameObject.SetActiveRecursively(b);
    spSpicyAfter.gameObject.SetActiveRecursively(b);
    spRichAfter.gameObject.SetActiveRecursively(b);

	yajirushiOhukuro.visible=b;
	yajirushiHosonaga.visible=b;
    yajirushiStamina.visible=b;
    yajirushiSweet.visible=b;
    yajirushiSpicy.visible=b;
    yajirushiRich.visible=b;

	yajirushiOhukuro.DirtyFlag=true;
	yajirushiHosonaga.DirtyFlag=true;
    yajirushiStamina.DirtyFlag=true;
    yajirushiSweet.DirtyFlag=true;
    yajirushiSpicy.DirtyFlag=true;
    yajirushiRich.DirtyFlag=true;
	}
	
	

	/**
	 * 経過後パラメータのセット
	 */
	public void setAfterParam(UserData u,RyouriData r)
	{
		// Every MaxFlag is cleared first, so a stat maxed on the last call shows its number again
		// unless it is negative now; with a null r the method stops right after this, leaving the
		// old values unflagged.
		afterMaxFlagReset();
		if(r==null){
			return;
		}
		// u must be non-null whenever r is. A negative value shows the max marker instead of a
		// number, e.g. Sweet = -1 sets spSweetAfter.MaxFlag and leaves its ThisValue as before; 0
		// is shown as a number.
		ShinkaParamClass shinkaAfter=u.GetAfterParam(r);

		// おおくろのセット
		if(shinkaAfter.Ohukuro>=0){
			this.spOhukuroAfter.ThisValue = shinkaAfter.Ohukuro;
		}else{
			this.spOhukuroAfter.MaxFlag = true;
		}
		// ほそながのセット
		if(shinkaAfter.Hosonaga>=0){
			this.spHosonagaAfter.ThisValue = shinkaAfter.Hosonaga;
		}else{
			this.spHosonagaAfter.MaxFlag = true;
		}
		// うごったのセット
		if(shinkaAfter.Stamina>=0){
			this.spStaminaAfter.ThisValue =  shinkaAfter.Stamina;
		}else{
			this.spStaminaAfter.MaxFlag = true;
		}
		
		// あまったのセット
		if(shinkaAfter.Sweet>=0){
			this.spSweetAfter.ThisValue = shinkaAfter.Sweet;
		}else{
			this.spSweetAfter.MaxFlag = true;
		}
		// からかったのセット
		if(shinkaAfter.Spicy>=0){
			this.spSpicyAfter.ThisValue = shinkaAfter.Spicy;
		}else{
			this.spSpicyAfter.MaxFlag = true;
		}
		// こっくったのセット
		if(shinkaAfter.Rich>=0){
			this.spRichAfter.ThisValue = shinkaAfter.Rich;
		}else{
			this.spRichAfter.MaxFlag = true;
		}
	}
	
	/**
	 * MaxFlag管理
	 */
	public void afterMaxFlagReset()
	{
		this.spOhukuroAfter.MaxFlag = false;
		this.spHosonagaAfter.MaxFlag = false;
		this.spStaminaAfter.MaxFlag = false;
		this.spSweetAfter.MaxFlag = false;
		this.spSpicyAfter.MaxFlag = false;
		this.spRichAfter.MaxFlag = false;
	}
	
	/**
	 * NoMoreFlagセット
	 */
	public void SetNoMoreFlag(bool b)
	{
		// setAfterParam never resets NoMoreFlag, so the value set here persists across later
		// parameter updates.
		this.spOhukuroAfter.NoMoreFlag = b;
		this.spHosonagaAfter.NoMoreFlag = b;
		this.spStaminaAfter.NoMoreFlag = b;
		this.spSweetAfter.NoMoreFlag = b;
		this.spSpicyAfter.NoMoreFlag = b;
		this.spRichAfter.NoMoreFlag = b;
	}
}
