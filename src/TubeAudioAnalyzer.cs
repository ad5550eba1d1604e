/*
 * Generates tap notes from a video's soundtrack while it plays. Each frame Update smooths a
 * playback clock, UpdateAudioSample records the mean absolute output level, and UpdateAnalyze
 * starts the AnalyzeSamples2Notes coroutine once notesDensityRange seconds of samples have
 * gathered since the last analysis. That coroutine turns rises in level into peaks, merges peaks
 * closer than notesMinInterval, keeps the loudest few, appends them to notes and hands the array
 * to Game. Play must run first so PlayPrepare loads the local file and seeks to 2 s, where
 * sampling begins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

[RequireComponent(typeof(VideoPlayer))]
[RequireComponent(typeof(AudioSource))]
public class TubeAudioAnalyzer : MonoBehaviour
{
	private Rand rand = new Rand(91424613);
	private const int notesMaxSec = 20 * 60;

	public VideoPlayer videoPlayer { get; private set; }
	public AudioSource audioSource { get; private set; }
	private float sec = 0;
	private bool gameStarted = false;

	private const int audioSampleCountPerFrame = 512;
	private float notesMinInterval = 0.2f;
	private float notesDensityRange = 2.5f;
	private int notesDensityLimit = 4;
	private float[] audioSamples = new float[audioSampleCountPerFrame];
	private struct SecVol
	{
		public float sec;
		public float vol;
	}
	/// <summary>
	/// Sized for notesMaxSec seconds at one sample per frame, assuming 60 frames per second; later
	/// samples are not taken.
	/// </summary>
	private SecVol[] secVols = new SecVol[notesMaxSec * 60];
	/// <summary>
	/// Index 0 is seeded in Awake, so every new sample has a previous slot for the difference taken
	/// in AnalyzeSamples2Notes.
	/// </summary>
	private int secVolIndex = 1;
	private SecVol[] deltas = new SecVol[notesMaxSec * 60];
	private int deltasIndex = 1;
	private const float detectDeltaMin = 0.005f;
	private const float detectDeltaMax = 0.020f;
	private float detectDelta = detectDeltaMax;

	private Note[] notes = new Note[notesMaxSec * 16];
	private int notesIndex = 0;
	private bool isAnalyzing = false;

	public void Play()
	{
		Debug.Log("TubeAudioAnalyzer Play()");
		StartCoroutine(PlayPrepare());
	}

	IEnumerator PlayPrepare()
	{
		videoPlayer.source = VideoSource.Url;
		videoPlayer.url = YoutubeLight.YTDownloader.GetFilePath4();
		videoPlayer.Prepare();
		while(!videoPlayer.isPrepared)
		{
			yield return null;
		}
		while(!videoPlayer.canSetTime)
		{
			yield return null;
		}
		// Starts at 2 s, matching the sec < 2 guard in UpdateAudioSample.
		sec = 2;
		videoPlayer.time = sec;
		while(!videoPlayer.canSetTime)
		{
			yield return null;
		}

		videoPlayer.Play();

		// Sparser notes for one saved video ID: at least 0.5 s apart and at most 2 per window.
		if(EJSaveData.GetString("vid", string.Empty) == "TutorialVideoID")
		{
			notesMinInterval = 0.5f;
			notesDensityRange = 2.5f;
			notesDensityLimit = 2;
		}
	}

	private void Awake()
	{
		videoPlayer = GetComponent<VideoPlayer>();
		audioSource = GetComponent<AudioSource>();
		// A level of 1 makes the first real sample's difference negative, so it is never taken as
		// a peak.
		secVols[0].sec = 0;
		secVols[0].vol = 1;
		secVolIndex = 1;
	}

	private void Update()
	{
		if(!videoPlayer.isPlaying)
		{
			return;
		}

		// Advances one 60 fps frame, then moves halfway toward the video's reported time to smooth
		// its jitter.
		sec += 1.0f / 60;
		sec += (Util.Time(videoPlayer) - sec) * 0.5f;

		UpdateAudioSample();
		UpdateAnalyze();
		if(!gameStarted)
		{
			const float DELAY_SEC = 8.0f / 60;
			// With the defaults the divisor is 3 + 5 + 8/60 ≈ 8.13 s, so the loading bar goes from
			// 0.5 to 1 over that span and play starts when sec reaches it.
			float ratio = sec / (3 + notesDensityRange * 2 + DELAY_SEC);
			LoadingPanel.I.SetRatio(0.5f + ratio * 0.5f);
			if(ratio >= 1)
			{
				gameStarted = true;
				TubePlayer.I.PlayStart();
			}
		}
		else
		if(sec >= Util.TotalTime(videoPlayer) - 1.5f && !isAnalyzing)
		{
			// Stopping makes isPlaying false, so later frames return early and this end step runs
			// on one frame.
			videoPlayer.Stop();
			notes[notesIndex].type = Note.Type.Terminate;
			notes[notesIndex].sec = 999;
			Game.I.SetNewNotes(notes);
			notesIndex++;
		}
	}

	private void UpdateAudioSample()
	{
		if(!videoPlayer.isPlaying)
		{
			return;
		}

		// Samples stop one slot before the arrays' end, which UpdateAnalyze may still read at
		// deltasIndex.
		if(sec < 2 || secVolIndex >= secVols.Length - 1)
		{
			return;
		}

		// Mean absolute value of 512 samples from output channel 1.
		audioSource.GetOutputData(audioSamples, 1);
		float sum = 0;
		foreach (float s in audioSamples)
		{
			sum += ExMath.Abs(s);
		}

		secVols[secVolIndex].sec = sec;
		secVols[secVolIndex].vol = sum / audioSampleCountPerFrame;
		secVolIndex++;
	}

	private void UpdateAnalyze()
	{
		if(secVolIndex <= 1)
		{
			return;
		}

		if(secVols[secVolIndex - 1].sec - secVols[deltasIndex].sec < notesDensityRange)
		{
			return;
		}

		isAnalyzing = true;
		StartCoroutine(AnalyzeSamples2Notes());
	}

	IEnumerator AnalyzeSamples2Notes()
	{
		int secVolIx = secVolIndex;
		int deltasIx = deltasIndex;
		// Moved at once, so the next frame's UpdateAnalyze sees an empty window and no second
		// coroutine starts on the same samples.
		deltasIndex = secVolIndex;
		Debug.Log("AnalyzeSamples2Notes index=" + secVolIx);

		for(int i = deltasIx ; i < secVolIx ; i++)
		{
			deltas[i].sec = secVols[i].sec;
			deltas[i].vol = secVols[i].vol - secVols[i - 1].vol;
		}
		yield return null;

		List<SecVol> svList = new List<SecVol>();
		for(int i = deltasIx ; i < secVolIx ; i++)
		{
			// A rise counts as a peak when it reaches detectDelta, which resets to 0.020 on each
			// peak and decays by 0.00005 per sample to 0.005, taking 300 samples (about 5 s at 60
			// fps).
			if(deltas[i].vol >= detectDelta)
			{
				svList.Add(deltas[i]);
				detectDelta = detectDeltaMax;
			}
			detectDelta = Mathf.Clamp(detectDelta - 0.00005f, detectDeltaMin, detectDeltaMax);
		}
		yield return null;

		List<SecVol> fixSvList = new List<SecVol>();
		yield return null;

		while(true)
		{
			// Sentinel with infinite time, added on every pass, so the pair loop can always look at
			// i + 1 and keep the last real entry.
			svList.Add(new SecVol(){sec = float.MaxValue, vol = 0});
			bool detected = false;
			for(int i = 0 ; i < svList.Count - 1 ; i++)
			{
				// Pairs at least notesMinInterval apart keep the earlier entry; closer pairs keep
				// the louder (the later on a tie) and skip the next entry. With 0.2 s, peaks at
				// 1.0, 1.1 and 1.5 s give the louder of the first two plus 1.5; the next pass
				// finds no close pair and stops.
				if(svList[i].sec <= svList[i + 1].sec - notesMinInterval)
				{
					fixSvList.Add(svList[i]);
					continue;
				}
				if(svList[i].vol > svList[i + 1].vol)
				{
					fixSvList.Add(svList[i]);
				}
				else
				{
					fixSvList.Add(svList[i + 1]);
				}
				i++;
				detected = true;
			}

			svList = fixSvList;
			fixSvList = new List<SecVol>();
			if(!detected)
			{
				break;
			}
		}
		yield return null;

		if(svList.Count == 0)
		{
			isAnalyzing = false;
			yield break;
		}

		// Descending by level, compared as integers scaled by 32767.
		svList.Sort((SecVol a, SecVol b) => (int)(b.vol * 32767) - (int)(a.vol * 32767));
		yield return null;

		if(svList.Count > notesDensityLimit)
		{
			svList.RemoveRange(notesDensityLimit, svList.Count - notesDensityLimit);
			yield return null;
		}

		// Level becomes the rank, 0 for the loudest, and is stored as the note's lvl.
		for(int i = 0 ; i < svList.Count ; i++)
		{
			SecVol sv = svList[i];
			sv.vol = i;
			svList[i] = sv;
		}
		svList.Sort((SecVol a, SecVol b) => ExMath.SecToMs(a.sec) - ExMath.SecToMs(b.sec));
		yield return null;

		if(notesIndex > 0)
		{
			// Drops the earliest new peak if it lies within notesMinInterval of the last stored
			// note.
			if(svList[0].sec - notes[notesIndex - 1].sec < notesMinInterval)
			{
				svList.RemoveAt(0);
			}
		}
		int index = notesIndex;
		foreach(SecVol sv in svList)
		{
			notes[index].type = Note.Type.Tap;
			notes[index].sec = sv.sec + (-2.0f / 60);
			notes[index].lvl = (int)sv.vol;
			index++;
		}
		if(notesIndex > 0)
		{
			// Each new note but the last, with more than 2.5 × notesMinInterval free on both
			// sides, gets a type from rand.i(2, 3) in place of Tap.
			for(int i = notesIndex ; i < notesIndex + svList.Count - 1 ; i++)
			{
				if(	notes[i - 1].sec - notes[i].sec < notesMinInterval * -2.5f &&
					notes[i + 1].sec - notes[i].sec > notesMinInterval *  2.5f)
				{
					notes[i].type = (Note.Type)rand.i(2, 3);
				}
			}
		}
		notesIndex += svList.Count;

		if(Game.I != null)
		{
			Game.I.SetNewNotes(notes);
		}

		isAnalyzing = false;
	}
}
