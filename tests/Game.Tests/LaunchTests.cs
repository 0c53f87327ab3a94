/*
 * Starts the game twice on one fresh prefs file. The first run must show the logo, ask which hand,
 * reach the menu with a demo ship and enemy, and save right handed. The second run, reading that
 * save, skips the question.
 */
using System.IO;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void FirstStartAsksTheSideThenShowsTheMenuWithTheDemo()
	{
		string prefs = Play.NewPrefs();
		string first = Play.Run("wait 1\nscreen\nwait 4\nscreen\ntap 600 640\nwait 5\nscreen", prefs);
		Assert.Contains("texture logo", first);
		string hand = first.Substring(first.IndexOf("> wait 4"), first.IndexOf("> tap") - first.IndexOf("> wait 4"));
		Assert.Contains("button \"Left handed\"", hand);
		Assert.Contains("button \"Right handed\"", hand);
		string menu = Play.LastScreen(first);
		Assert.Contains("button [play]", menu);
		Assert.Contains("Player Player", menu);
		Assert.Contains("Enemy ", menu);
		Assert.Contains("lefthander\t0", File.ReadAllText(prefs));

		string second = Play.LastScreen(Play.Run("wait 5\nscreen", prefs));
		Assert.DoesNotContain("Left handed", second);
		Assert.Contains("button [play]", second);
	}
}
