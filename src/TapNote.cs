/*
 * The base tap note and its tap, slow and fast spawners. Awake puts the note on the current lane,
 * Start zooms it in over zoomInSpan, and each frame it moves along Z by noteSec and Runner.I.speed
 * and is destroyed 4 s after noteSec. CheckTap returns true once it has judged the note, and
 * subclasses override it.
 */
using System;
using UnityEngine;

/// <summary>
/// タップ
/// </summary>
public class TapNote : MonoBehaviour
{
	protected const float fastSpeed = 0.35f;

	protected int	lane;		//配置するレーン
	protected Note.Type	type;
	protected float	noteSec;	//生まれた時間
	protected float	noteSpeed;	//生まれた時間
	protected float	scale = 1f;	//スケール
	protected float	zoomInSec;	//大きくなりつつ始まる　何秒後
	protected float	zoomInSpan = 0.5f;	//大きくなる時間
	protected float	noteZ;


	public static TapNote Create(float sec)
	{
		TapNote	pTap;
		pTap = Instantiate(Resources.Load("Prefab/Note/TapNote", typeof(TapNote))) as TapNote;
		pTap.type = Note.Type.Tap;
		pTap.noteSec = sec;
		return pTap;
	}

	public static TapNote CreateSlow(float sec)
	{
		TapNote	pTap;
		pTap = Instantiate(Resources.Load("Prefab/Note/TapNoteSlow", typeof(TapNote))) as TapNote;
		pTap.type = Note.Type.Slow;
		pTap.noteSec = sec;
		// Slow gets +fastSpeed and Fast gets -fastSpeed, which UpdateNoteZ uses to offset them.
		pTap.noteSpeed = fastSpeed;
		return pTap;
	}

	public static TapNote CreateFast(float sec)
	{
		TapNote	pTap;
		pTap = Instantiate(Resources.Load("Prefab/Note/TapNoteFast", typeof(TapNote))) as TapNote;
		pTap.type = Note.Type.Fast;
		pTap.noteSec = sec;
		pTap.noteSpeed = -fastSpeed;
		return pTap;
	}

	void Awake()
	{
		//現在のレーンへ
		lane = Game.I.currentLane;
		Util.SetPX(transform, Util.PX(RunLane.I[lane].transform));	//現在レーン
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

	/// <summary>ズームインで登場する補正</summary>
	protected void ZoomInAppear()
	{
		// rate rises from 0 at Start to 1 zoomInSpan later; the scale is only ever raised, so at
		// the halfway point it becomes 0.5.
		float	rate = 1f - Mathf.Clamp01((zoomInSec - Game.Sec()) / zoomInSpan);
		if(Util.SX(transform)< rate)
		{
			Util.SetS(transform, rate);
		}
	}

	/// <summary>生まれてからの時間に応じた補正</summary>
	protected void UpdateNoteZ(float dt)
	{
		float	notez = noteSec * Runner.I.speed;
		// dz is zero at noteSec, so every noteSpeed meets at noteSec*speed; noteSpeed 0.35, speed
		// 10 and dt -1 give dz -3.5.
		float	dz    = dt * noteSpeed * Runner.I.speed;
		noteZ = notez + dz;
		Util.SetPZ(transform, noteZ);
	}

	/// <summary>死んでいるか</summary>
	protected bool CheckOut(float dt)
	{
		if(dt>= 4f) {Destroy(gameObject); return true;}
		return false;
	}

	/// <summary>生まれて４秒後からCheckTapを呼んでくれます</summary>
	public virtual bool CheckTap()
	{
		//いたかチェック
		float	dist = Distance();
		if(dist> 1.5f)
		{
			Game.I.SetEvaluation(Note.Eval.Miss);
			Beat(Note.Eval.Miss);
			Runner.I.SetMiss();
			return true;
		}
		if(dist>= -2.5f && Game.I.IsPress())
		{
			Note.Eval	eval = Evaluate(dist);
			Game.I.SetEvaluation(eval);
			Runner.I.SetTap();
			Beat(eval);
			return true;
		}

		return false;
	}

	/// <summary>中心との距離</summary>
	protected float Distance()
	{
		// This becomes positive once the runner is past the note.
		float	dist = Runner.I.PZ() - noteZ;
		return dist;
	}

	/// <summary>評価判定 縦横</summary>
	protected Note.Eval Evaluate(float distance)
	{
		float	dt = Game.Sec() - noteSec;
		Debug.Log ("Eval dtframe=" + (dt*60f).ToString("F1") + " distance=" + distance);
		// A press within one 60 Hz frame of noteSec is Perfect whatever the distance; otherwise a
		// distance up to 0.2 is Perfect, up to 0.6 Great, up to 1.5 Good, and -2 is a Miss.
		if(ExMath.Sqr(dt)<=ExMath.Sqr(1f/60f))
		{
			return Note.Eval.Perfect;	//いずれにせよ誤差範囲
		}
		float	d2z = ExMath.Sqr(distance);
		if(d2z<=ExMath.Sqr(0.2f))		return Note.Eval.Perfect;
		if(d2z<=ExMath.Sqr(0.6f))		return Note.Eval.Great;
		if(distance>=(-1.5f) && distance<=1.5f) return Note.Eval.Good;
		return Note.Eval.Miss;
	}

	/// <summary>叩いたエフェクト</summary>
	protected void Beat(Note.Eval eval)
	{
		if(eval!=Note.Eval.Miss)
		{
			Vector3	V = Runner.I.P + Runner.I.V;
			V.y += 0.5f;
			EFlash.Create(V, 1.75f, 1.25f, 2, new Color(0.8f, 1f, 1f, 0.3f));

			EffectChip.Create(type, Runner.I.P, Runner.I.V, 0.3f, 0.5f, 0.65f, 6);

			// An eval with integer value n makes n small squeezes and (n+1)/2 large ones, so 3
			// gives three and two.
			for(int i=(int)eval; i>0; i--) ESqueeze.Create(Runner.I.P, Runner.I.V, new Vector3(Rand.FS()*0.3f, Rand.FU()*0.3f, Rand.FU()*0.5f), new Vector3(0.25f, 0.25f, 0));
			for(int i=((int)eval+1)/2; i>0; i--) ESqueeze.Create(Runner.I.P, Runner.I.V, new Vector3(Rand.FS()*0.4f, Rand.FU()*0.4f, Rand.FU()*0.7f), new Vector3(0.75f, 0.75f, 0));
		}
		else EffectChip.Create(type, Runner.I.P, Runner.I.V*-0.5f, 0.05f, 1f, 1.25f, 1);
		// Beat always ends by destroying the note.
		Destroy(gameObject);
	}
}
