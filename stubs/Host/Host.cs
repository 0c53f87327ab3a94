// Stand-in for the engine's player (not the engine): loads the game's scene, runs its frames at 60
// a second of simulated time on an 800 by 1280 screen, and takes typed commands, one a line:
//   wait S | tap X Y | hold X Y S | drag X1 Y1 X2 Y2 S | key escape | screen
// X and Y are GUI coordinates, from the top left. Options: --prefs FILE, --seed N.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Host
{
	public static int Main(string[] args)
	{
		Session session = new Session(args, Console.Out);
		string line;
		while (!session.Ended && (line = Console.In.ReadLine()) != null) session.Do(line);
		return 0;
	}
}

public class Session
{
	const int Width = 800, Height = 1280;
	Vector3 pointer;

	public Session(string[] args, TextWriter output)
	{
		string prefs = null;
		int seed = Environment.TickCount;
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--prefs") prefs = args[i + 1];
			if (args[i] == "--seed") seed = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
		}
		Runtime.Output = output;
		Runtime.Reset(seed, Width, Height, prefs);
		Scene.Build();
	}

	public bool Ended { get { return Runtime.quitRequested; } }

	// Runs commands until the game quits.
	public void Run(string commands)
	{
		foreach (string line in commands.Split('\n'))
			if (!Ended) Do(line);
	}

	public void Do(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		Runtime.Log("> " + line.Trim());
		try
		{
			switch (w[0])
			{
				case "wait": Frames(Seconds(w[1]), false, pointer, pointer); break;
				case "tap": Frames(1, true, At(w[1], w[2]), At(w[1], w[2])); Frames(1, false, pointer, pointer); break;
				case "hold": Frames(Seconds(w[3]), true, At(w[1], w[2]), At(w[1], w[2])); Frames(1, false, pointer, pointer); break;
				case "drag": Frames(Seconds(w[5]), true, At(w[1], w[2]), At(w[3], w[4])); Frames(1, false, pointer, pointer); break;
				case "key":
					if (w[1] != "escape") throw new FormatException("only escape");
					Input.TapKey(KeyCode.Escape);
					Frames(2, false, pointer, pointer);
					break;
				case "screen": ShowScreen(); break;
				default: Runtime.Log("unknown command: " + w[0]); break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			Runtime.Log("bad command: " + line.Trim());
		}
	}

	static int Seconds(string s)
	{
		return Math.Max(1, (int)Math.Round(float.Parse(s, CultureInfo.InvariantCulture) * 60));
	}

	// GUI coordinates count from the top; the engine's input counts from the bottom.
	static Vector3 At(string x, string y)
	{
		return new Vector3(float.Parse(x, CultureInfo.InvariantCulture), Height - float.Parse(y, CultureInfo.InvariantCulture), 0);
	}

	void Frames(int count, bool down, Vector3 from, Vector3 to)
	{
		for (int i = 1; i <= count && !Ended; i++)
		{
			pointer = count == 1 ? to : from + (to - from) * ((i - 1) / (float)(count - 1));
			Input.SetMouse(down, pointer);
			Runtime.Frame();
		}
	}

	static string Box(Rect r)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:0},{1:0},{2:0},{3:0})", r.x, r.y, r.width, r.height);
	}

	// What a player would see in the last frame.
	void ShowScreen()
	{
		Runtime.Log("screen:");
		Color bg = Camera.main.backgroundColor;
		Runtime.Log(string.Format(CultureInfo.InvariantCulture, "  background ({0:0.0},{1:0.0},{2:0.0})", bg.r, bg.g, bg.b));
		foreach (GUI.Drawn d in GUI.lastFrame)
		{
			bool onScreen = d.rect.width > 0 && d.rect.height > 0 && d.rect.x < Width && d.rect.y < Height && d.rect.x + d.rect.width > 0 && d.rect.y + d.rect.height > 0;
			if (d.color.a < 0.01f || !onScreen) continue;
			string what = d.kind == "texture" ? d.texture : string.IsNullOrEmpty(d.text) ? "[" + d.style + "]" : "\"" + d.text.Replace("\n", " ") + "\"";
			// Labels and textures tinted other than white show the tint.
			string tint = d.kind != "button" && (d.color.r < 1 || d.color.g < 1 || d.color.b < 1) ? string.Format(CultureInfo.InvariantCulture, " colour ({0:0.0},{1:0.0},{2:0.0})", d.color.r, d.color.g, d.color.b) : "";
			Runtime.Log("  " + d.kind + " " + what + " " + Box(d.rect) + tint);
		}
		foreach (GameObject go in Runtime.SceneObjects())
		{
			TextMesh text = go.GetComponent<TextMesh>();
			if (text != null && text.text != string.Empty && text.color.a > 0.01f) Runtime.Log("  text " + go.name + ": " + text.text);
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			bool shown = sprite != null && sprite.sprite != null && sprite.color.a > 0.01f && go.transform.lossyScale.x != 0;
			if (go.tag == "Untagged" && shown) Runtime.Log("  sprite " + go.name + ": " + sprite.sprite.name);
			// Tagged objects show where they are and which way they are turned (degrees, 0 is up).
			if (go.tag != "Untagged" && go.tag != "MainCamera") Runtime.Log("  " + go.tag + " " + go.name + " " + go.transform.position + string.Format(CultureInfo.InvariantCulture, " turned {0:0}", Math.Round(go.transform.rotation.eulerAngles.z) % 360));
		}
	}
}
