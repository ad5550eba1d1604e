// The start: the host's part that Unity's player does. It builds the scenes and prefabs (Scenes.cs,
// Prefabs.cs), runs the frame loop and takes typed commands on standard input, one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	public static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.GetCultureInfo(Environment.GetEnvironmentVariable("GAME_CULTURE") ?? "");
		Scenes.Register();
		Prefabs.Register();
		Engine.Start(args.Length > 0 ? args[0] : "TitleScene");
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "" || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("! " + e.Message); }
		}
	}

	public static void Run(string line)
	{
		var parts = line.Split(' ', 2);
		var rest = parts.Length > 1 ? parts[1].Trim() : "";
		switch (parts[0])
		{
		case "wait":
			int frames = (int)Math.Round(float.Parse(rest, CultureInfo.InvariantCulture) * 60);
			for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame();
			break;
		case "show": Show(); break;
		case "call": Call(rest); break;
		case "type":
			var typed = rest.Split(' ', 2);
			Find(typed[0]).GetComponent<InputField>().text = typed.Length > 1 ? typed[1] : "";
			break;
		case "down": Find(rest).GetComponent<EventTrigger>().Execute(EventTriggerType.PointerDown); break;
		case "up": Find(rest).GetComponent<EventTrigger>().Execute(EventTriggerType.PointerUp); break;
		case "net":
			Application.internetReachability = rest == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			break;
		case "touch":
			// touch <x> <y> <Began|Moved|Stationary|Ended|Canceled>: one finger for the next frame
			var t = rest.Split(' ');
			Input.touches = new[] { new Touch { position = new Vector2(float.Parse(t[0], CultureInfo.InvariantCulture), float.Parse(t[1], CultureInfo.InvariantCulture)), phase = Enum.Parse<TouchPhase>(t[2]) } };
			Engine.Frame();
			Input.touches = new Touch[0];
			break;
		default: throw new ArgumentException("unknown command " + parts[0]);
		}
	}

	static GameObject Find(string name) => GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);

	/// <summary>call Type[.index].Method [argument]: what a button wired to that handler does.</summary>
	static void Call(string rest)
	{
		var parts = rest.Split(' ', 2);
		int dot = parts[0].LastIndexOf('.');
		string typeName = parts[0].Substring(0, dot), method = parts[0].Substring(dot + 1);
		int index = 0;
		if (typeName.EndsWith("]"))
		{
			int b = typeName.IndexOf('[');
			index = int.Parse(typeName.Substring(b + 1, typeName.Length - b - 2));
			typeName = typeName.Substring(0, b);
		}
		var target = Engine.Objects.SelectMany(g => g.GetComponents<MonoBehaviour>())
			.Where(c => c.GetType().Name == typeName).ElementAtOrDefault(index) ?? throw new ArgumentException("no active " + typeName + "[" + index + "]");
		var m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
			.First(x => x.Name == method && x.GetParameters().Length == (parts.Length > 1 ? 1 : 0));
		var args = parts.Length > 1 ? new[] { Convert.ChangeType(parts[1], m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : null;
		try { m.Invoke(target, args); }
		catch (TargetInvocationException e) { throw e.InnerException; }
	}

	/// <summary>Prints the screen: each active Text with its object's name, the sliders, the open panels.</summary>
	static void Show()
	{
		Console.WriteLine("[" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "]");
		foreach (var go in Engine.Objects)
		{
			var text = go.GetComponent<Text>();
			if (text != null && text.enabled && !string.IsNullOrEmpty(text.text))
				Console.WriteLine("  " + go.name + ": " + text.text.Replace("\n", "\\n") + (text.color != Color.white ? " [" + text.color + "]" : ""));
			var button = go.GetComponent<Button>();
			if (button != null && button.colors.normalColor != ColorBlock.defaultColorBlock.normalColor) Console.WriteLine("  " + go.name + " marked " + button.colors.normalColor);
			var slider = go.GetComponent<Slider>();
			if (slider != null) Console.WriteLine("  " + go.name + " = " + slider.value.ToString("F2"));
		}
		var canvas = GameObject.Find("Canvas");
		Console.WriteLine("  panels: " + string.Join(", ", canvas.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf && t.name.Contains("Panel")).Select(t => t.name)));
	}
}
