using UnityEngine;

/// <summary>
/// Keeps the last few values saved (one drag delta per frame), for the fling speed on release.
/// A run of reset zero values in a row clears the buffer: a finger held still before release does
/// not fling.
/// </summary>
public class DelayCounter
{
	private float[] buffer;
	private int count;		// values held, up to buffer.Length
	private int next;		// slot the next value goes to
	private int resetNum;
	private int zeroRun;

	public DelayCounter(int buffer, int reset)
	{
		this.buffer = new float[Mathf.Max(1, buffer)];
		this.resetNum = reset;
		Reset();
	}

	/// <summary>
	/// The value saved last; 0 when nothing is held.
	/// </summary>
	public float Latest
	{
		get {
			if(count == 0) return 0f;
			return buffer[(next + buffer.Length - 1) % buffer.Length];
		}
	}

	/// <summary>
	/// The held value farthest from 0, with its sign; 0 when nothing is held.
	/// </summary>
	public float MaxAbsValue
	{
		get {
			float max = 0f;
			for(int i = 0; i < count; i++) {
				if(Mathf.Abs(buffer[i]) > Mathf.Abs(max)) {
					max = buffer[i];
				}
			}
			return max;
		}
	}

	public void Save(float value)
	{
		if(value == 0f) {
			zeroRun++;
			if(resetNum > 0 && zeroRun >= resetNum) {
				Reset();
				return;
			}
		} else {
			zeroRun = 0;
		}
		buffer[next] = value;
		next = (next + 1) % buffer.Length;
		if(count < buffer.Length) count++;
	}

	public void Reset()
	{
		count = 0;
		next = 0;
		zeroRun = 0;
	}
}
