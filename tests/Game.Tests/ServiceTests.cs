/*
 * Runs scripted game sessions through Play.Run or a Session and checks the printed log and the
 * saved prefs file. Scripts are newline-separated commands (wait, tap, hold, screen) passed as one
 * string. Most tests pull a number from the log with a regex, then require that same number in the
 * leaderboard listing or the prefs file.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// Prefs line under the SaveData key: 114 slash-separated 3s followed by a final 0.
	/// </summary>
	static readonly string AllStars = "SaveData\t" + string.Join("/", Enumerable.Repeat("3", 114)) + "/0";
	const string Endless = "wait 5\ntap 400 840\nwait 2\ntap 400 400\nwait 1\nhold 575 1055 0.5\nwait 40\n";
	/// <summary>
	/// Repeats only the tail of Endless, from a different tap, for extra rounds in the same
	/// session.
	/// </summary>
	const string EndlessAgain = "tap 500 940\nwait 1\nhold 575 1055 0.5\nwait 40\n";

	[Fact]
	public void WonLevelsStarTotalReachesItsBoardShownFromTheLevelList()
	{
		string tutorial = "tap 400 600\ntap 400 600\ntap 400 600\ntap 400 600\ntap 400 600\nwait 1\n";
		string output = Play.Run("wait 5\ntap 600 640\nwait 2\ntap 400 840\nwait 2\ntap 200 800\n" + tutorial + "hold 575 1055 0.5\nwait 28\ntap 300 940\nwait 2\ntap 760 170\nwait 1");
		// If the report line is missing, Value is empty and int.Parse below throws, failing the
		// test.
		string stars = Regex.Match(output, @"leaderboard report: stars (\d+)").Groups[1].Value;
		Assert.True(int.Parse(stars) > 0);
		// Stripping carriage returns lets the expected "\n" separators match either line-ending
		// convention.
		Assert.Contains("leaderboards shown:\n  stars: " + stars + "\n", output.Replace("\r", ""));
	}

	[Fact]
	public void NewEndlessRecordReachesItsBoardShownFromTheResults()
	{
		string prefs = Play.NewPrefs("lefthander\t0", AllStars);
		string output = Play.Run(Endless + "tap 400 240\nwait 1", prefs);
		string seconds = Regex.Match(output, @"leaderboard report: endless (\d+)").Groups[1].Value;
		Assert.True(int.Parse(seconds) > 0);
		Assert.Contains("leaderboards shown:\n  endless: " + seconds + "\n", output.Replace("\r", ""));
		Assert.Contains("endlesshighscore\t" + seconds, File.ReadAllText(prefs));
	}

	[Fact]
	public void NoAdsIsRefusedByTheStoreAndNothingChanges()
	{
		string prefs = Play.NewPrefs("lefthander\t0");
		string output = Play.Run("wait 5\ntap 50 1180\nwait 1\nscreen", prefs);
		Assert.Contains("store: buy noads refused, unpaid", output);
		Assert.Contains("button [no ads]", Play.LastScreen(output));
		Assert.DoesNotContain("NoAds", File.ReadAllText(prefs));
	}

	[Fact]
	public void PaidNoAdsHidesTheButtonSavesItAndStopsTheInterstitial()
	{
		string prefs = Play.NewPrefs("lefthander\t0", AllStars);
		StringWriter output = new StringWriter();
		Session game = Play.Start(prefs, output);
		// Set before the script taps, so this purchase succeeds, unlike in the refused test.
		UnityEngine.Purchasing.Store.pays = true;
		game.Run("wait 5\ntap 50 1180\nwait 1\nscreen");
		Assert.DoesNotContain("button [no ads]", Play.LastScreen(output.ToString()));
		Assert.Contains("NoAds\t1", File.ReadAllText(prefs));
		game.Run("tap 400 840\nwait 2\ntap 400 400\nwait 1\nhold 575 1055 0.5\nwait 40\n" + EndlessAgain + EndlessAgain + EndlessAgain);
		// One loss from the first script plus one per EndlessAgain gives 1 + 3 = 4 loss sounds.
		Assert.Equal(4, Regex.Matches(output.ToString(), "sound: lossgamesound").Count);
		Assert.DoesNotContain("ad: video", output.ToString());
	}
}
