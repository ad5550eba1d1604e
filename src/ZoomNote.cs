/*
 * A note that grows with distance instead of time: Start hides it, and it scales up as the runner
 * closes in, keeping TapNote's CheckTap.
 */
using System;
using UnityEngine;

/// <summary>
/// ズーム
/// </summary>
public class ZoomNote : TapNote
{
	public static ZoomNote CreateZoom(float sec)
	{
		ZoomNote	pZoomNote;
		pZoomNote = Instantiate(Resources.Load("Prefab/Note/ZoomNote", typeof(ZoomNote))) as ZoomNote;
		pZoomNote.type = Note.Type.Zoom;
		pZoomNote.noteSec = sec;
		return pZoomNote;
	}

	void Start()
	{
		transform.localScale = Vector3.zero;
		Update();
	}

	void Update()
	{
		float	dt = Game.Sec() - noteSec;
		UpdateNoteZ(dt);
		ZoomInAppearAsDistance();
		CheckOut(dt);
	}
	void ZoomInAppearAsDistance()
	{
		float	dist = Distance();
		// The scale rises from 0 at 20 ahead to 1 at 12 ahead and never shrinks.
		float	offset = Mathf.Clamp01( (dist+20f) / 8f );
		if(Util.SX(transform)< offset)
		{
			Util.SetS(transform, offset);
		}
	}
}
