/*
 * Countdown overlay that pauses the video, shows the remaining whole seconds with a pulsing alpha,
 * and resumes play through Game when the count reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetReadyPanel : MonoBehaviour
{
    [SerializeField] Text textCounter;

    private float countDownSec;
    private float targetVideoTime;

    public static GetReadyPanel Create(int countSec = 3, float timeRewind = 1.25f)
    {
        Transform parent = GameObject.Find("Canvas").transform;
        var panel = Instantiate(Resources.Load("Prefab/UI/PanelGetReady", typeof(GetReadyPanel)), parent) as GetReadyPanel;
        panel.countDownSec = countSec;
        panel.targetVideoTime = (float)TubePlayer.I.videoPlayer.time - timeRewind;
        return panel;
    }

    void Start()
    {
        TubePlayer.I.SetPause(true);

        // Start runs after Create's assignment, so the count begins at 3 seconds here.
        countDownSec = 3f;
    }

    void Update()
    {
        countDownSec -= Time.deltaTime;
        // Rounds up: 2.4 s left shows "3", 0.3 s shows "1".
        textCounter.text = ((int)countDownSec + 1).ToString();
        // Alpha falls from 1.25 to 0.25 every half second.
        textCounter.color = Util.Alpha(textCounter.color, (countDownSec % 0.5f) * 2f + 0.25f);

        if (countDownSec <= 0f)
        {
            Destroy(gameObject);
            Game.I.OnPlayPauseContinue();
        }
    }
}
