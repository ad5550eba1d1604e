/*
 * A tap note whose hit makes the runner change lane; a miss also changes lane and is graded
 * through Beat, with no pause and no game-over panel.
 */
using UnityEngine;

/// <summary>
/// レーンを変えろ
/// </summary>
public class LaneChangeNote : TapNote
{
	[SerializeField] GameObject	plate;		//板
	float	pitMinSec;

	public static LaneChangeNote CreateNote(float sec)
	{
		LaneChangeNote	pLaneChangeNote;
		pLaneChangeNote = Instantiate(Resources.Load("Prefab/Note/LaneChangeNote", typeof(LaneChangeNote))) as LaneChangeNote;
		pLaneChangeNote.type = Note.Type.LaneChange;
		pLaneChangeNote.noteSec = sec;
		return pLaneChangeNote;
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
		// A positive product means SX of this transform and PX of its lane have the same sign, so
		// SX is negated; each frame this keeps the two opposite in sign.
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
			Note.Eval	eval = Note.Eval.Miss;
			Game.I.SetEvaluation(eval);
			Runner.I.SetLaneChange();
			Runner.I.SetMiss();
			Beat(eval);
			return true;
		}
		if(dist>=(-2.5f) && Game.I.IsPress())
		{
			Note.Eval	eval = Evaluate(dist);
			Game.I.SetEvaluation(eval);
			Runner.I.SetTap();
			Runner.I.SetLaneChange();
			Beat(eval);
			return true;
		}
		return false;
	}
}
