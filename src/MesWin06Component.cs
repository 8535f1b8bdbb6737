/*
 * Shows one progress window with a message and a bar. The static methods open it from a prefab
 * loaded asynchronously, forward ratio and message updates to it, and close it. While the prefab
 * is still loading, updates do nothing.
 */
using LocalExt;
using UnityEngine;
using static UserInput;

// 通信イベント待ち画面用処理
[ExecuteInEditMode]
public class MesWin06Component : LocalMono2
{
	static MesWin06Component dialog = null;

	public TextMesh ProgressMessage;

	public SimplePolygon3 ProgressForward;
	public float          ProgressRatio;

	public static void OpenProgressWindow(MonoBehaviour mono, string message)
	{
		if (dialog != null)
		{
			return;
		}
		
		var res = new ResourceLoader<GameObject>();
		res.StartLoading(mono, "common/Prefabs/MesWin06", (GameObject arg) => {
			var go = Object.Instantiate(res.Resource) as GameObject;
			dialog = go.GetComponent<MesWin06Component>();
			dialog.SetWindowMessage(message);
			//ゲージによけに暗幕を張る
			if (SystemScene.fpp != null)
			{
				SystemScene.fpp.PrepareHalfFadeOutState(() => {});
			}
		});
	}

	public static void SetRatio(float f)
	{
		if (dialog == null)
		{
			return;
		}

		dialog.SetProgressRatio(f);
	}

	public static void SetMessage(string message)
	{
		if (dialog == null)
		{
			return;
		}

		dialog.SetWindowMessage(message);
	}

	public static void CloseProgressWindow()
	{
		if (dialog == null)
		{
			return;
		}

		// The static is cleared at once, so a new window can open while this one is still being
		// destroyed.
		dialog.DestroyThisOnLastUpdate();
		dialog = null;
	}

	public void SetProgressRatio(float rat)
	{
		ProgressRatio = rat;
		this.SetDirtyFlag();
	}

	public void SetWindowMessage(string mes)
	{
		if (this.ProgressMessage != null)
		{
			this.ProgressMessage.text = mes;
		}
	}

	protected override void onRedraw()
	{
		base.onRedraw();
		
		// The ratio is clamped to 0..1 here, so SetRatio may pass any value.
		if (ProgressRatio < 0.0f)
		{
			//負の数以下なら０
			ProgressRatio = 0.0f;
		}
		else
		if (ProgressRatio > 1.0f)
		{
			//1以上なら１
			ProgressRatio = 1.0f;
		}

		if (ProgressForward != null)
		{
			var s = ProgressForward.transform.localScale;
			// The width grows with the ratio while x moves toward 0. Ratio 0.5 gives a scale of
			// 131.5 at x -66, and ratio 1 gives 263 at x 0.
			s.x = 263f * ProgressRatio;
			Debug.Log("ProgressRatio = " + ProgressRatio);
			ProgressForward.transform.localScale = s;
			ProgressForward.transform.SetLocalPosX(132f * (ProgressRatio - 1.0f));
		}
	}
}
