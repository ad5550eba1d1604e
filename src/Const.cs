/*
 * Declares identifiers for music tracks and sound effects, and a Note value holding a note's kind,
 * time and two integer fields.
 */
using System;
using UnityEngine;

public enum Music
{
	Dum0
		, Dum1
		, Dum2
		, Dum3
		, Dum4
		// 足踏みのメイン1(Easy)
		, EasyWinner
		, PlumDance
}

public enum SE
{
	/**************
	 * 足踏み関係 *
	 **************/
	Pi,		// ピイッ(Prepare)
	Pico,	// ピコッ(GO!)

	/************
	 * その他系 *
	 ************/
	// UI
	OK,
	Cancel,
	Error,
	Jump,
	Step,
	Tap,
	// その他
	Damage,
	Dum9,
	Win,
	Lose,
	Coin,
	Win2,
	Win3,
}
			
public struct Note
{
	public enum Type
	{
		None,
		Tap,
		Fast,
		Slow,
		Stop,
		Accel,
		Rapid,
		Zoom,
		Fall,
		Flip,
		Slide,
		Long,
		Bomb,

		Shot,
		Laser,

		Hammer,
		Punch,
		Jump,

		LaneChange,

		/// <summary>
		/// Total equals the number of kinds declared above it; Terminate is pinned at 999, outside
		/// that range.
		/// </summary>
		Total,
		Terminate = 999,
	}

	public enum Eval
	{
		Miss,
		Good,
		Great,
		Perfect,
		/// <summary>
		/// Values rise from Miss (0) to Perfect (3), so Total is 4.
		/// </summary>
		Total,
	};

	public Type		type;
	public float	sec;
	public int		meta;
	public int		lvl;
}
