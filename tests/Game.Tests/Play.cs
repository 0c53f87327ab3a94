using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays typed commands through the host, as a player would, and returns what it printed.
public static class Play
{
	// The level list, from a start whose side is already chosen; the go button, held.
	public const string List = "wait 5\ntap 400 840\nwait 2\n";
	public const string Go = "wait 1\nhold 575 1055 0.5\n";

	public static string Run(string commands, string prefs = null, int seed = 1)
	{
		StringWriter output = new StringWriter();
		Start(prefs, output, seed).Run(commands);
		return output.ToString();
	}

	// A running game, for a test that also calls into it between commands.
	public static Session Start(string prefs, StringWriter output, int seed = 1)
	{
		return new Session(new[] { "--seed", seed.ToString(), "--prefs", prefs ?? NewPrefs() }, output);
	}

	// A prefs file, with the lines given (key, a tab, the value) saved in it first.
	public static string NewPrefs(params string[] lines)
	{
		string path = Path.GetTempFileName();
		File.WriteAllLines(path, lines);
		return path;
	}

	// What the last `screen` command printed.
	public static string LastScreen(string output)
	{
		return output.Substring(output.LastIndexOf("screen:"));
	}

	// A value the game saved.
	public static string Saved(string prefs, string key)
	{
		return File.ReadAllLines(prefs).Single(l => l.StartsWith(key + "\t")).Split('\t')[1];
	}

	// The number that the pattern's first group finds.
	public static int Number(string text, string pattern)
	{
		return int.Parse(Regex.Match(text, pattern).Groups[1].Value);
	}

	// Where each object of that name is.
	public static List<UnityEngine.Vector3> All(string screen, string what)
	{
		return Regex.Matches(screen, Regex.Escape(what) + @" \((\S+), (\S+)\)").Select(m => new UnityEngine.Vector3(float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), float.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture), 0)).ToList();
	}

	// Runs the commands and returns the screen after them.
	public static string Look(Session game, StringWriter output, string commands)
	{
		game.Run(commands + "\nscreen");
		return LastScreen(output.ToString());
	}
}
