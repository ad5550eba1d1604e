/*
 * Tests screen touches against registered circular or rectangular areas and records a state for
 * each area every frame. Callers add areas through AddTouchArea on the instance returned by
 * Create. Each Update clears every area's state and converts each active touch to camera-relative
 * world coordinates. It then maps the touch phase to a State and gives the touch to the first
 * area, in priority order, that contains it. Callers then read the result through Press, Touch and
 * Release.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITouch : MonoBehaviour
{
    #region クラス定義
    public class TouchArea
    {
        public Vector2 center;
        public float w05;
        public float h05;
        public int prio;
        public KeyCode keyCode;
        public State state;
        public Vector2 touchP;
        public Vector2 touchV;

        public bool Press()
        {
            return state == State.Press;
        }

        public bool Touch()
        {
            // This relies on enum order, so Press also counts as touching.
            return state >= State.Touch;
        }

        public bool Release()
        {
            return state == State.Release;
        }

        public bool EvaluateTouch(Vector2 p)
        {
            Vector2 d = p - center;

            // A zero half-height makes the area a circle of radius w05. Otherwise it is an
            // axis-aligned box, and comparing squares makes the sign of each offset irrelevant.
            if (h05 == 0.0f)
            {
                return d.sqrMagnitude <= ExMath.Sqr(w05);
            }
            return (
                ExMath.Sqr(d.x) <= ExMath.Sqr(w05) &&
                ExMath.Sqr(d.y) <= ExMath.Sqr(h05));
        }
    }
    #endregion

    /// <summary>
    /// The members are ordered by strength. Within a frame an area's state is only ever raised, so
    /// a Press from one finger wins over a Touch from another.
    /// </summary>
    public enum State
    {
        None,
        Release,
        Touch,
        Press,
    }

    private Vector2 mousePrevP = new Vector2();

    List<TouchArea> areaList = new List<TouchArea>();
    public static UITouch I { get; private set; }

    public static UITouch Create()
    {
        if (I == null)
        {
            I = FindObjectOfType(typeof(UITouch)) as UITouch;
            if (I == null)
            {
                var go = new GameObject("UITouch");
                I = go.AddComponent<UITouch>();
                I.areaList.RemoveAll(s => true);
            }
        }
        return I;
    }
    void Start()
    {
    }

    static Predicate<TouchArea> cr;

    void Update()
    {
        // The array is indexed by TouchPhase order: Began maps to Press, Moved and Stationary map
        // to Touch, and Ended and Canceled map to Release.
        var phaseStates = new State[] { State.Press, State.Touch, State.Touch, State.Release, State.Release };
        {
            foreach (var a in areaList)
            {
                a.state = State.None;
                a.touchP = a.touchV = Vector2.zero;
            }
        }
        foreach (var it in Input.touches)
        {
            Vector2 p = ScreenToWorld(it.position);
            // This gives the world-space movement since the previous frame, taken from the touch's
            // screen delta.
            Vector2 v = p - ScreenToWorld(it.position - it.deltaPosition);
            State state = phaseStates[(int)it.phase];
            EvaluateTouchAreas(p, v, state);
        }
    }

    Vector2 ScreenToWorld(Vector2 p)
    {
        Vector2 sp = CameraUtil.main.ScreenToWorldPoint(p);
        // Subtracting the camera position makes the result camera-relative, not absolute world
        // space.
        sp -= (Vector2)CameraUtil.main.transform.position;
        return sp;
    }

    bool EvaluateTouchAreas(Vector2 touchWP, Vector2 touchWV, State state)
    {
        {
            foreach (var area in areaList)
            {
                if (area.EvaluateTouch(touchWP))
                {
                    if (area.state < state)
                    {
                        area.state = state;
                    }
                    area.touchP = touchWP;
                    area.touchV = touchWV;
                    // Only the first hit gets the touch, so overlapping areas further down the
                    // list never see it. If several fingers land in one area, the last one to hit
                    // sets its position and movement.
                    return true;
                }
            }
        }
        return false;
    }

    public TouchArea AddTouchArea(Vector2 center, float w, float h, int prio)
    {
        TouchArea a = new TouchArea();
        a.center = center;
        a.w05 = w * 0.5f;
        a.h05 = h * 0.5f;
        a.prio = prio;
        a.keyCode = KeyCode.None;
        for (int i = 0; i < areaList.Count; ++i)
        {
            // This keeps the list sorted by ascending prio. A new area goes before existing areas
            // of equal prio, so lower values and later registrations are tested first.
            if (a.prio <= areaList[i].prio)
            {
                areaList.Insert(i, a);
                return a;
            }
        }
        areaList.Insert(areaList.Count, a);
        return a;
    }
}
