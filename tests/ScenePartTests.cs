using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>DESIGN.md job 16, in the engine stand-in within this process: the sound throttle and the touch areas.</summary>
public class ScenePartTests
{
	[Fact]
	public void SoundsPlayAtMostOncePerTwoFramesOnAFreeSource()
	{
		SoundManager sm = null;
		Engine.Build(() =>
		{
			sm = new GameObject("SoundManager").AddComponent<SoundManager>();
			sm.SoundSources = new AudioSource[2];
			sm.SoundClip = new[] { new AudioClip("OK", 1f), new AudioClip("Error", 1f) };
		});
		sm.SoundPlay(0u);
		sm.SoundPlay(0u);
		sm.SoundPlay(1u);
		Assert.Equal(2, sm.SoundSources.Count(s => s.isPlaying));
		Engine.Frame();
		Engine.Frame();
		sm.SoundPlay(0u);
		Assert.Equal(2, sm.SoundSources.Count(s => s.isPlaying));
		sm.SoundStop();
		sm.SoundPlay(0u);
		Assert.Equal(0, sm.SoundSources.Count(s => s.isPlaying));
		Engine.Frame();
		Engine.Frame();
		sm.SoundPlay(0u);
		Assert.Equal(1, sm.SoundSources.Count(s => s.isPlaying));
	}

	[Fact]
	public void ATouchGoesToTheFirstAreaByPriorityWithItsPhase()
	{
		CameraUtil.main = new GameObject("Camera").AddComponent<Camera>();
		var touch = UITouch.Create();
		var low = touch.AddTouchArea(Vector2.zero, 200, 200, 5);
		var high = touch.AddTouchArea(Vector2.zero, 100, 100, 1);
		var other = touch.AddTouchArea(new Vector2(400, 0), 100, 0, 0);
		Input.touches = new[] { new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Began } };
		Engine.Frame();
		Assert.Equal((UITouch.State.Press, UITouch.State.None, UITouch.State.None), (high.state, low.state, other.state));
		Input.touches = new[] { new Touch { position = new Vector2(Screen.width / 2 + 90, Screen.height / 2), phase = TouchPhase.Ended } };
		Engine.Frame();
		Assert.Equal((UITouch.State.None, UITouch.State.Release), (high.state, low.state));
		Input.touches = new Touch[0];
		Engine.Frame();
		Assert.Equal(UITouch.State.None, low.state);
	}
}
