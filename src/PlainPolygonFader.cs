/*
 * Fades the BaseColor alpha of the PlainPolygon on the same object from BeginAlpha to EndAlpha
 * over about frames updates, marking it dirty each frame, then disables itself. For example, 0 to
 * 1 over 4 frames writes 0, 0.25, 0.5, 0.75 and 1.
 */
using UnityEngine;

public class PlainPolygonFader : MonoBehaviour {
    private PlainPolygon pp;
    public float BeginAlpha;
    public float EndAlpha;
    public float frames;
    private float diff;
    private float current;

    private void Awake() {
        pp = GetComponent<PlainPolygon>();
    }

    // Use this for initialization
    private void Start() {
        diff = (EndAlpha - BeginAlpha) / frames;
        current = BeginAlpha;
    }

    // Update is called once per frame
    private void Update() {
        pp.BaseColor.a = current;
        pp.DirtyFlag = true;
        if (current == EndAlpha) {
            enabled = false;
            return;
        }
        current = Mathf.MoveTowards(current, EndAlpha, Mathf.Abs(diff));
    }
}
