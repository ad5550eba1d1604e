// The scenes that the game loads, built in code in their plainest form (blank art): the objects,
// components and serialized references that the game's scripts read.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static Build;

static class Scenes
{
	public static void Register()
	{
		Engine.scenes["TitleScene"] = Title;
		Engine.scenes["TubeSearch"] = Search;
		Engine.scenes["PlayScene"] = Play;
		Engine.scenes["TubePlayerTestScene"] = TubePlayerTest;
	}

	static void Title()
	{
		MainCamera();
		var canvas = Canvas();
		Add<TextLocalizer>(Label("TextCatch", canvas, "ユーチューブｘ音ゲーｘスピード").gameObject,
			("englishText", "YouTube x Rhythm x Speed"), ("englishFontSize", 12));
		Add<TextLocalizer>(Label("TextPlay", canvas, "あそぶ").gameObject, ("englishText", "PLAY"));
		var overlay = Img("Overlay", canvas);
		overlay.color = new Color(0, 0, 0, 0);
		overlay.gameObject.AddComponent<UIAlphaFader>();
		Obj("TitleScene", canvas, typeof(TitleScene));
		Obj("RemoteSettingsManager", (Transform)null, typeof(RemoteSettingsManager));
	}

	static void Search()
	{
		MainCamera();
		var canvas = Canvas();
		var input = UI("SearchInput", canvas, typeof(InputField)).GetComponent<InputField>();
		input.textComponent = Label("SearchWord", input.gameObject);
		var content = UI("Content", canvas);
		Add<TubeSearch>(Obj("TubeSearch", canvas), ("searchInputField", input), ("searchWord", input.textComponent),
			("content", content.transform), ("tabSearch", Btn("TabSearch", canvas)),
			("tabFavorite", Btn("TabFavorite", canvas)), ("tabHistory", Btn("TabHistory", canvas)));
	}

