/*
 * Holds two child polygons, Tansu and Kabe, which are shown on awake. SetTansuTexture and
 * SetKabeTexture load a texture by id from an asset bundle and swap it into the matching polygon.
 */
using UnityEngine;
using static UserInput;
using LocalExt;

public class KaguSprite : LocalMono {

		SimplePolygon tansu;
		SimplePolygon kabe;
		
		protected override void onAwake (){
			base.onAwake();
			
			tansu = this.GetComponentFromChildren<SimplePolygon>("Tansu");
			tansu.visible = true;
			tansu.DirtyFlag = true;
			kabe = this.GetComponentFromChildren<SimplePolygon>("Kabe");
			kabe.visible = true;
			kabe.DirtyFlag = true;
			
		}

		protected override void onStart (){
				base.onStart();
		}

		protected override void onUpdate (){
				base.onUpdate();

		}

		public void SetTansuTexture(string id) {

			// For id "x" the bundle path becomes common/Kagu/large/large_x.png.unity3d.
			string path = "common/Kagu/large/large_" + id;
			string extPath = path + ".png.unity3d";
			
			Debug.Log(path);

			// The texture changes only when external data exists for this path; otherwise the call
			// has no effect.
			if(ExternalDataLoader.GetIsUseExtData(extPath)) {
				SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
					SystemScene.ForCoroutineObj,
					extPath,
					arg => {
						tansu.ChangeTexture(arg);
						tansu.visible = true;
						tansu.DirtyFlag = true;
					},
					string.Empty
				);
			}
		}

		public void SetKabeTexture(string id) {

			string path = "common/Kagu/large/large_" + id;
			string extPath = path + ".png.unity3d";
			
			Debug.Log(path);

			// Same load as SetTansuTexture, applied to the Kabe polygon.
			if(ExternalDataLoader.GetIsUseExtData(extPath)) {
				SystemScene.ExtAssetBundleMaster.LoadAssetBundle<Texture>(
					SystemScene.ForCoroutineObj,
					extPath,
					arg => {
						kabe.ChangeTexture(arg);
						kabe.visible = true;
						kabe.DirtyFlag = true;
					},
					string.Empty
				);
			}
		}
	

}
