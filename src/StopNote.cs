/*
 * A note placed relative to the runner: between spawn and noteSec, ExMath.Hermite curves it from d
 * to half of d ahead, then from half of d to the runner, and after noteSec it sits at
 * noteSec*speed.
 */
using System;
using UnityEngine;

/// <summary>
/// 止まる
/// </summary>
public class StopNote : TapNote
{
	float	period;			//鳴るまでの時間

	public static StopNote CreateStop(float sec)
	{
		StopNote	pStop;
		pStop = Instantiate(Resources.Load("Prefab/Note/StopNote", typeof(StopNote))) as StopNote;
		pStop.type = Note.Type.Fall;
		pStop.noteSec = sec;
		return pStop;
	}

	void Start()
	{
		period = noteSec - Game.Sec();

		zoomInSec = Game.Sec() + zoomInSpan;
		transform.localScale = Vector3.zero;

		Update();
	}

	void Update()
	{
		float	dt = Game.Sec() - noteSec;
		ZoomInAppear();
		StopAndMoveZ(dt);
		CheckOut(dt);
	}

	void StopAndMoveZ(float dt)
	{
		// sec runs from 0 at spawn to 1 at noteSec; with period 2 and dt -0.5 it is 0.75, which
		// uses the second curve.
		float	sec = 1f - (-dt) / period;
		if(sec<0.5f)
		{
			//距離に換算
			float	d = (period * Runner.I.speed) * 0.5f;
			noteZ = ExMath.Hermite(d, d*0.5f, -Runner.I.speed*2f, 0f, sec*2f);
			noteZ += Runner.I.PZ();
			Util.SetPZ(transform, noteZ);
			return;
		}
		if(sec<1f)
		{
			//距離に換算
			float	d = (period * Runner.I.speed) * 0.5f;
			noteZ = ExMath.Hermite(d*0.5f, 0f, 0f, -Runner.I.speed*2f, (sec-0.5f)*2f);
			noteZ += Runner.I.PZ();
			Util.SetPZ(transform, noteZ);
			return;
		}
		noteZ = noteSec*Runner.I.speed;
		Util.SetPZ(transform, noteZ);
	}
}