	static void Play()
	{
		var camera = MainCamera(typeof(CameraUtil));
		camera.transform.position = new Vector3(0, 3, -6);
		camera.transform.rotation = Quaternion.Euler(15, 0, 0);
		camera.GetComponent<CameraUtil>().fixedCamera = new[] { camera };
		var canvas = Canvas();

		// Play panel: the touch button; pause panel: the timing text; edit panel: the note buttons
		var panelPlay = UI("PanelPlay", canvas);
		var touch = Btn("PlayTouch", panelPlay, typeof(UIExButtonState)).GetComponent<UIExButtonState>();
		var panelPause = UI("PanelPlayPause", canvas);
		var adjust = Label("TextAdjust", panelPause);
		panelPause.SetActive(false);
		var panelEdit = UI("PanelEdit", canvas);
		UIExButtonState EditButton(string name) => Btn(name, panelEdit, typeof(UIExButtonState)).GetComponent<UIExButtonState>();
		var panelEditPause = UI("PanelEditPause", canvas);
		panelEditPause.SetActive(false);

		var game = Obj("Game", (Transform)null, typeof(Game), typeof(EvalText));
		Wire(game.GetComponent<Game>(), ("panelEdit", panelEdit), ("panelEditPause", panelEditPause),
			("btnTapNote", EditButton("BtnTap")), ("btnFastNote", EditButton("BtnFast")), ("btnSlowNote", EditButton("BtnSlow")),
			("btnZoomNote", EditButton("BtnZoom")), ("btnCrossNote", EditButton("BtnCross")),
			("panelPlay", panelPlay), ("panelPlayPause", panelPause), ("textPauseAdjustFrame", adjust), ("btnPlayTouch", touch));
		Wire(game.GetComponent<EvalText>(),
			("textEvals", new[] { Label("TextMiss", panelPlay, "MISS", false), Label("TextGood", panelPlay, "GOOD", false),
				Label("TextGreat", panelPlay, "GREAT", false), Label("TextPerfect", panelPlay, "PERFECT", false) }),
			("textPlayCombo", Label("TextCombo", panelPlay)), ("textPlayScore", Label("TextScore", panelPlay)),
			("guideTap", Label("TextGuideTap", panelPlay, "TAP!").gameObject.AddComponent<GuideTap>()),
			("guideHold", Label("TextGuideHold", panelPlay, "HOLD!").gameObject.AddComponent<GuideTap>()));

		var analyzer = Obj("TubeAudioAnalyzer", (Transform)null, typeof(TubeAudioAnalyzer)).GetComponent<TubeAudioAnalyzer>();
		Add<TubePlayer>(Obj("TubePlayer", (Transform)null), ("tubeAudioAnalyzer", analyzer));
		Obj("LaneLeft", (Transform)null, typeof(RunLane)).transform.position = new Vector3(-1, 0, 0);
		Obj("LaneRight", (Transform)null, typeof(RunLane)).transform.position = new Vector3(1, 0, 0);
		Obj("PlayScene", (Transform)null, typeof(PlayScene));

		// Camera work and the stage's decoration
		var viewPoints = new Camera[9];
		var views = Obj("GameCamera", (Transform)null);
		for (int i = 0; i < viewPoints.Length; i++)
		{
			viewPoints[i] = Obj("ViewPoint" + i, views, typeof(Camera)).GetComponent<Camera>();
			viewPoints[i].transform.position = new Vector3((i % 3 - 1) * 2f, 2f + i * 0.5f, -5f - i % 4);
			viewPoints[i].transform.rotation = Quaternion.Euler(10 + i * 2, (i % 3 - 1) * -10f, 0);
		}
		Add<GameCamera>(views, ("viewPoints", viewPoints));
		Add<BackgroundColors>(Mesh("Background"), ("colors", new[] { Color.black, new Color(0, 0, 0.4f), new Color(0.3f, 0, 0.4f), new Color(0.5f, 0, 0.2f) }));
		var decoration = Obj("Decoration", (Transform)null, typeof(PerformanceOptimizer));
		var pulse = Obj("BeamPulse", decoration, typeof(Pulse));
		var beamRoot = Obj("BeatBeams", pulse);
		var beams = new GameObject[4];
		for (int i = 0; i < beams.Length; i++) beams[i] = SpriteObj("Beam" + i, beamRoot);
		Add<EBeatBeam>(beamRoot, ("beams", beams), ("colors", new[] { Color.cyan, Color.magenta }));
		Mesh("Floor", decoration, typeof(LoopFloor));
	}

	static void TubePlayerTest()
	{
		MainCamera();
		var canvas = Canvas();
		Object.Instantiate(Resources.Load("Prefab/UI/PanelLoading", typeof(GameObject)), canvas.transform);
		var screen = UI("Screen", canvas, typeof(RawImageTubeViewer));
		((RectTransform)screen.transform).sizeDelta = new Vector2(1080, 1080);
		Wire(screen.GetComponent<RawImageVideoScreen>(), ("player", screen.GetComponent<VideoPlayer>()),
			("slider", UI("Progress", canvas, typeof(Slider)).GetComponent<Slider>()));
		var main = UI("PanelMain", canvas);
		var input = UI("UrlInput", main, typeof(InputField)).GetComponent<InputField>();
		input.textComponent = Label("UrlText", input.gameObject);
		Add<YoutubeDemoUsageDL>(Obj("Demo", canvas), ("mainUI", main), ("videoUrlInput", input.textComponent));
		var analyzer = Obj("TubeAudioAnalyzer", (Transform)null, typeof(TubeAudioAnalyzer)).GetComponent<TubeAudioAnalyzer>();
		Add<TubePlayer>(Obj("TubePlayer", (Transform)null), ("tubeAudioAnalyzer", analyzer));
		Obj("TubePlayerTestScene", canvas, typeof(TubePlayerTestScene));
	}
}

/// <summary>The stage's animation (an Animator in the editor): the beams' parent pulses its scale every half second.</summary>
class Pulse : MonoBehaviour
{
	void Update()
	{
		float phase = Time.time % 0.5f / 0.5f;
		transform.localScale = Vector3.one * (1f + 0.2f * (1f - phase));
	}
}
