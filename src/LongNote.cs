/*
 * A hold note from secTop to secEnd, run by step. Step 0 waits for a press on the front cap. Step
 * 1 holds: while touched, the body shrinks and beatRate grows, and EvaluateLong grades it. The
 * hold ends on reaching the end, on release after finishTap, or once the runner is 1.5 past the
 * end. The hold guide is shown at most three times.
 */
using System;
using UnityEngine;

/// <summary>
/// ロングノート
/// </summary>
public class LongNote : TapNote
{
	[SerializeField] GameObject	cubeTop;	//手前の端っこ
	[SerializeField] GameObject	cubeEnd;	//奥の端っこ
	[SerializeField] GameObject	cubeBody;	//胴体
	float	secTop;		//開始位置
	float	secEnd;		//終了位置
	float	period;		//長さ
	float	topZ;		//開始位置
	float	endZ;		//終了位置
	int		step;		//開始済み
	bool	finishTap;	//終点にタッチしたか
	float	bodyRate;	//進捗度
	float	beatRate;	//録音
	int		bodyPressCount;	//胴体を押した
	int		holdGuideShowCount;	//押し続ける表示

	public static LongNote Create(float sec1, float sec2)
	{
		LongNote	pLong;
		pLong = Instantiate(Resources.Load("Prefab/Note/LongNote", typeof(LongNote))) as LongNote;
		pLong.type = Note.Type.Zoom;
		pLong.noteSec = sec1;
		pLong.secTop = sec1;
		pLong.secEnd = sec2;
		return pLong;
	}

	void Start()
	{
		period = secEnd - secTop;
		bodyRate = 1f;

		zoomInSec = Game.Sec() + zoomInSpan;
		Util.SetSX(transform, 0f);

		Update();
	}

	void Update()
	{
		// Clamping keeps dt at 0 until secEnd, so CheckOut removes the note 4 s after secEnd.
		noteSec = Mathf.Clamp(Game.Sec(), secTop, secEnd);
		float	dt = Game.Sec() - noteSec;
		ZoomInAppearLong();

		UpdateNoteZLong();
		CheckOut(dt);
	}

	/// <summary>長い用のズームイン</summary>
	void ZoomInAppearLong()
	{
		float	rate = 1f - Mathf.Clamp01((zoomInSec - Game.Sec()) / zoomInSpan);
		if(Util.SX(transform)< rate)
		{
			Util.SetSX(transform, rate);
		}
	}

	void UpdateNoteZLong()
	{
		topZ = secTop * Runner.I.speed;
		endZ = secEnd * Runner.I.speed;
		if(cubeTop!=null) Util.SetPZ(cubeTop.transform, topZ);
		if(cubeEnd!=null) Util.SetPZ(cubeEnd.transform, endZ);

		// The body covers the remaining fraction bodyRate of the span, anchored at endZ; topZ 0,
		// endZ 10 and bodyRate 0.4 give z1 4, a centre at 8.25 and a length of 3.5.
		float	z1 = (endZ - topZ) * bodyRate;
		Util.SetPZ(cubeBody.transform, endZ - z1*0.5f+0.25f);
		Util.SetSZ(cubeBody.transform, z1-0.5f);
	}

	public override bool CheckTap()
	{
		//押し続けるガイドを表示
		if(holdGuideShowCount<=2)
		{
			// sec is the elapsed fraction of the span; past halfway the guide shows when beatRate
			// lags, e.g. at 0.8 only if beatRate is under 0.3, or after a body press was released.
			float	sec = 1f - (secEnd - Game.Sec()) / period;
			bool	b1 = (sec>=0.5f && beatRate*2f+0.2f<sec);
			if(b1==true || (bodyPressCount>0 && Game.I.IsTouch()==false))
			{
				bodyPressCount = 0;
				if(Game.I.evalText.ShowHoldGuide()) holdGuideShowCount ++;
			}
		}

		switch(step)
		{
		case 0:
			float	dist1 = Runner.I.PZ() - topZ;
			// Passing the cap by more than 1 without a press still moves to step 1, with no miss
			// recorded.
			if(dist1> 1f)
			{
				step ++;
				Destroy(cubeTop);
				break;
			}
			if(dist1>=(-1.5f) && Game.I.IsPress())
			{
				Note.Eval	eval = Evaluate(dist1);
				EffectChip.Create (type, Runner.I.P, Runner.I.V, 0.3f, 0.5f, 0.65f, 3);
				Game.I.SetEvaluation(eval);
				Runner.I.SetTap();
				step ++;
				Destroy(cubeTop);
				break;
			}
			break;
		case 1:
			float	distE = Runner.I.PZ() - endZ;
			if(Game.I.IsPress()) bodyPressCount ++;
			if(Game.I.IsTouch())
			{
				bodyRate = (secEnd - Game.Sec()) / period;
				// Each touched frame adds its share of the span, so holding throughout gives about
				// 1.
				beatRate += Time.deltaTime / period;
				EffectChip.Create (type, Runner.I.P, Runner.I.V, 0.4f, 0.25f, 0.45f, 1);

				if(distE >= (-1f)) finishTap = true;
				if(distE >= 0f)
				{
					Note.Eval	eval = EvaluateLong();
					Game.I.SetEvaluation(eval);
					Runner.I.SetTap();
					Beat(eval);
					return true;
				}
			}
			else
			{
				if(finishTap == true)
				{
					Note.Eval	eval = EvaluateLong();
					EffectChip.Create (type, Runner.I.P, Runner.I.V, 0.3f, 0.5f, 0.65f, 2);
					Destroy(this.gameObject);
					Game.I.SetEvaluation(eval);
					if(eval==Note.Eval.Miss) Runner.I.SetMiss();
					else  Runner.I.SetTap();
					return true;
				}
				if(distE >= 1.5f)
				{
					Note.Eval	eval = EvaluateLong();
					Destroy(this.gameObject);
					Game.I.SetEvaluation(eval);
					return true;
				}
			}
			break;
		}
		return false;
	}

	Note.Eval EvaluateLong()
	{
		Note.Eval	eval = Note.Eval.Miss;
		if(beatRate>=0.7f)  eval = Note.Eval.Perfect;
		else if(beatRate>=0.5f)  eval = Note.Eval.Great;
		else if(beatRate>=0.3f)  eval = Note.Eval.Good;
		return eval;
	}
}
