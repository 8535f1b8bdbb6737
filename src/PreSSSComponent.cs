using UnityEngine;

public class PreSSSComponent : MonoBehaviour {

	public int	mid;
	// Use this for initialization
	void Awake () {
		SsSprite ss = GetComponent< SsSprite >();
		// Part 1 is taken as the frame that is cut from a vertical strip.
		SsPartRes r = ss.GetPart(1)._res;
		// Each frame is 40 px tall; for example, mid 2 selects rows 80 to 120, with the origin at
		// 100.
		r.PicArea.Top = mid * 40;
		r.PicArea.Bottom = mid * 40 + 40;
		r.OriginY	= mid * 40 + 20;
		r.CalcUVs(0, 0, 0, 0);
		// The UV change is flagged and the sprite refreshed at once, so the first rendered frame
		// already uses the new frame.
		ss._uvChanged = true;
		ss.UpdateAlways();
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
