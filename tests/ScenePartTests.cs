/*
 * Tests scene parts by running the start program inside the test process with Player.RunHere, then
 * stepping the engine frame by frame with Engine.Frame and reading the objects the run left
 * behind. One lazily built Stage plays the groove video twice, first on Easy to make its notes,
 * then on Hard with a press on every note. During the Hard play it records each frame's fever and
 * background colour, and afterwards it samples the camera, beam, floor and air positions. Other
 * tests build their own parts inside Engine.Build, set Screen, Input or Time values by hand,
 * advance a set number of frames and check the resulting state. All of them share process-wide
 * statics such as the console, environment variables and Engine, so they depend on the assembly
 * attribute in Player that turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>In the start program and engine stand-in within this process: scene parts, effects, sound, touch, panels, time and share.</summary>
public class ScenePartTests
{
	/// <summary>What a Hard play of the groove, with a press on every note, leaves on the stage (an Easy play made the notes first).</summary>
	class Stage
	{
		/// <summary>
		/// One entry for each frame of the Hard run on which Game.I exists: the game clock from
		/// Game.Sec, the fever level and the Background material colour.
		/// </summary>
		public List<(float sec, int fever, Color background)> frames = new List<(float, int, Color)>();
		/// <summary>
		/// Camera offset from the runner, CameraUtil.p minus Runner.I.P, sampled four times one
		/// second apart after the Hard run ends.
		/// </summary>
		public Vector2[] camera = new Vector2[4];
		/// <summary>
		/// World positions of ViewPoint0 to ViewPoint8, read after the last camera sample.
		/// </summary>
		public Vector2[] viewPoints;
		/// <summary>
		/// Positions of Beam0 to Beam3, taken twice, half a second apart.
		/// </summary>
		public Vector2[][] beams = new Vector2[2][];
		/// <summary>
		/// Both z values are read once, after the beam samples.
		/// </summary>
		public float cameraZ, floorZ;
		/// <summary>
		/// z of every engine object that carries an EAirbit.
		/// </summary>
		public float[] airZ;
	}

	/// <summary>
	/// Lazy, so the two long runs happen once, when the first test reads stage.Value, and every
	/// later reader gets the same Stage.
	/// </summary>
	static readonly Lazy<Stage> stage = new Lazy<Stage>(() =>
	{
		var player = new Player();
		// The Easy run goes on past the result panel, so that the notes for pno0000003C exist
		// before VideoNotesData.Get reads them.
		player.RunHere(Player.ToPlayMode("groove") + "; call PlayModePanel.OnPlay; wait 40; call ResultPanel.OnResultNext; wait 4");
		// A limit of 3 keeps the notes of every level below 3, so the Hard run gets a tap on the
		// Hard notes too.
		var taps = Player.PerfectTaps(VideoNotesData.Get("pno0000003C").csvNotes, 3);
		var s = new Stage();
		Action record = () =>
		{
			// Frames where Game.I is null, such as those of the title and search before the play
			// scene exists, are skipped.
			if (Game.I != null) s.frames.Add((Game.Sec(), Game.I.fever, GameObject.Find("Background").GetComponent<Renderer>().material.color));
		};
		// The hook is attached only around the Hard run and removed right after it, so that frames
		// stepped by later tests add no entries.
		Engine.OnFrame += record;
		player.RunHere(Player.ToPlayMode("groove") + "; call PlayModePanel.OnLevelHard; call PlayModePanel.OnPlay; " + taps);
		Engine.OnFrame -= record;
		for (int i = 0; i < s.camera.Length; i++)
		{
			s.camera[i] = CameraUtil.p - Runner.I.P;
			// Each sample is followed by one second of play, so camera[0] to camera[3] are taken
			// 0, 1, 2 and 3 seconds after the run ends.
			Program.Run("wait 1");
		}
		s.viewPoints = Enumerable.Range(0, 9).Select(i => (Vector2)GameObject.Find("ViewPoint" + i).transform.position).ToArray();
		// The loop's step waits 0.5 s after each sample, so beams[1] is taken half a second after
		// beams[0].
		for (int i = 0; i < 2; i++, Program.Run("wait 0.5"))
			s.beams[i] = Enumerable.Range(0, 4).Select(b => (Vector2)GameObject.Find("Beam" + b).transform.position).ToArray();
		s.cameraZ = CameraUtil.p.z;
		s.floorZ = GameObject.Find("Floor").transform.position.z;
		s.airZ = Engine.Objects.Where(g => g.GetComponent<EAirbit>() != null).Select(g => g.transform.position.z).ToArray();
		return s;
	});

	/// <summary>
	/// Advances the engine by count frames with no added input.
	/// </summary>
	static void Frames(int count) { for (int i = 0; i < count; i++) Engine.Frame(); }

	[Fact]
	public void TheCameraEasesToAViewPointOnTheVideoClockShakesAndLetterboxes()
	{
		var s = stage.Value;
		// The first second barely moves the camera: it stays within 0.005 units.
		Assert.True((s.camera[0] - s.camera[1]).magnitude < 0.005f);
		Vector2 first = s.camera[2] - s.camera[1], then = s.camera[3] - s.camera[2], moved = s.camera[3] - s.camera[1];
		// The second step is more than twice as long as the first, and the first is not zero, so
		// the camera is speeding up as it eases.
		Assert.True(then.magnitude > 2 * first.magnitude && first.magnitude > 0);
		// The cosine between the total move and the direction from camera[1] to some view point
		// must be above 0.99, so the camera heads toward that point.
		Assert.Contains(s.viewPoints, v => ((v - s.camera[1]).x * moved.x + (v - s.camera[1]).y * moved.y) / (v - s.camera[1]).magnitude / moved.magnitude > 0.99f);

		Camera fixedCamera = null;
		// The width is 1440 while CameraUtil is built and 1080 afterwards; the expected rect is
		// 0.75 wide starting at x 0.125, which leaves equal 0.125 bands on each side.
		Screen.width = 1440;
		Engine.Build(() =>
		{
			fixedCamera = new GameObject("FixedCamera").AddComponent<Camera>();
			new GameObject("CameraUtil").AddComponent<CameraUtil>().fixedCamera = new[] { fixedCamera };
		});
		Screen.width = 1080;
		Assert.Equal((0.125f, 0f, 0.75f, 1f), (fixedCamera.rect.x, fixedCamera.rect.y, (float)Math.Round(fixedCamera.rect.width, 4), fixedCamera.rect.height));

		Func<float> shaken = () =>
		{
			Quaternion a = CameraUtil.main.transform.rotation, b = CameraUtil.q;
			// This is the absolute dot product of two unit quaternions. It is 1 when the camera's
			// rotation equals CameraUtil.q and drops as the camera turns away.
			return Math.Abs(a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w);
		};
		CameraUtil.ShakeL();
		Frames(1);
		// One frame after ShakeL, the rotation has left CameraUtil.q.
		Assert.True(shaken() < 0.9999f);
		Frames(40);
		float settled = shaken();
		Frames(20);
		// After 40 frames it is within 0.99996 of q and stays exactly the same for the next 20
		// frames, so the shake has ended.
		Assert.True(settled > 0.99996f && settled == shaken());
	}

	[Fact]
	public void TheBackgroundFadesToTheFeverColourBeamsAndAirFollowAndTheFloorSnaps()
	{
		var s = stage.Value;
		// The index of the first recorded frame at fever 1; requiring it to be above 0 makes sure
		// a frame before the rise exists.
		int rise = s.frames.FindIndex(f => f.fever == 1);
		Assert.True(rise > 0);
		// At 60 frames per second, these samples are 1, 2 and 3 seconds after the rise. The colour
		// is still changing between the first two and holds from the second on.
		Color before = s.frames[rise - 1].background, half = s.frames[rise + 60].background, after = s.frames[rise + 120].background;
		Assert.NotEqual(before, half);
		Assert.NotEqual(half, after);
		Assert.Equal(after, s.frames[rise + 180].background);

		Assert.NotEqual(s.beams[0][0], s.beams[1][0]);
		// In each sample, Beam1 mirrors Beam0 and Beam3 mirrors Beam2 across x = 0.
		Assert.All(s.beams, b => Assert.Equal((-b[0].x, b[0].y, -b[2].x, b[2].y), (b[1].x, b[1].y, b[3].x, b[3].y)));
		Assert.Equal(32, s.airZ.Length);
		Assert.All(s.airZ, z => Assert.InRange(z, s.cameraZ - 5, s.cameraZ + 25));
		// The floor's z is a multiple of 10 and lies no more than 10 units behind the camera.
		Assert.Equal(0, s.floorZ % 10);
		Assert.InRange(s.cameraZ - s.floorZ, 0, 10);
	}

	[Fact]
	public void MeshesAndEffectsBuildRunTheirLivesAndEnd()
	{
		// Forces the shared runs first, so this test builds on the engine state they leave behind.
		_ = stage.Value;
		CameraUtil.main = new GameObject("Camera").AddComponent<Camera>();
		// From the origin, the laser's strip must lie across the view toward this point.
		CameraUtil.main.transform.position = new Vector3(5, 0, 0);
		QuadTex quad = null;
		LineRenderer line = null;
		LaserRenderer laser = null;
		Engine.Build(() =>
		{
			quad = new GameObject("Quad").AddComponent<QuadTex>();
			line = new GameObject("Laser").AddComponent<LineRenderer>();
			line.positions = new[] { Vector3.zero, new Vector3(0, 0, 10) };
			line.widthMultiplier = 0.4f;
			laser = line.gameObject.AddComponent<LaserRenderer>();
		});
		// The counter starts from x2. It stops at 200 however many of the 250 are created, and
		// must be back at x2 once the effects end.
		int x2 = TexX2.counter;
		for (int i = 0; i < 250; i++) TexX2.Create(Vector2.zero);
		Assert.Equal(200, TexX2.counter);
		var prism = EFPrismFlash.Create(Vector2.zero);
		// The prism ring's radius before any frame; one frame later it must be larger.
		float ring = prism.GetComponent<MeshFilter>().sharedMesh.vertices[1].magnitude;
		var effects = new MonoBehaviour[] { prism, EFlash.Create(Vector3.zero, 1f),
			ESqueeze.Create(Vector3.zero, Vector3.zero, new Vector3(0.1f, 0, 0), new Vector3(0.25f, 0.25f, 0)),
			EffectChip.Create(Vector3.zero, Vector3.zero, 0.5f, Resources.Load("Prefab/Effect/EffectChip", typeof(EffectChip))),
			FragmentCube.Create(Vector3.zero, Vector3.zero, 0.5f, 0.5f), ECharge.Create(quad.transform) };
		Frames(1);

		// The quad is two triangles, 0-1-2 and 3-1-0.
		Assert.Equal(new[] { 0, 1, 2, 3, 1, 0 }, quad.GetComponent<MeshFilter>().mesh.triangles);
		// The laser takes half of the line's 0.4 width as its radius and leaves widthMultiplier as
		// it was.
		Assert.Equal((0.2f, 0.2f), (laser.radius, line.widthMultiplier));
		var across = line.GetComponent<MeshFilter>().sharedMesh.vertices[2] - line.GetComponent<MeshFilter>().sharedMesh.vertices[3];
		var view = CameraUtil.main.transform.position;
		// The strip's cross vector is 0.4 long, flat in z for a line along z, and its dot product
		// with the camera's (5, 0, 0) rounds to 0, so the strip is turned side-on to that view.
		Assert.Equal((0.4f, 0f, 0f), (across.magnitude, across.z, (float)Math.Round(across.x * view.x + across.y * view.y + across.z * view.z, 3)));
		Assert.True(prism.GetComponent<MeshFilter>().sharedMesh.vertices[1].magnitude > ring);
		Assert.All(effects, e => Assert.True(e != null));
		Frames(180);
		// Unity-style equality makes each destroyed effect compare equal to null, so after 180
		// frames every effect has ended.
		Assert.All(effects, e => Assert.True(e == null));
		Assert.Equal(x2, TexX2.counter);
	}

	[Fact]
	public void TheGuardTurnsOffASlowStageFadersFadeAndTextsTurnEnglish()
	{
		var player = new Player();
		// RunHere writes LANG into this process's environment, so the old value is kept here and
		// put back in the finally block.
		var lang = Environment.GetEnvironmentVariable("LANG");
		try
		{
			player.RunHere("wait 0.0167");
			var overlay = GameObject.Find("Overlay").GetComponent<Image>();
			// After one frame the overlay still covers the screen at an alpha of 0.975; one second
			// later it is fully clear.
			Assert.Equal(0.975f, overlay.color.a, 3);
			Program.Run("wait 1");
			Assert.Equal(0f, overlay.color.a);
			Assert.Equal("PLAY", GameObject.Find("TextPlay").GetComponent<Text>().text);
			Assert.Equal(12, GameObject.Find("TextCatch").GetComponent<Text>().fontSize);
			// The same Player, rerun under a Japanese locale, must show the Japanese label.
			player.Lang = "ja_JP.UTF-8";
			player.RunHere("wait 0.0167");
			Assert.Equal("あそぶ", GameObject.Find("TextPlay").GetComponent<Text>().text);
		}
		finally { Environment.SetEnvironmentVariable("LANG", lang); }

		PerformanceOptimizer guard = null;
		Engine.Build(() => guard = new GameObject("Decoration").AddComponent<PerformanceOptimizer>());
		Frames(30);
		// At normal speed, 30 frames leave the decoration on.
		Assert.True(guard.gameObject.activeSelf);
		try
		{
			// A time scale of 6 for 30 frames makes the stage slow enough for the guard to turn
			// the decoration off. The scale is reset in the finally block so that later tests run
			// at normal speed.
			Time.timeScale = 6;
			Frames(30);
		}
		finally { Time.timeScale = 1; }
		Assert.False(guard.gameObject.activeSelf);
	}

	[Fact]
	public void MusicPlaysPausesAndStopsAndAPositionalSoundEndsWithItsClip()
	{
		_ = stage.Value;
		SoundManager sm = null;
		Engine.Build(() =>
		{
			sm = new GameObject("SoundManager").AddComponent<SoundManager>();
			sm.MusicClip = new[] { new AudioClip("Dum0", 60f), new AudioClip("Dum1", 60f) };
			sm.SoundClip = new[] { new AudioClip("Pi", 1f) };
		});
		// After 60 frames, Dum1 (index 1) is playing, and MusicTime is about one second.
		sm.MusicPlay(Music.Dum1, false);
		Frames(60);
		Assert.Equal((1, true, true), (sm.MusicIndex(), sm.MusicIsPlaying(), sm.MusicSource.isPlaying));
		Assert.Equal(1f, sm.MusicTime(), 1);
		sm.MusicPause(true);
		Assert.False(sm.MusicSource.isPlaying);
		// Music is unpaused before it is stopped; stopping then resets the index to -1.
		sm.MusicPause(false);
		sm.MusicStop();
		Assert.Equal((-1, false, false), (sm.MusicIndex(), sm.MusicIsPlaying(), sm.MusicSource.isPlaying));

		sm.SoundPlay(new Vector3(1, 2, 3), 0u);
		// SoundPlay with a position spawns a SoundObject clone at that point.
		var sound = GameObject.Find("SoundObject(Clone)");
		Assert.Equal((new Vector3(1, 2, 3), true), (sound.transform.position, sound.GetComponent<AudioSource>().isPlaying));
		// The clip lasts 1 s, so the clone is still there after 50 frames and gone by frame 70.
		Frames(50);
		Assert.True(sound != null);
		Frames(20);
		Assert.True(sound == null);
		// The manager is destroyed and a frame is stepped, so it does not outlive this test.
		UnityEngine.Object.Destroy(sm.gameObject);
		Frames(1);
	}

	[Fact]
	public void SoundsPlayAtMostOncePerTwoFramesOnAFreeSource()
	{
		SoundManager sm = null;
		Engine.Build(() =>
		{
			sm = new GameObject("SoundManager").AddComponent<SoundManager>();
			// Two empty sources; the manager is expected to fill them in when it is built.
			sm.SoundSources = new AudioSource[2];
			sm.SoundClip = new[] { new AudioClip("OK", 1f), new AudioClip("Error", 1f) };
		});
		sm.SoundPlay(0u);
		sm.SoundPlay(0u);
		sm.SoundPlay(1u);
		// Three calls in one frame leave two sources playing.
		Assert.Equal(2, sm.SoundSources.Count(s => s.isPlaying));
		Engine.Frame();
		Engine.Frame();
		sm.SoundPlay(0u);
		// Two frames later, a new call finds no free source and still leaves two playing.
		Assert.Equal(2, sm.SoundSources.Count(s => s.isPlaying));
		sm.SoundStop();
		sm.SoundPlay(0u);
		// Right after SoundStop, a call in the same frame as the last one plays nothing; two
		// frames later one source plays.
		Assert.Equal(0, sm.SoundSources.Count(s => s.isPlaying));
		Engine.Frame();
		Engine.Frame();
		sm.SoundPlay(0u);
		Assert.Equal(1, sm.SoundSources.Count(s => s.isPlaying));
		UnityEngine.Object.Destroy(sm.gameObject);
		Engine.Frame();
	}

	[Fact]
	public void ASpriteButtonTakesItsSpritesAreaAndDarkensWhileTouched()
	{
		CameraUtil.main = new GameObject("Camera").AddComponent<Camera>();
		SpriteRenderer sprite = null;
		UISpriteButton button = null;
		Engine.Build(() =>
		{
			sprite = new GameObject("SpriteButton").AddComponent<SpriteRenderer>();
			sprite.sprite = Sprite.Create(null, new Rect(0, 0, 100, 50), Vector2.zero, 1f);
			sprite.color = new Color(0.5f, 0.5f, 0.5f);
			sprite.transform.localPosition = new Vector3(300, 0, 0);
			button = sprite.gameObject.AddComponent<UISpriteButton>();
		});
		// The area's half sizes are 8 more than half of the 100 by 50 sprite on each axis.
		Assert.Equal((58f, 33f), (button.area.w05, button.area.h05));
		// Measured from the screen centre, the touch at (350, 20) falls within 300 ± 58 and ± 33
		// of the button.
		Input.touches = new[] { new Touch { position = new Vector2(Screen.width / 2 + 350, Screen.height / 2 + 20), phase = TouchPhase.Began } };
		Frames(2);
		// While the touch is held, the colour drops to 0.0625, an eighth of its 0.5 grey; it
		// returns to 0.5 two frames after the touch ends.
		Assert.Equal(new Color(0.0625f, 0.0625f, 0.0625f, 1f), sprite.color);
		Input.touches = new Touch[0];
		Frames(2);
		Assert.Equal(new Color(0.5f, 0.5f, 0.5f), sprite.color);
	}

	[Fact]
	public void ATouchGoesToTheFirstAreaByPriorityWithItsPhase()
	{
		CameraUtil.main = new GameObject("Camera").AddComponent<Camera>();
		var touch = UITouch.Create();
		// Both areas cover the screen centre. The one with priority 1 takes the touch over the one
		// with priority 5, and the area at x 400 is not hit.
		var low = touch.AddTouchArea(Vector2.zero, 200, 200, 5);
		var high = touch.AddTouchArea(Vector2.zero, 100, 100, 1);
		var other = touch.AddTouchArea(new Vector2(400, 0), 100, 0, 0);
		Input.touches = new[] { new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Began } };
		Engine.Frame();
		Assert.Equal((UITouch.State.Press, UITouch.State.None, UITouch.State.None), (high.state, low.state, other.state));
		// The release at +90 is outside the small area but inside the large one, so only the large
		// area reports Release.
		Input.touches = new[] { new Touch { position = new Vector2(Screen.width / 2 + 90, Screen.height / 2), phase = TouchPhase.Ended } };
		Engine.Frame();
		Assert.Equal((UITouch.State.None, UITouch.State.Release), (high.state, low.state));
		Input.touches = new Touch[0];
		// With no touches, the released area goes back to None on the next frame.
		Engine.Frame();
		Assert.Equal(UITouch.State.None, low.state);
	}

	[Fact]
	public void MessagePanelsCallTheirCallbacksAndCloseAndTheWaitMaskClosesItself()
	{
		_ = stage.Value;
		int action = 0, ok = 0, no = 0;
		var none = MessagePanel.CreateNoAction("News", "Please wait");
		var one = MessagePanel.CreateOneAction("News", "Hello", "OK", () => action++);
		var yesNo = MessagePanel.CreateYesNo("Rate", "Fun?", "Yes", () => ok++, "No", () => no++);
		one.OnAction();
		yesNo.OnNo();
		Frames(1);
		Assert.Equal((1, 0, 1), (action, ok, no));
		// After one frame, both answered panels are destroyed; the panel with no action stays
		// until it is destroyed by hand.
		Assert.True(one == null && yesNo == null && none != null);
		UnityEngine.Object.Destroy(none.gameObject);

		var mask = WaitMaskPanel.Create(0.5f);
		// Created with 0.5, the wait mask is still open after 25 frames and gone by frame 35.
		Frames(25);
		Assert.True(mask != null);
		Frames(10);
		Assert.True(mask == null);
	}

	/// <summary>
	/// An empty component that gives the test something to run coroutines on.
	/// </summary>
	class Host : MonoBehaviour { }

	[Fact]
	public void ServerTimeIsMinValueOfflineAndAShareCapturesItsScreenshotOnce()
	{
		_ = stage.Value;
		var (console, printed) = (Console.Out, new StringWriter());
		// Console output is captured so the analytics and share lines can be checked. The finally
		// block restores the console even when a step throws.
		Console.SetOut(printed);
		DateTime? time = null;
		try
		{
			Application.internetReachability = NetworkReachability.NotReachable;
			// While the network is unreachable, Fetch reports DateTime.MinValue and prints a
			// failed Ntp event.
			NtpTime.Fetch(t => time = t);
			Frames(2);
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

			// The screenshot file is removed first, so the first share has to capture it; the
			// second share must reuse it, which leaves a single "Capture completed".
			File.Delete(Application.persistentDataPath + "/ScreenShot.png");
			var host = new GameObject("Host").AddComponent<Host>();
			host.StartCoroutine(SocialManager.ShareSS("Hi", false));
			Frames(2);
			host.StartCoroutine(SocialManager.ShareSS("Again", false));
			Frames(2);
		}
		finally { Console.SetOut(console); }
		Assert.Equal(DateTime.MinValue, time);
		Assert.Contains("Analytics Ntp success=False", printed.ToString());
		Assert.Single(System.Text.RegularExpressions.Regex.Matches(printed.ToString(), "Capture completed"));
		Assert.Contains("SocialConnector.Share text=Again url= image=" + Application.persistentDataPath + "/ScreenShot.png", printed.ToString());
		// The shared texture is an eighth of the screen in each dimension.
		Assert.Equal((Screen.width / 8, Screen.height / 8), (SocialManager.Texture().width, SocialManager.Texture().height));
	}
}
