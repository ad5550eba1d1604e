/*
 * Moves the player sphere along z from video time and eases its lane, dash offset, jump arc, fall
 * and size each frame. SetTap, SetDash, SetJump, SetLaneChange and SetMiss mark events with a
 * colour and a fade rate that Update decays back to the default. Lane changes cycle through the
 * RunLane instances, whose x positions the runner follows.
 */
using UnityEngine;

public class Runner : MonoBehaviour
{
    [SerializeField] GameObject runnerObject;
    public GameObject laneNode;
    public Vector3 P;
    public Vector3 V;

    float laneX;

    float scale = 1f;

    float dashZ;
    float offsetZ;
    const float dashDistance = 2f;
    const float dashPeriod = 10f;
    /// <summary>
    /// The dash offset shrinks by 0.2 per frame, so it is gone in 10 frames.
    /// </summary>
    const float dashDecay = dashDistance / dashPeriod;

    float jumpTakeOffZ;
    float jumpY;
    const float jumpHeight = 1.5f;
    const float jumpDistance = 8f;

    float fallY;
    float fallYV;
    float fallYGravity;

    const float gravity = -0.02f;

    MeshRenderer meshRenderer;
    Color defaultColor;
    Color defaultEmission;
    const float colorFadeCoS = 0.7f;
    const float colorFadeCoM = 0.9f;
    const float colorFadeCoL = 0.98f;
    /// <summary>
    /// Each frame keeps this share of the colour difference. After 10 frames 0.7 leaves about 3%,
    /// and 0.98 leaves about 82%, so a miss lingers.
    /// </summary>
    float colorFadeCo = colorFadeCoS;

    public static Runner I { get; private set; }

    public float speed { get; private set; }
    public float videoRatio { get; private set; }

    public float PZ() => P.z;

    public static void Create()
    {
        // Instantiate
        Instantiate(Resources.Load("Prefab/Runner/RunnerSphere", typeof(Runner)));
    }

    void Awake()
    {
        I = this;
        meshRenderer = runnerObject.GetComponent<MeshRenderer>();
        defaultColor = meshRenderer.material.color;
        defaultEmission = meshRenderer.material.GetColor("_EmissionColor");
    }

    void Start()
    {
        // Speed index 0, 1 and 2 give 13, 17 and 21.
        speed = 5f + 8f * (1f + .5f * (int)Game.GetSpeed()); //x10 x15 x20
    }

    void Update()
    {
        speed = 5f + 8f * (1f + .5f * (int)Game.GetSpeed()); //x10 x15 x20
        if (TubePlayer.I.videoPlayer.isPrepared)
        {
            videoRatio = Util.ProgressRatio(TubePlayer.I.videoPlayer);
        }

        // Up to 25% faster by the end of the video.
        speed *= 1f + .25f * videoRatio; //扱いやすい仕様変更

        var prevP = P;
        // Position comes from video time rather than being summed per frame, so seeks and pauses
        // move the runner directly; V is this frame's step.
        P.z = Game.Sec() * speed;
        V = P - prevP;

        //horizontal move
        P.x += (Util.PX(RunLane.I[lane].transform) - P.x) * speed / 13f * 0.125f;

        //dash move
        dashZ += Mathf.Clamp(0f - dashZ, -dashDecay, dashDecay);

        // The drawn offset closes half its gap to dashZ each frame.
        offsetZ += ((dashZ) - offsetZ) * 0.5f; //離れるのは速い ように 0.75 にしていたのを 0.5

        if (jumpTakeOffZ > 0f)
        {
            float dist = P.z - jumpTakeOffZ;
            // A sine arc over 8 units of z peaks at 1.5 units halfway.
            jumpY = Mathf.Sin((dist / jumpDistance) * Mathf.PI) * jumpHeight;
            if (dist >= jumpDistance)
            {
                jumpTakeOffZ = jumpY = 0f;
            }
        }

        // Gravity is scaled to 60 fps frames. fallY keeps growing until ResetFall clears it.
        fallYV += fallYGravity * Time.deltaTime * 60f;
        fallY += fallYV;

        // A tap's 1.5 scale eases back by a quarter of the difference each frame.
        scale += (1f - scale) * (0.125f * 2f);

        runnerObject.transform.position = new Vector3(P.x, P.y + jumpY + fallY, P.z + offsetZ);
        Util.SetS(runnerObject.transform, scale);
        laneNode.transform.position = P;
        laneNode.transform.localScale = new Vector3(scale, scale, 1);

        //fade color
        meshRenderer.material.color = defaultColor + (meshRenderer.material.color - defaultColor) * colorFadeCo;
        var currColor = meshRenderer.material.GetColor("_EmissionColor");
        meshRenderer.material.SetColor("_EmissionColor", defaultEmission + (currColor - defaultEmission) * colorFadeCo);
    }

    public void SetTap()
    {
        scale = 1.5f;
        meshRenderer.material.color = new Color(0.5f, 1f, 1f, 1f);
        colorFadeCo = colorFadeCoS;
    }

    public void SetDash()
    {
        dashZ = dashDistance;
        offsetZ += (dashZ - offsetZ) * 0.75f;
        meshRenderer.material.color = Color.magenta;
        colorFadeCo = colorFadeCoM;
    }

    public void SetJump()
    {
        jumpTakeOffZ = P.z;
        meshRenderer.material.color = Color.yellow;
        colorFadeCo = colorFadeCoM;
    }

    public void SetLaneChange()
    {
        // Toggles between lane 0 and 1 with maxLanes at 2.
        lane = (lane + 1) % Game.maxLanes;
        meshRenderer.material.color = Color.cyan;
        colorFadeCo = colorFadeCoM;
    }

    public void SetMiss()
    {
        meshRenderer.material.color = Color.black;
        colorFadeCo = colorFadeCoL;
    }

    public int lane { get; private set; }

    public void SetFall()
    {
        fallYGravity = gravity;
        fallYV += fallYGravity;
        fallY += fallYV;
    }

    public void ResetFall()
    {
        P.y = fallY = fallYV = fallYGravity = 0f;
    }
}
