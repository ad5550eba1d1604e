/*
 * A lane-change note backed by a pit. Start registers the pit on its lane. A late runner falls,
 * play pauses, and the game-over panel's callback resets the fall, changes lane and removes the
 * note.
 */
using System;
using UnityEngine;

/// <summary>
/// レーンを変えろ
/// </summary>
public class LaneChangePit : TapNote
{
	[SerializeField] GameObject	plate;		//板
	float	pitMinSec;

	public static LaneChangePit CreatePit(float sec)
	{
		LaneChangePit	pLaneChangePit;
		pLaneChangePit = Instantiate(Resources.Load("Prefab/Note/LaneChangePit", typeof(LaneChangePit))) as LaneChangePit;
		pLaneChangePit.type = Note.Type.LaneChange;
		pLaneChangePit.noteSec = sec;
		return pLaneChangePit;
	}

	void Start()
	{
		// Dividing 1.2 by Runner.I.speed turns a Z distance into seconds, so with speed 10 and
		// noteSec 5 the pit runs from 5.12 to 5.3.
		pitMinSec = noteSec + 1.2f / Runner.I.speed;
		RunLane.Pit	pit = new RunLane.Pit();
		pit.minSec = pitMinSec;
		pit.maxSec = noteSec + 0.3f;
		RunLane.I[lane].AddPitfall(pit);

		zoomInSec = Game.Sec() + zoomInSpan;
		transform.localScale = Vector3.zero;

		Update();
	}

	void Update()
	{
		float	dt = Game.Sec() - noteSec;
		ZoomInAppear();
		if(Util.SX(transform) * Util.PX(RunLane.I[lane].transform)>0f)
		{
			Util.SetSX(transform, -Util.SX(transform));
		}

		UpdateNoteZ(dt);
		CheckOut(dt);
	}

	public override bool CheckTap()
	{
		float	dist = Distance();
		if(dist> 1.5f)
		{
			Game.I.SetEvaluation(Note.Eval.Miss);
			Runner.I.SetFall();
			TubePlayer.I.SetPause(true);
			Util.Delay(Game.I, 1.5f, () => {GameOverPanel.Create(()=>{
						Runner.I.ResetFall();
						Runner.I.SetLaneChange();
						Destroy (gameObject);}
				);} );
			return true;
		}
		if(dist>=(-2.5f) && Game.I.IsPress())
		{
			Note.Eval	eval = Evaluate(dist);
			Game.I.SetEvaluation(eval);
			Runner.I.SetTap();
			Runner.I.SetLaneChange();
			// The plate goes at once, but the note itself is destroyed 0.5 s later through
			// Util.Delay on this component.
			Destroy(plate);
			EffectChip.Create (type, Runner.I.P, Runner.I.V, 0.3f, 0.5f, 0.4f, 4);

			Util.Delay(this, 0.5f, () => {Destroy(this.gameObject);});
			return true;
		}
		return false;
	}
}
