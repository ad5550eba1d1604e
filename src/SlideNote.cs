/*
 * A note whose cube starts 2 to a random side and slides to the centre as the runner closes in; it
 * keeps TapNote's CheckTap.
 */
using System;
using UnityEngine;

/// <summary>
/// スライド
/// </summary>
public class SlideNote : TapNote
{
	[SerializeField] GameObject cube;	//立方体

	Vector3	p;	//立方体の場所
	float	sign = 1f;	//飛んでくる方向

	public static SlideNote CreateSlide(float sec)
	{
		SlideNote	pSlideNote;
		pSlideNote = Instantiate(Resources.Load("Prefab/Note/SlideNote", typeof(SlideNote))) as SlideNote;
		pSlideNote.type = Note.Type.Slide;
		pSlideNote.noteSec = sec;
		return pSlideNote;
	}

	void Start ()
	{
		sign = Rand.Bool() ? 1f : -1f;
		p = cube.transform.localPosition;
		p.x = sign*2f;
		cube.transform.localPosition = p;

		Update();
	}
	
	void Update()
	{
		float	dt = Game.Sec() - noteSec;
		UpdateNoteZ(dt);
		SlideAsDistance();
		CheckOut(dt);
	}

	void SlideAsDistance()
	{
		float	dist = Distance();
		// offset goes from 0 to 1 as dist rises from -18 to -15; at dist -16.5 it is 0.5, which
		// puts the cube at sign*1.
		float	offset = Mathf.Clamp01( (dist+18) / 3f );
		p.x = sign*2f - offset*sign*2f;
		cube.transform.localPosition = p;
	}
}
