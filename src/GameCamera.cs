/*
 * Moves the camera between preset view points, paced by video time and kept relative to the
 * runner. Each cycle advances ratio from 0 to 1 over period seconds and eases position and
 * rotation from the last shot toward the chosen view with a Hermite curve. At 1 it draws the next
 * view from a video-seeded random value, and level and video progress widen the range of views it
 * can reach.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour
{
    [SerializeField] Camera[] viewPoints;
    /// <summary>
    /// Seconds per camera move, scaled in Start: Easy and any unlisted level such as Crazy give
    /// 37.5, Normal 31.25, Hard 25.
    /// </summary>
    float period = 25;

    Rand rand;
    int viewIndex;
    int prevIndex;
    float ratio;
    float delta;
    Vector3 p0, p1, p;
    Quaternion q0, q1, q;
    float prevSec;

    void Start()
    {
        rand = new Rand(Game.GetVidKey());

        switch (Game.GetLevel())
        {
            default:
            case Game.Level.Easy:
                period *= 1.5f;
                break;
            case Game.Level.Normal:
                period *= 1.25f;
                break;
            case Game.Level.Hard:
                period *= 1f;
                break;
        }

        ratio = 0f;
        delta = 1f / period;
        p0 = p1 = p = CameraUtil.p - Runner.I.P;
        q0 = q1 = q = CameraUtil.q;
    }

    void Update()
    {
        if (ratio >= 1f)
        {
            // Next point
            int randi = rand.i();
            // If bit 0x8000 is set and viewIndex is at most half the view count, the same view is
            // kept and only the move restarts.
            if ((randi & 0x8000) == 0 || viewIndex > viewPoints.Length / 2)
            {
                var progress = Mathf.Clamp01(0.5f + Runner.I.videoRatio);

                var max = 1;

                switch (Game.GetLevel())
                {
                    default:
                    case Game.Level.Easy:
                        max = 4;
                        break;
                    case Game.Level.Normal:
                        max = 6;
                        break;
                    case Game.Level.Hard:
                        max = viewPoints.Length; //all
                        break;
                }

                if (viewIndex < 7 || prevIndex >= 7)
                {
                    prevIndex = viewIndex;
                    // The candidate count is max × clamp01(0.5 + videoRatio), at least 1. For
                    // example, Normal at videoRatio 0.25 gives 6 × 0.75 = 4.5, so randi % 4.
                    viewIndex = randi % (int)(max * progress).ClampMin(1);
                }
                else
                {
                    prevIndex = viewIndex;
                    // Arriving at view 7 or above from below it, the camera takes one extra step
                    // between 7 and 8 before choosing randomly again.
                    viewIndex = viewIndex == 7 ? 8 : 7;
                }
            }

            ratio = 0f;
            delta = 1f / period;
            p0 = p;
            q0 = q;
            p1 = viewPoints[viewIndex].transform.position;
            q1 = viewPoints[viewIndex].transform.rotation;
        }
        else
        {
            var deltaSec = Game.Sec() - prevSec;
            ratio = Mathf.Clamp01(ratio + deltaSec * delta);
            var eased = ExMath.Hermite(0f, 1f, 0f, 0f, ratio);
            p = Vector3.Lerp(p0, p1, eased);
            q = Quaternion.Lerp(q0, q1, eased + 1f / 65536f);
        }

        // p is stored relative to the runner, so view point positions act as offsets from it.
        CameraUtil.p = p + Runner.I.P;
        CameraUtil.q = q;
        prevSec = Game.Sec();
    }
}
