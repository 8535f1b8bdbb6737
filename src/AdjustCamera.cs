/*
 * At start, makes the main camera an orthographic, vertex-lit view 480 units tall, and on screens
 * taller than 3:2 enlarges it and moves it up.
 */
using UnityEngine;

public class AdjustCamera : MonoBehaviour {
	public AdjustCamera () {
	}

	void Awake () {
	}

	void Start () {
		Camera cam = Camera.mainCamera;
		cam.isOrthoGraphic = true;
		cam.orthographicSize = 480f / 2f;
		cam.near = -1000f;
		cam.far = 1000f;
		cam.renderingPath = RenderingPath.VertexLit;
		float ar = ( float )Screen.height / ( float )Screen.width;
		if ( ar > ( 3f / 2f ) ) {
			// A 640x1136 screen gives ar 1.775 and size 284; moving up by 44 keeps the bottom edge
			// at -240.
			cam.orthographicSize = cam.orthographicSize * ( ar / ( 3f / 2f ) );
			float dif = cam.orthographicSize - ( 480f / 2f );
			cam.transform.Translate ( 0f, dif, 0f );
		}
	}

	void Update () {
	}
}
