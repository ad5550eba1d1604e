// The prefabs that the game loads by path (Resources.Load), built in code in their plainest form
// (blank art, blank sound clips): the child objects and references that their scripts read.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Build;

static class Prefabs
{
	static void Prefab(string path, Func<GameObject> build) => Resources.prefabs[path] = build;

	static GameObject Panel<T>(string name, params (string, object)[] values) where T : Component
	{
		var go = UI(name, null);
		Add<T>(go, values);
		return go;
	}

	public static void Register()
	{
		// System
		Prefab("Prefab/System/SoundManager", () =>
		{
			var go = Obj("SoundManager", (Transform)null);
			var sm = Add<SoundManager>(go);
			sm.SoundSources = new AudioSource[4];
			sm.MusicClip = Enum.GetNames(typeof(Music)).Select(n => new AudioClip(n, 60f)).ToArray();
			sm.SoundClip = Enum.GetNames(typeof(SE)).Select(n => new AudioClip(n, 0.5f)).ToArray();
			return go;
		});
		Prefab("Prefab/System/SoundObject", () => Obj("SoundObject", (Transform)null, typeof(AudioSource)));
		Prefab("Prefab/System/NetErrorPanel", () =>
		{
			var go = Panel<NetErrorPanel>("NetErrorPanel");
			Label("TextNetError", go, "Network error");
			return go;
		});

		// UI
		Prefab("Prefab/UI/PanelMessage", () =>
		{
			var go = UI("PanelMessage", null);
			Button action = Btn("BtnAction", go), ok = Btn("BtnOk", go), no = Btn("BtnNo", go);
			Add<MessagePanel>(go, ("headLine", Label("TextHead", go)), ("message", Label("TextMessage", go)),
				("btnAction", action), ("btnActionText", Label("TextAction", action.gameObject)),
				("btnOk", ok), ("btnOkText", Label("TextOk", ok.gameObject)),
				("btnNo", no), ("btnNoText", Label("TextNo", no.gameObject)));
			return go;
		});
		Prefab("Prefab/UI/PanelSettings", () => LevelSpeedPanel<SettingsPanel>("PanelSettings"));
		Prefab("Prefab/UI/PanelPlayMode", () =>
		{
			var go = LevelSpeedPanel<PlayModePanel>("PanelPlayMode");
			Wire(go.GetComponent<PlayModePanel>(), ("videoTitle", Label("TextTitle", go)), ("likeText", Label("TextLike", go, "Like")),
				("timeText", Label("TextTime", go)), ("bestScore", Label("TextBest", go)),
				("relatedImages", Enumerable.Range(0, 4).Select(i => Img("Related" + i, go, Blank(120, 90))).ToArray()));
			return go;
		});
		Prefab("Prefab/UI/PanelWaitMask", () => Panel<WaitMaskPanel>("PanelWaitMask"));
		Prefab("Prefab/UI/VideoNode", () =>
		{
			var go = UI("VideoNode", null);
			Add<VideoNode>(go, ("thumbnail", Img("Thumbnail", go)), ("title", Label("Title", go)),
				("description", Label("Description", go)), ("time", Label("Time", go)),
				("deco0", Img("Deco0", go)), ("deco1", Img("Deco1", go)), ("deco2", Img("Deco2", go)));
			return go;
		});
		Prefab("Prefab/UI/PanelLoading", () =>
		{
			var go = UI("PanelLoading", null);
			Add<LoadingPanel>(go, ("textPercentage", Label("TextPercentage", go)), ("slider", UI("SliderLoading", go, typeof(Slider)).GetComponent<Slider>()));
			return go;
		});
		Prefab("Prefab/UI/PanelResult", () =>
		{
			var go = UI("PanelResult", null);
			var items = Enum.GetNames(typeof(ResultPanel.UIResultItem)).Take((int)ResultPanel.UIResultItem.Total);
			Add<ResultPanel>(go, ("textResult", Label("TextResult", go, "RESULT")),
				("textResultItems", items.Select(n => Label("Item" + n, go, n)).ToArray()),
				("textResultItemsCount", items.Select(n => Label("Count" + n, go)).ToArray()),
				("textFullCombo", Label("TextFullCombo", go, "FULL COMBO!")), ("textNewRecord", Label("TextNewRecord", go, "NEW RECORD!")),
				("buttonRetry", Btn("BtnRetry", go)), ("buttonNext", Btn("BtnNext", go)), ("buttonShare", Btn("BtnShare", go)),
				("textGrades", Enum.GetNames(typeof(ResultPoints.Grade)).Take((int)ResultPoints.Grade.Total).Select(n => Label("Grade" + n, go, n, false)).ToArray()),
				("imageGrades", new[] { Img("GradeFrame", go), Img("GradeStar", go) }));
			foreach (var image in go.GetComponentsInChildren<Image>().Where(i => i.name.StartsWith("Grade"))) image.gameObject.SetActive(false);
			return go;
		});
		Prefab("Prefab/UI/PanelGameOver", () =>
		{
			var go = Panel<GameOverPanel>("PanelGameOver");
			Label("TextGameOver", go, "GAME OVER");
			return go;
		});
		Prefab("Prefab/UI/PanelGetReady", () =>
		{
			var go = UI("PanelGetReady", null);
			Add<GetReadyPanel>(go, ("textCounter", Label("TextCounter", go)));
			return go;
		});

		// Runner, lane and notes
		Prefab("Prefab/Runner/RunnerSphere", () =>
		{
			var go = Obj("RunnerSphere", (Transform)null);
			var sphere = Mesh("Sphere", go);
			sphere.GetComponent<MeshRenderer>().sharedMaterial.SetColor("_EmissionColor", new Color(0.2f, 0.6f, 0.8f));
			Add<Runner>(go, ("runnerObject", sphere), ("laneNode", Obj("LaneNode", go)));
			return go;
		});
		Prefab("Prefab/Env/Lane", () => Mesh("Lane"));
		Note<TapNote>("TapNote");
		Note<TapNote>("TapNoteSlow");
		Note<TapNote>("TapNoteFast");
		Note<AccelNote>("AccelNote");
		Note<StopNote>("StopNote");
		Note<FallNote>("FallNote");
		Note<ZoomNote>("ZoomNote");
		Note<RapidNote>("RapidNote");
		Note<LongNote>("LongNote", "cubeTop", "cubeEnd", "cubeBody");
		Note<FlipNote>("FlipNote", "node", "cube");
		Note<SlideNote>("SlideNote", "cube");
		Note<JumpPitNote>("JumpPitNote", "plate");
		Note<JumpSpikeNote>("JumpSpikeNote", "spike", "plate");
		Note<LaneChangeNote>("LaneChangeNote", "plate");
		Note<LaneChangePit>("LaneChangePit", "plate");
		Note<LaneChangeWall>("LaneChangeWall", "cubeWall", "plate");
		Note<PunchNote>("PunchNote", "cubeWall");
		Note<MoveFloor>("MoveFloor");

		// Effects
		foreach (var (name, type) in new[] { ("EFlash", typeof(EFlash)), ("ESqueeze", typeof(ESqueeze)), ("EffectChip", typeof(EffectChip)),
			("EffectChipSlow", typeof(EffectChip)), ("ECharge", typeof(ECharge)), ("EAirbit", typeof(EAirbit)), ("TexX2", typeof(TexX2)) })
			Prefab("Prefab/Effect/" + name, () => SpriteObj(name, null, type));
		Prefab("Prefab/Effect/FragmentCube", () => Mesh("FragmentCube", null, typeof(FragmentCube)));
		Prefab("Prefab/Effect/EFPrismFlash", () => Obj("EFPrismFlash", (Transform)null, typeof(EFPrismFlash)));
	}

	/// <summary>A note: its body mesh and a child mesh for each part that its script moves or destroys.</summary>
	static void Note<T>(string name, params string[] parts) where T : Component => Prefab("Prefab/Note/" + name, () =>
	{
		var go = Mesh(name, null, typeof(T));
		GameObject parent = go;
		foreach (var part in parts)
		{
			var child = Mesh(part, parent);
			Wire(go.GetComponent<T>(), (part, child));
			if (part == "node") parent = child;
		}
		return go;
	});

	/// <summary>The level and speed buttons that SettingsPanel and PlayModePanel share.</summary>
	static GameObject LevelSpeedPanel<T>(string name) where T : Component
	{
		var go = UI(name, null);
		Add<T>(go, ("bGameEasy", Btn("BtnEasy", go)), ("bGameNormal", Btn("BtnNormal", go)), ("bGameHard", Btn("BtnHard", go)),
			("bSpd10", Btn("BtnSpd10", go)), ("bSpd15", Btn("BtnSpd15", go)), ("bSpd20", Btn("BtnSpd20", go)));
		return go;
	}
}
