/*
 * A wall the runner punches through. A timed press dashes, scatters fragments and flashes the
 * wall. Passing more than 1.5 beyond it shatters the runner, marks a miss, pauses the tube player
 * and opens the game-over panel 1.5 seconds later with no callback.
 */
using System;
using UnityEngine;

/// <summary>
/// パンチ
/// </summary>
public class PunchNote : TapNote
{
	[SerializeField] GameObject	cubeWall;	//壁

	public static PunchNote CreatePunch(float sec)
	{
		PunchNote	pPunchNote;
		pPunchNote = Instantiate(Resources.Load("Prefab/Note/PunchNote", typeof(PunchNote))) as PunchNote;
		pPunchNote.type = Note.Type.Punch;
		pPunchNote.noteSec = sec;
		return pPunchNote;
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
		UpdateNoteZ(dt);
		CheckOut(dt);
	}

	public override bool CheckTap()
	{
		float	dist = Distance();
		if(dist> 1.5f)
		{
			Game.I.SetEvaluation(Note.Eval.Miss);
			FragmentCube.Create(Runner.I.P, Runner.I.V*0.1f, 0.1f, 0.5f, 2f, 10);
			FragmentCube.Create(Runner.I.P, Runner.I.V*0.1f, 0.1f, 0.2f, 2f, 10);
			EFlash.Create(cubeWall.transform.position, 5f);
			Beat(Note.Eval.Miss);
			Runner.I.SetMiss();
			TubePlayer.I.SetPause(true);
			Util.Delay(Game.I, 1.5f, () => {GameOverPanel.Create(null);} );
			return true;
		}
		// Presses from 2.5 before noteZ count; Evaluate grades them, and Beat then destroys the
		// note.
		if(dist>= -2.5f && Game.I.IsPress())
		{
			Note.Eval	eval = Evaluate(dist);
			Game.I.SetEvaluation(eval);
			Runner.I.SetTap();
			Runner.I.SetDash();
			FragmentCube.Create(Runner.I.P, Runner.I.V, 0.3f, 0.5f, 1f, 6);
			FragmentCube.Create(Runner.I.P, Runner.I.V, 0.3f, 0.2f, 1f, 4);
			EFlash.Create(cubeWall.transform.position, 5f, 1.25f, 3, default(Color));
			Beat(eval);
			return true;
		}
		return false;
	}
}
