/*
 * Exposes a pointer button's per-frame state: pointer down sets Press and pointer up sets Release,
 * and LateUpdate turns Press into Touch and Release into None, so each edge state is seen for one
 * frame after it arrives.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[RequireComponent(typeof(Button))]
public class UIExButtonState : MonoBehaviour
{
	public UITouch.State state { get; private set; }

	public bool Press()
	{
		return state == UITouch.State.Press;
	}

	public bool Touch()
	{
		// Relies on the order of UITouch.State: true for Touch and any value declared after it.
		return state >= UITouch.State.Touch;
	}
	
	public bool Release()
	{
		return state == UITouch.State.Release;
	}

	void Start()
	{
		// The listeners are added at runtime on a new EventTrigger.
		EventTrigger tri = gameObject.AddComponent<EventTrigger>();
		tri.triggers = new List<EventTrigger.Entry>();
		EventTrigger.Entry ent;
		ent = new EventTrigger.Entry();
		ent.eventID = EventTriggerType.PointerDown;
		ent.callback.AddListener((data) => { OnDown((PointerEventData)data); } );
		tri.triggers.Add(ent);
		ent = new EventTrigger.Entry();
		ent.eventID = EventTriggerType.PointerUp;
		ent.callback.AddListener((data) => { OnUp((PointerEventData)data); } );
		tri.triggers.Add(ent);
	}

	void LateUpdate()
	{
		if(state == UITouch.State.Press)
		{
			state = UITouch.State.Touch;
			return;
		}

		if(state == UITouch.State.Release)
		{
			state = UITouch.State.None;
			return;
		}
	}

	private void OnDown(PointerEventData data)
	{
		state = UITouch.State.Press;
	}

	private void OnUp(PointerEventData data)
	{
		state = UITouch.State.Release;
	}
}
