/*
 * Plays the downloaded video and keeps a smoothed clock, sec, plus adjustedSec shifted by a saved
 * frame offset, for other code to read. PlayVideo starts a YTDownloader whose callback points the
 * player at the local copy and either hands off to the analyzer or plays at once. A seek pauses
 * the player, and Update resumes it once the 0.2 s cooldown has passed, unless paused.
 */
using UnityEngine;
using UnityEngine.Video;
#pragma warning disable 0649

[RequireComponent(typeof(VideoPlayer))]
public class TubePlayer : MonoBehaviour
{
	public static TubePlayer I { get; private set; }

	public VideoPlayer videoPlayer { get; private set; }
	public string videoID { get; private set; }
	public TubeAudioAnalyzer tubeAudioAnalyzer;

	[SerializeField]
	private bool autoPlayVid;
	private float lastSeekRealTime = 0;
	private bool isSeeking = false;
	private float sec = 0;
	
	public float adjustedSec { get; private set; }

	void Awake()
	{
		// A second instance logs an error but still replaces I.
		if(I != null)
		{
			Debug.LogError("TupePlayer duplicated!");
		}
		I = this;

		videoPlayer = GetComponent<VideoPlayer>();

		if(autoPlayVid)
		{
			PlayVideo(EJSaveData.GetString("vid", string.Empty), false);
		}
	}

	void OnDestroy()
	{
		I = null;
	}

	public void PlayVideo(string vid, bool analyzePlay)
	{
		videoID = vid;
		YoutubeLight.YTDownloader.Create(videoID, () =>
		{
			Debug.Log("TubePlayer PlayVideo() videoID=" + videoID);
			videoPlayer.source = VideoSource.Url;
			videoPlayer.url = YoutubeLight.YTDownloader.GetFilePath4();
			videoPlayer.Prepare();
			if(analyzePlay)
			{
				tubeAudioAnalyzer.Play();
			}
			else
			{
				PlayStart();
			}
		});
	}
	
	public void PlayStart()
	{
		LoadingPanel.I.OnPlay();
		videoPlayer.Play();
		sec = adjustedSec = 0;
	}

	void Update()
	{
		if(!isSeeking)
		{
			CheckSeekButton();
		}
		else
		if(CanSeek())
		{
			isSeeking = false;
			if(!CheckSeekButton() && !pause)
			{
				videoPlayer.Play();
			}
		}

		if(videoPlayer.isPlaying && Util.Time(videoPlayer) > 0)
		{
			sec += 1.0f / 60;
			float diff = Util.Time(videoPlayer) - sec;
			// Gaps under 1.5 s are halved each frame; larger gaps, as after a seek, are jumped at
			// once.
			if(ExMath.Sqr(diff) < ExMath.Sqr(1.5f))
			{
				diff *= 0.5f;
			}
			sec += diff;
		}
		// While paused the clock eases toward the player by one eighth of the gap per frame.
		if(pause && !isSeeking)
		{
			float diff = Util.Time(videoPlayer) - sec;
			if(ExMath.Sqr(diff) < ExMath.Sqr(1.5f))
			{
				diff *= 0.125f;
			}
			sec += diff;
		}

		int adjustFrame = EJSaveData.GetInt("adjustFrame", 0);
		// With no saved value the shift is -8 frames, about -0.133 s.
		adjustFrame -= 8;
		adjustedSec = sec + (1.0f / 60) * adjustFrame;
	}

	private bool CheckSeekButton()
	{
		return false;
	}

	private bool CanSeek()
	{
		if(lastSeekRealTime + 0.2f > Time.realtimeSinceStartup)
		{
			return false;
		}
		if(!videoPlayer.canSetTime)
		{
			return false;
		}
		return true;
	}

	public bool Seek(float delta, bool warp = false)
	{
		if(CanSeek())
		{
			videoPlayer.Pause();
			videoPlayer.time += delta;
			lastSeekRealTime = Time.realtimeSinceStartup;
			isSeeking = true;
			// Without warp the clock catches up through the smoothing in Update.
			if(warp)
			{
				sec = Util.Time(videoPlayer);
			}
			return true;
		}
		return false;
	}

	private bool pause = false;
	public bool GetPause()
	{
		return pause;
	}

	public void SetPause(bool flag)
	{
		pause = flag;
		if(pause)
		{
			videoPlayer.Pause();
		}
		else
		if(!isSeeking)
		{
			videoPlayer.Play();
		}
	}

	public void OnFast()
	{
		Seek(1, false);	
	}
	
	public void OnBack()
	{
		Seek(-1, false);	
	}
}
