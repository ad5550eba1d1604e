/*
 * A floor block that registers a pit on its lane for half a block either side of sec, slides from
 * its type's offset into place as the runner approaches, and destroys itself 4 seconds after sec.
 */
using System;
using UnityEngine;

/// <summary>
/// 動く穴
/// </summary>
public class MoveFloor : MonoBehaviour
{
	public enum Type
	{
		Hole,	//穴
		Wall,	//壁
		RtoL,	//右から左へ
		LtoR,	//左から右へ
		Total,
	};

	int			lane;		//配置するレーン
	Type		type;		//種族
	float		sec;		//生まれた時間
	RunLane.Pit	pit;		//穴情報レーンに登録する
	Vector3		P;			//配置場所
	Vector3		O;			//オフセット
	float		moveZd0 = 13;		//これくらいから動く
	float		moveZd1 = 8;		//これくらいで止まっているはず

	const float	zSize = 2f;		//ブロックのZ
	float		rate;			//現在の距離依存補正

	public static MoveFloor Create(int lane, Type type, float sec)
	{
		MoveFloor	pFloor;
		pFloor = Instantiate(Resources.Load("Prefab/Note/MoveFloor", typeof(MoveFloor)), RunLane.I[lane].transform) as MoveFloor;
		pFloor.lane = lane;
		pFloor.type = type;
		pFloor.sec = sec;
		return pFloor;
	}

	void Start()
	{
		float	speed = Runner.I.speed;
		// With zSize 2 and speed 10 this is 0.1, so the pit spans sec±0.1 and the Z scale comes to
		// 0.2*10 = 2.
		float	zd = zSize / speed * 0.5f;	//半ブロック分(始点と終点で2回使う予定)
		pit = new RunLane.Pit();
		pit.minSec = sec-zd;
		pit.maxSec = sec+zd;
		RunLane.I[lane].AddPitfall(pit);	//穴を登録

		P = transform.position;
		switch(type)
		{
		case Type.Hole:		O.y = -1.0f;	break;
		case Type.Wall:		O.y = +1.0f;	break;
		case Type.RtoL:		O.x = +zSize;	break;
		case Type.LtoR:		O.x = -zSize;	break;
		}

		P.z = sec*speed;
		transform.position = P + O;
		Util.SetSZ(transform, pit.maxSec*speed - pit.minSec*speed);
	}

	void Update()
	{
		float	speed = Runner.I.speed;
		P.z = sec*speed;

		//距離による補間
		float	dist = P.z - Runner.I.PZ();
		// dr is 1 at 13 or more ahead and 0 at 8 or less; rate moves a fifth of the way toward it
		// each frame, so the offset O eases away as the runner nears.
		float	dr = Mathf.Clamp01( (dist - moveZd1) / (moveZd0 - moveZd1) );
		rate += (dr - rate) * 0.2f;

		transform.position = P + O*rate;

		float	zd = zSize / speed * 0.5f;	//半ブロック分(始点と終点で2回使う予定)
		pit.minSec = sec-zd;
		pit.maxSec = sec+zd;		//片側ブロック数分で穴を形成
		Util.SetSZ(transform, pit.maxSec*speed - pit.minSec*speed);

		if(Game.Sec()-sec>=4f) Destroy(gameObject);
	}
}
