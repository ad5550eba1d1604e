/*
 * Base class for game components. A static pause flag, set by SetPause together with
 * Time.timeScale, makes Update skip GameUpdate. Assigning stateMethod resets step to zero.
 */
using UnityEngine;

public abstract class GameBehaviour : MonoBehaviour
{
	public static bool pause { get; private set; }
	public static void SetPause(bool flag)
	{
		pause = flag;
		Time.timeScale = flag ? 0 : 1;
	}

	public abstract void GameUpdate();
	public void Update()
	{
		if (pause) return;
		GameUpdate();
	}

	protected int step;
	protected StateMethod stateMethod
	{
		get { return stateMethod_; }
		set { stateMethod_ = value; step = 0; }
	}
	private StateMethod stateMethod_ = StateNone;
	private static StateMethod co;
	protected delegate void StateMethod();
	protected static void StateNone() { }
}
