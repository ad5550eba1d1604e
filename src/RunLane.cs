/*
 * Draws one running lane as up to 10 stretched segments covering the view from 10 units behind to
 * 200 ahead of the runner, leaving gaps for pitfalls. Pits are stored in seconds and turned into z
 * by multiplying by the runner's speed, matching the runner's z = Sec × speed. Instances register
 * in a static list whose index is the lane number the runner uses.
 */
using System.Collections.Generic;
using UnityEngine;

public class RunLane : MonoBehaviour
{
    public class Pit
    {
        public float minSec;
        public float maxSec;
    }

    private int laneIndex;
    private float laneMinZ;
    private float laneMaxZ;
    
    private List<Pit> pitfalls = new List<Pit>();
    private GameObject[] lanes = new GameObject[10];

    public static List<RunLane> I { get; private set; }

    void Awake()
    {
        if (I == null) I = new List<RunLane>();
        // The registration order is the lane number, since Runner reads RunLane.I[lane].
        laneIndex = I.Count;
        I.Add(this);

        foreach (Transform child in gameObject.transform)
        {
            Object.Destroy(child.gameObject);
        }
    }

    void OnDestroy()
    {
        I.Remove(this);
    }

    void Start()
    {
        for (int i = 0; i < lanes.Length; ++i)
        {
            // Ten segments cap the number of gaps drawn per frame.
            lanes[i] = Instantiate(Resources.Load<GameObject>("Prefab/Env/Lane"), transform);
        }
    }

    void Update()
    {
        float speed = Runner.I.speed;

        laneMinZ = Runner.I.PZ() - 10f;
        laneMaxZ = Runner.I.PZ() + 200f;

        if (pitfalls.Count > 0)
        {
            // Drops at most one passed pit per frame.
            if (pitfalls[0].maxSec * speed <= laneMinZ)
            {
                pitfalls.RemoveAt(0);
            }
        }

        // This laneIndex counts segments used this frame and is separate from the field.
        int pitIndex = 0;
        int laneIndex = 0;

        if (pitfalls.Count > 0 && pitfalls[0] != null)
        {
            Pit pit = pitfalls[pitIndex];

            if (pit.minSec * speed > laneMinZ)
            {
                // The segment from the window start to the first pit. For example, a pit at 10 to
                // 11 s at speed 13 leaves a gap at z 130 to 143.
                SetLane(laneIndex++, laneMinZ, pit.minSec * speed);
            }
            
            pitIndex = 0;
            // The gap logic expects pits in time order: each segment runs from one pit's end to
            // the next pit's start, or to the window end after the last.
            while (pitIndex < pitfalls.Count)
            {
                pit = pitfalls[pitIndex];
                if (pit.maxSec * speed > laneMaxZ)
                {
                    break;
                }

                if (pitIndex + 1 < pitfalls.Count)
                {
                    SetLane(laneIndex++, pit.maxSec * speed, pitfalls[pitIndex + 1].minSec * speed);
                }
                else
                {
                    SetLane(laneIndex++, pit.maxSec * speed, laneMaxZ);
                }

                if (laneIndex >= lanes.Length) break;
                ++pitIndex;
            }
        }
        else
        {
            SetLane(laneIndex++, laneMinZ, laneMaxZ);
        }

        // Unused segments are hidden so no stale pieces remain.
        while (laneIndex < lanes.Length)
        {
            lanes[laneIndex].SetActive(false);
            ++laneIndex;
        }
    }

    private void SetLane(int i, float minz, float maxz)
    {
        GameObject lane = lanes[i];
        Util.SetPZ(lane.transform, (minz + maxz) * 0.5f);
        Util.SetSZ(lane.transform, maxz - minz);
        lane.SetActive(true);
    }

    public void AddPitfall(Pit pit)
    {
        pitfalls.Add(pit);
    }

    /// <summary>
    /// Removes every pit that starts at or before sec, including ones still ahead of their end.
    /// </summary>
    public void RemovePit(float sec)
    {
        List<Pit> rmv = new List<Pit>();
        foreach (var pit in pitfalls)
        {
            if (pit.minSec <= sec)
            {
                rmv.Add(pit);
            }
        }

        foreach (var pit in rmv)
        {
            pitfalls.Remove(pit);
        }
    }

    /// <summary>
    /// Bounds are inclusive, so a sec equal to a pit's start or end is not land.
    /// </summary>
    public bool IsLand(float sec)
    {
        foreach (var pit in pitfalls)
        {
            if (pit.minSec <= sec && pit.maxSec >= sec)
            {
                return false;
            }
        }

        return true;
    }
}
