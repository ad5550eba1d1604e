/*
 * A note the runner jumps over: its spike spins, it zooms in and moves along Z through the TapNote
 * helpers, and CheckTap either jumps on a timed press or, once the runner is more than 1.5 past
 * it, records a miss, pauses the tube player and shows the game-over panel 1.5 seconds later.
 */
using System;
using UnityEngine;

/// <summary>
/// ジャンプのトゲ
/// </summary>
public class JumpSpikeNote : TapNote
{
	[SerializeField] GameObject	spike;		//針本体
	[SerializeField] GameObject	plate;		//板

	public static JumpSpikeNote CreateJump(float sec)
	{
		JumpSpikeNote	pJumpSpike;
		pJumpSpike = Instantiate(Resources.Load("Prefab/Note/JumpSpikeNote", typeof(JumpSpikeNote))) as JumpSpikeNote;
		pJumpSpike.type = Note.Type.Punch;
		pJumpSpike.noteSec = sec;
		return pJumpSpike;
	}

	void Start()
	{
		zoomInSec = Game.Sec() + zoomInSpan;
		transform.localScale = Vector3.zero;

		Update();
	}

	void Update()
	{
		float	dt = Game.Sec() - noteSec;
		// The spike turns 180 degrees per second measured from noteSec, so 0.5 s before the hit it
		// sits at -90.
		spike.transform.localEulerAngles = new Vector3(0f, dt * 180f, 0f);
		ZoomInAppear();
		UpdateNoteZ(dt);
		CheckOut(dt);
	}

	public override bool CheckTap()
	{
		float	dist = Distance();
		if(dist> 1.5f)
		{
			Game.I.SetEvaluation(Note.Eval.Miss);
			Runner.I.SetMiss();
			TubePlayer.I.SetPause(true);
			Util.Delay(Game.I, 1.5f, () => {GameOverPanel.Create(null); Beat(Note.Eval.Miss);} );
			return true;
		}
		if(dist>=(-2.5f) && Game.I.IsPress())
		{
			Note.Eval	eval = Evaluate(dist);
			Game.I.SetEvaluation(eval);
			Runner.I.SetTap();
			Runner.I.SetJump();
			Destroy(plate);
			EffectChip.Create (type, Runner.I.P, Runner.I.V, 0.3f, 0.5f, 0.4f, 4);

			Util.Delay(this, 0.5f, () => {Destroy(this.gameObject);});
			return true;
		}
		return false;
	}
}
