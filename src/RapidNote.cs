/*
 * A rapid-tap note that reuses TapNote's movement, zoom and CheckTap with a chosen speed.
 */
using UnityEngine;

/// <summary>
/// 連打
/// </summary>
public class RapidNote : TapNote
{
	public static RapidNote Create(float sec, float speed)
	{
		RapidNote pRapid = Instantiate(Resources.Load("Prefab/Note/RapidNote", typeof(RapidNote))) as RapidNote;
		pRapid.type = Note.Type.Rapid;
		pRapid.noteSec = sec;
		// Speed 1 gives noteSpeed 0, like a plain tap note; 1.35 gives -0.35, the fast note's
		// value.
		pRapid.noteSpeed = - (speed-1f);
		return pRapid;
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
		UpdateNoteZ(dt);
		ZoomInAppear();
		CheckOut(dt);
	}
}
