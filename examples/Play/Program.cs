// The host example: does the engine's part for the game's scripts. It builds each scene the game
// loads (Scenes.cs), runs the frames, takes the player's input as typed commands, one a line, and
// prints what a phone would show or do. End of input ends the run.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Count of Engine.Log entries already handed out by Output, so each command returns only the
	/// lines logged since the last one; Start sets it back to 0.
	/// </summary>
	static int printed;

	public static void Main(string[] args)
	{
		Start("game.prefs");
		Console.Write(Output());
		string line;
		// The loop stops on Engine.Quit or at end of input, whichever comes first. Each command is
		// echoed with "> " before its output so a transcript reads in order.
		while (!Engine.Quit && (line = Console.ReadLine()) != null) {
			Console.WriteLine("> " + line);
			Console.Write(Execute(line));
		}
	}

	/// <summary>Starts the game at the splash, its saved preferences in that file (none when null).</summary>
	public static void Start(string prefsPath)
	{
		PlayerPrefs.Path = prefsPath;
		Scenes.Register();
		Engine.Reset();
		printed = 0;
		Engine.Load("Splash");
		Engine.Frame();
	}

	/// <summary>
	/// Parsing uses the invariant culture, so "0.5" reads the same on any machine. Bad text throws
	/// FormatException, which Execute catches and reports.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject PlayerObject()
	{
		// Flying levels tag their player "PlayerFly" instead of "Player", so this falls back to
		// that tag. It gives null when neither is in the scene.
		return GameObject.FindGameObjectWithTag("Player") ?? GameObject.FindGameObjectWithTag("PlayerFly");
	}

	/// <summary>Runs one typed command and gives back what it printed.</summary>
	public static string Execute(string line)
	{
		// w[0] is the command word, and rest is everything after it, trimmed, so names with spaces
		// survive. For example, "tap Level 3" gives w = {"tap", "Level", "3"} and rest = "Level
		// 3".
		string[] w = line.Trim().Split(' ');
		string rest = line.Trim().Substring(w[0].Length).Trim();
		// The stick and button stay null in scenes without them. A stick or press command there
		// then throws NullReferenceException, which the catch below turns into a report.
		EasyJoystick stick = GameObject.FindGameObjectWithTag("EASYJOYSTICK") ? GameObject.FindGameObjectWithTag("EASYJOYSTICK").GetComponent<EasyJoystick>() : null;
		EasyButton button = GameObject.FindGameObjectWithTag("EASYBUTTON") ? GameObject.FindGameObjectWithTag("EASYBUTTON").GetComponent<EasyButton>() : null;
		try {
			switch (w[0]) {
			case "tap":
				GameObject target = GameObject.Find(rest);
				// UIButton.OnClick itself ignores disabled or hidden buttons, so this only checks
				// that such a button exists.
				if (target && target.GetComponent<UIButton>()) target.GetComponent<UIButton>().OnClick();
				else Engine.Report("no button " + rest + " on screen");
				break;
			case "key": Engine.PressKey(rest); break;
			case "stick": stick.Hold(new Vector2(Number(w[1]), Number(w[2]))); break;
			case "release": stick.Release(); break;
			case "press": button.Press(); break;
			case "unpress": button.Release(); break;
			// After Run, wait returns at once and skips the single Frame that every other command
			// gets at the end.
			case "wait": Engine.Run(Number(rest)); return Output();
			case "load": Engine.Load(rest); break;
			// Moves the player onto the named object's position. A missing player or name throws
			// NullReferenceException, which is reported.
			case "goto": PlayerObject().transform.position = GameObject.Find(rest).transform.position; break;
			case "signin": GooglePlayConnection.SignIn(w[1], w[2]); break;
			case "signout": GooglePlayConnection.Instance.Disconnect(); break;
			// Sets the first slider found. With none in the scene, the cast gives null and setting
			// value throws.
			case "slider": ((UISlider)UnityEngine.Object.FindObjectOfType(typeof(UISlider))).value = Number(rest); break;
			// Gives the pending log and then a snapshot of the scene, without running a frame.
			case "show": return Output() + Show();
			default: Engine.Report("commands: tap NAME, key escape, stick X Y, release, press, unpress, wait N, load SCENE, goto NAME, signin NAME ACCOUNT, signout, slider V, show"); break;
			}
		} catch (Exception e) when (e is NullReferenceException || e is FormatException || e is IndexOutOfRangeException || e is ArgumentException) {
			Engine.Report("cannot do that here: " + e.Message);
		}
		// One frame runs after each command so its effects reach the log before Output reads it.
		Engine.Frame();
		return Output();
	}

	static string Output()
	{
		StringBuilder s = new StringBuilder();
		for (; printed < Engine.Log.Count; printed++) s.AppendLine(Engine.Log[printed]);
		return s.ToString();
	}

	static string Show()
	{
		StringBuilder s = new StringBuilder("scene " + Application.loadedLevelName + "\n");
		foreach (UIWidget w in UnityEngine.Object.FindObjectsOfType(typeof(UIWidget)))
			s.AppendLine(w is UILabel ? "  " + w.name + ": " + ((UILabel)w).text.Replace("\n", " ") : "panel " + w.name);
		foreach (string text in Engine.Drawn)
			if (text != "") s.AppendLine("text " + text.Replace("\n", " "));
		EnergyBar lives = (EnergyBar)UnityEngine.Object.FindObjectOfType(typeof(EnergyBar));
		if (lives) s.AppendLine("lives " + lives.valueCurrent);
		if (PlayerObject()) s.AppendLine("player at " + PlayerObject().transform.position);
		// Formats the size to one decimal place, so a size of 5 prints as "5.0".
		if (Camera.main) s.AppendLine("camera size " + Camera.main.orthographicSize.ToString("F1", CultureInfo.InvariantCulture));
		return s.ToString();
	}
}
