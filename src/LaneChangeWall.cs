/*
 * A lane-change note shown as a wall. A timed press changes lane and removes the plate. A runner
 * more than 1.5 past noteZ bursts into fragments, the wall flashes, a miss is marked, and 1.5
 * seconds later the game-over panel appears, whose callback changes lane.
 */
using System;
using UnityEngine;

/// <summary>
/// レーンを変えろ
/// </summary>
public class LaneChangeWall : TapNote
{
	[SerializeField] GameObject	cubeWall;	//壁
	[SerializeField] GameObject	plate;		//板
	float	pitMinSec;

	public static LaneChangeWall CreateWall(float sec)
	{
		LaneChangeWall	pLaneChangeWall;
		pLaneChangeWall = Instantiate(Resources.Load("Prefab/Note/LaneChangeWall", typeof(LaneChangeWall))) as LaneChangeWall;
		pLaneChangeWall.type = Note.Type.LaneChange;
		pLaneChangeWall.noteSec = sec;
		return pLaneChangeWall;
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
			FragmentCube.Create(Runner.I.P, Runner.I.V * 0.1f, 0.1f, 0.5f, 2f, 10);
			FragmentCube.Create(Runner.I.P, Runner.I.V * 0.1f, 0.1f, 0.2f, 2f, 10);
			EFlash.Create(cubeWall.transform.position, 5f);
			// The delay is run on Game.I rather than on this note, which Beat has just destroyed.
			Beat(Note.Eval.Miss);
			Runner.I.SetMiss();
			TubePlayer.I.SetPause(true);
			Util.Delay(Game.I, 1.5f, () => {GameOverPanel.Create(()=>{
						Runner.I.SetLaneChange();
					});
				});
			return true;
		}
		if(dist>=(-2.5f) && Game.I.IsPress())
		{
			Note.Eval	eval = Evaluate(dist);
			Game.I.SetEvaluation(eval);
			Runner.I.SetTap();
			Runner.I.SetLaneChange();
			Destroy(plate);
			// The effect plus the delayed Destroy keep the wall visible for 0.5 s after the hit.
			EffectChip.Create (type, Runner.I.P, Runner.I.V, 0.3f, 0.5f, 0.4f, 4);

			Util.Delay(this, 0.5f, () => {Destroy(this.gameObject);});
			return true;
		}
		return false;
	}
}
