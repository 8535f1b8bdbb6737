/*
 * Detects a shake from one combined three-axis value per frame. frame writes each value into a
 * 64-slot ring buffer and advances a small state machine. checkShake reports whether that machine
 * is in Term, but stays false for the first 16 frames. checkMax and DebugPrint read the oldest
 * sample in the buffer. Call frame once per frame before querying.
 */
using UnityEngine;

/// <summary>
/// 奥から手前、
/// 手前から奥、
/// を一周期とする。
/// つまり履歴には2個前から3個前、5個前から6個前の値は入っていて欲しい。
/// しかしデバイスには記録する余裕はなさそうだ。
/// sin波をローパスフィルターや微分で処理してピークを捉える事にします。
/// </summary>
class ShakeCounter
{
	private const int h = 64; // 400ms分
	private float[]		history;
	int			c; // 今のインデックス  0 1 2 3 4 5 h-1
	float 		prev;
	float 		current;
	State		state = State.Init;
	int			firstN = 16;

	public ShakeCounter()
	{
		history = new float[h];
		state = State.Init;
		c = 0;
		current = 0f;
		for (int i=0; i<h; i++) {
			history[i] = 0f;
		}
	}

	/// <summary>
	/// DebugDisplay.PrintMessageでSavedDataを表示する
	/// </summary>
	public void DebugPrint()
	{
		DebugDisplay.PrintMessage (getSavedData (0));
	}
	/// <summary>
	/// 最大値を12時の方向に向けたら、maxと認識する。
	/// </summary>
	public bool checkMax() {
		float g = getSavedData(0);
		if (-0.5f > g && g > -1.5f) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// -1(ピーク)のとき、historyの最古の値xは-0.5f > x > -1.5f。
	/// State.Termのとき、historyは貯められるから、それを満たしてると判定する
	/// </summary>
	/// <param name="f">最新状態(3軸の合成)</param>
	public void frame(float f)
	{
		prev = current;
		current = f;
		
		history[c] = f;
		c++;
		if (c>=h) {
			c=0;
		}
		// Warm-up countdown: after 16 calls it stays at 0, and checkShake can then return true.
		if (firstN>0) {
			firstN--;
		}
		float d = current - prev;
		// From Init, a value strictly between -1.5 and -0.5 moves to Accelerating2. A second such
		// value on the next frame gives Term, and anything else returns to Init. Term lasts only
		// one frame. Example: -1.0 then -1.0 reaches Term on the second call.
		switch (state) {
		case State.Init:
			if (-0.5f > current && current > -1.5f) {
				state = State.Accelerating2;
			} else {
				state = State.Init;
			}
			break;
		case State.Accelerating1:
			if (d > 0) {
				state = State.Accelerating2;
			} else {
				state = State.Init;
			}
			break;
		case State.Accelerating2:
			if (-0.5f > current && current > -1.5f) {
				state = State.Term;
			} else {
				state = State.Init;
			}
			break;
		case State.Breaking1:
			if (d < 0) {
				state = State.Breaking2;
			} else {
				state = State.Init;
			}
			break;
		case State.Breaking2:
			if (d < 0) {
				state = State.Term;
			} else {
				state = State.Init;
			}
			break;
		case State.Term:
			state = State.Init;
			break;
		}
	}

	/// <summary>
	/// 引数で指定しただけ前のフレームの値を返す
	/// </summary>
	private float getSavedData(int prevFrame)
	{
		// c points at the next slot to write, which holds the oldest sample, so prevFrame 0
		// returns that oldest value. Example: c=0 and prevFrame 3 give index 61.
		int i = c - prevFrame;
		if (i < 0) {
			i += h;
		}
		return history[i];
	}

	/// <summary>
	/// 揺れ判定
	/// </summary>
	public bool checkShake()
	{
		if (firstN>0) {
			return false;
		}
		return state == State.Term;
	}

	private enum State
	{
		Init,
		Accelerating1,
		Accelerating2,
		Breaking1,
		Breaking2,
		Term
	}
}
