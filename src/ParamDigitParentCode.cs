/*
 * Collects six ParamDigit3Code children into an array when it wakes.
 */
using UnityEngine;
using LocalExt;

public class ParamDigitParentCode : LocalMono
{
	private const int paramNum = 6;
	private ParamDigit3Code[] num;
	
	protected override void onAwake ()
	{
		base.onAwake ();
		num = new ParamDigit3Code[paramNum];
		for(int i=0; i<paramNum; ++i) {
			// Index i reads the child named with suffix i+1, so ParamDigit3_1 to ParamDigit3_6.
			num[i] = this.GetComponentFromChildren<ParamDigit3Code>("ParamDigit3_" + (i + 1));
		}
	}
	
	protected override void onStart ()
	{
		base.onStart ();
	}
	
	protected override void onUpdate ()
	{
		base.onUpdate ();
	}
}
