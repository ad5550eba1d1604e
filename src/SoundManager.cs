/*
 * Singleton that persists across scenes and plays music and sound effects. Create reuses an
 * existing instance or instantiates the Resources prefab. Awake adds a music AudioSource plus one
 * source per SoundSources slot. Update counts frames for per-clip throttling and tracks music time
 * from the real-time clock, easing it toward AudioSource.time.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager I { get; private set; }
	public static SoundManager Create()
	{
		if (I == null) {
			I = (SoundManager)FindObjectOfType(typeof(SoundManager));
			if (I == null) {
				I = (SoundManager)Instantiate(Resources.Load("Prefab/System/SoundManager", typeof(SoundManager)));
			}
		}
		return I;
	}

	/* public */
	public AudioSource MusicSource;
	public AudioSource[] SoundSources = new AudioSource[1];

	public AudioClip[] MusicClip;
	public AudioClip[] SoundClip;

	public void MusicPlay(Music index, bool loop, float volume = 0.7f)
	{
		MusicSource.Stop();

		MusicSource.clip = MusicClip[(int)index];
		MusicSource.loop = loop;
		MusicSource.volume = volume;
		MusicSource.Play();

		musicStartedTime = Time.realtimeSinceStartup;
		// Starting at 0.25 means Update corrects nothing until the source reports a position
		// beyond a quarter second.
		lastMusicSourceTime = 0.25f;
		musicTime = 0;

		musicIndex = (int)index;

		Debug.Log("Play" + musicTime + " " + musicStartedTime + " " + lastMusicSourceTime);
	}

	public void MusicStop()
	{
		MusicSource.Stop();
		MusicSource.clip = null;

		musicStartedTime = 0;
		lastMusicSourceTime = 0;

		musicIndex = -1;
	}

	public void MusicPause(bool pause)
	{
		if (pause) {
			MusicSource.Pause();
		} else {
			MusicSource.UnPause();
		}
	}

	public float MusicTime()
	{
		return musicTime;
	}

	public int MusicIndex()
	{
		return musicIndex;
	}

	public bool MusicIsPlaying()
	{
		// Only MusicStop resets the index, so this stays true after a non-looping track ends.
		return musicIndex != -1;
	}

	public void SoundPlay(uint index, float volume = 0.9f, float pitch = 1)
	{
		// Each clip plays at most once per soundInterval frames: with 2, a clip played at frame 10
		// is ignored at 11 and allowed at 12. If every source is busy, the sound is dropped but
		// the frame is still recorded.
		if (soundFrame[index] + soundInterval <= frame) {
			soundFrame[index] = frame;
			foreach (AudioSource source in SoundSources) {
				if (!source.isPlaying) {
					source.clip = SoundClip[index];
					source.volume = volume;
					source.pitch = pitch;
					source.Play();
					break;
				}
			}
		}
	}

	public void SoundPlay(Vector3 p, uint index, float volume = 0.9f, float pitch = 1)
	{
		if (soundFrame[index] + soundInterval <= frame) {
			soundFrame[index] = frame;
			GameObject obj = (GameObject)Instantiate(Resources.Load("Prefab/System/SoundObject", typeof(GameObject)));
			AudioSource source = (AudioSource)obj.GetComponent(typeof(AudioSource));
			obj.transform.position = p;
			source.clip = SoundClip[index];
			source.volume = volume;
			source.pitch = pitch;
			source.Play();
			Destroy(obj, source.clip.length * Time.timeScale);
		}
	}

	public void SoundStop()
	{
		foreach (AudioSource source in SoundSources) {
			source.Stop();
			source.clip = null;
		}
	}

	private SoundManager() { }

	/* Unity */
	private void Awake()
	{
		DontDestroyOnLoad(gameObject);

		MusicSource = gameObject.AddComponent<AudioSource>();
		MusicSource.volume = 1;
		for (int i = 0; i < SoundSources.Length; ++i) {
			SoundSources[i] = gameObject.AddComponent<AudioSource>();
		}

		frame = 0;
		// The array is sized from SoundClip, so index must be below SoundClip.Length.
		soundFrame = new int[SoundClip.Length];
		for (int i = 0; i < soundFrame.Length; i++) {
			// Starting at -soundInterval lets every clip play on frame 0.
			soundFrame[i] = -soundInterval;
		}
	}

	private void Update()
	{
		++frame;
		if (musicStartedTime > 0 && MusicSource.isPlaying) {
			musicTime = Time.realtimeSinceStartup - musicStartedTime;
			float time = MusicSource.time;
			// Correction happens only when the source position has advanced, so stalled or
			// looped-back readings are ignored.
			if (lastMusicSourceTime < time) {
				lastMusicSourceTime = time;
				float v = time - musicTime;
				// The drift is cut to a sixteenth when ExMath.Sqr(v) is within ExMath.Sqr(1/3),
				// and applied in full otherwise. For example, a cut drift of 0.2 s moves musicTime
				// by 0.0125 s.
				if (ExMath.Sqr(v) <= ExMath.Sqr(1f / 3)) {
					v *= 0.0625f;
				}
				musicStartedTime -= v;
				musicTime += v;
			}
		}
	}

	/* local */
	private int musicIndex = -1;
	private float musicStartedTime;
	private float lastMusicSourceTime;
	private float musicTime;

	private int frame;
	private int[] soundFrame;
	private const int soundInterval = 2;
}
