using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays typed commands through the host, as a player would, and returns what it printed.
public static class Play
{
	public static string Run(string commands, string prefs = null, int seed = 1)
	{
		StringWriter output = new StringWriter();
		Session session = new Session(new[] { "--seed", seed.ToString(), "--prefs", prefs ?? NewPrefs() }, output);
		session.Run(commands);
		return output.ToString();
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
}
