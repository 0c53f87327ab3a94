/*
 * Plays whole rounds, mostly Endless, from saves with Lab 1 fully won and 50 coins. The tests
 * check dying, pausing, how coins are kept or lost, Endless stepping up, records and ad rewards.
 * Each test watches a live session by printing a screen every quarter second until the new output
 * shows an awaited text. Reach steers the ship by reading positions off the screen and dragging by
 * the offset. Seeds fix the spawns each test depends on, and the static Advertisement.answer sets
 * how the ads shown after it end.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine.Advertisements;
using Xunit;
using static Play;

public class RoundTests
{
	/// <summary>
	/// The Endless entry sits at 400 400 in the level list.
	/// </summary>
	const string Endless = List + "tap 400 400\n" + Go;
	/// <summary>
	/// The five taps at 400 600 step through the pages Lab 1.1 shows before its ready screen.
	/// </summary>
	const string Lab11 = List + "tap 200 800\ntap 400 600\ntap 400 600\ntap 400 600\ntap 400 600\ntap 400 600\n" + Go;

	// Right handed, 50 coins and Lab 1 won with 3 stars a level: 90 stars, so Endless is open.
	static string Save(params string[] more)
	{
		// 30 levels at 3 stars make 90, past the 80 Endless needs. The other 85 levels are open
		// with no stars.
		string stars = string.Join("/", Enumerable.Repeat("3", 30).Concat(Enumerable.Repeat("0", 85)));
		return Play.NewPrefs(new[] { "lefthander\t0", "SaveData\t" + stars, "Coin\t50" }.Concat(more).ToArray());
	}

	static int Saved(string prefs, string key)
	{
		// Play.Saved is named in full because this method hides it. int.Parse throws if the saved
		// value is missing its number.
		return int.Parse(Play.Saved(prefs, key));
	}

	// Plays on, a quarter second at a time, until the screen or the log shows what is awaited.
	static string Until(Session game, StringWriter output, string awaited)
	{
		// Only output printed after this point counts, so a match left from an earlier round is
		// not taken.
		int from = output.ToString().Length;
		string screen = "";
		// Gives up after 200 quarter seconds without failing, so callers assert on what they need.
		// The screen returned is the one whose printing brought the awaited text into the log.
		for (int i = 0; i < 200 && !output.ToString().Substring(from).Contains(awaited); i++) screen = Look(game, output, "wait 0.25");
		return screen;
	}

	// Waits until the tagged pickup shows, then drags the ship onto it (128 pixels a world unit),
	// again while it is missed. Gives the screens before and after the last drag.
	static string Reach(Session game, StringWriter output, string tag, out string before)
	{
		// Example: a ship at (0,0) and a pickup at (1,-0.5) give dx 128 and dy 64. That is a drag
		// from 400 640 to 528 704, because screen y grows downward while world y grows up.
		string screen = before = Until(game, output, tag);
		// Stops after five drags, once the pickup is gone, or once the ship is off the screen.
		for (int i = 0; i < 5 && screen.Contains(tag) && screen.Contains("Player Player"); i++)
		{
			// before keeps the screen the last drag started from, so a caller can compare values
			// on either side of the pickup.
			before = screen;
			UnityEngine.Vector3 ship = All(screen, "Player Player")[0], item = All(screen, tag)[0];
			float dx = (item.x - ship.x) * 128, dy = (ship.y - item.y) * 128;
			screen = Look(game, output, string.Format(CultureInfo.InvariantCulture, "drag 400 640 {0:0} {1:0} 0.3\nwait 0.1", 400 + dx, 640 + dy));
		}
		return screen;
	}

	[Fact]
	public void AtZeroHpTheShipDiesThenTheShareSurvivedWithRetryAndBack()
	{
		string prefs = Save();
		StringWriter output = new StringWriter();
		Session game = Play.Start(prefs, output, 6);
		game.Run(List + "tap 600 800\n" + Go);
		string dying = Until(game, output, "sprite LossGameEffect");
		// The check allows a negative reading, since the last hit may take the hit points past
		// zero.
		Assert.True(Number(dying, "GUI-Hp: (-?\\d+)") <= 0);
		Assert.Contains("sprite DeadEffect", dying);
		Assert.DoesNotContain("Player Player", dying);
		Assert.DoesNotContain("button [pause]", dying);
		// The pause button is gone once the ship dies, and the result that follows shows no Paused
		// label.
		game.Run("tap 85 1195");
		Until(game, output, "button \"back\"");
		string result = Look(game, output, "wait 2");
		// The loss sound plays only once, even though the results are watched for two more
		// seconds.
		Assert.Single(Regex.Matches(output.ToString(), "sound: lossgamesound"));
		Assert.DoesNotContain("Paused", result);
		Assert.Contains("label \"Lab 1.3\"", result);
		Assert.InRange(Number(result, "label \"(\\d+)%\""), 1, 99);
		Assert.Contains("label \"survived\"", result);
		Assert.Contains("button \"back\"", result);
		Assert.Contains("button \"retry\"", result);
		Assert.DoesNotContain("\"next\"", result);
		// A loss keeps none of the coins from the round.
		Assert.Equal(50, Saved(prefs, "Coin"));

		// Retry at 500 940 goes back to the same level's ready screen. Back at 300 940 returns to
		// the list, whose Endless entry still reads 0 sec.
		string ready = Look(game, output, "tap 500 940\nwait 1");
		Assert.Contains("texture ready", ready);
		Assert.Contains("text GUI-Level: Lab 1.3", ready);
		game.Run(Go);
		Until(game, output, "button \"back\"");
		string list = Look(game, output, "tap 300 940\nwait 2");
		Assert.Contains("button \"0 sec\"", list);
		Assert.Contains("Player Player", list);
	}

	[Fact]
	public void PauseStopsTimeAndResumeCountsDownBackToTheSpeedItHad()
	{
		// Owns characterid 0 and 17 and flies 17.
		string ghost = string.Join(",", Enumerable.Range(0, 30).Select(i => i == 0 || i == 17 ? "1" : "0"));
		StringWriter output = new StringWriter();
		Session game = Play.Start(Save("characterid\t17", "charactersave\t" + ghost), output);
		string paused = Look(game, output, Endless + "wait 1\ntap 85 1195\nwait 1");
		Assert.Contains("label \"Paused\"", paused);
		Assert.Contains("button \"resume\"", paused);
		// While paused the level timer is frozen, so the same value shows two seconds later.
		string timer = Regex.Match(paused, "GUI-LevelTimerWord: \\d+").Value;
		Assert.Contains(timer, Look(game, output, "wait 2"));
		// Resume at 400 795 passes through the ready screen again.
		Assert.Contains("texture ready", Look(game, output, "tap 400 795\nwait 1"));

		// The ghost skill of ship 17 does not slow time, so after the countdown the game runs at 5.
		Look(game, output, Go + "wait 10.5\ntap 600 1000\ntap 600 1000\ntap 85 1195");
		// Escape on the pause screen resumes with a countdown from 3.
		string counting = Look(game, output, "key escape\nwait 0.2");
		Assert.Contains("GUI-Counter: 3", counting);
		// Tapping pause during the countdown is ignored, and the count goes on.
		string tapped = Look(game, output, "tap 85 1195\nwait 1");
		Assert.Contains("GUI-Counter: 2", tapped);
		Assert.DoesNotContain("Paused", tapped);
		string going = Look(game, output, "wait 4.5");
		Assert.DoesNotContain("GUI-Counter", going);
		// The Endless timer counts up, by at least 2 across these 5.7 seconds.
		Assert.True(Number(going, "GUI-LevelTimerWord: (\\d+)") - Number(counting, "GUI-LevelTimerWord: (\\d+)") >= 2);

		// Leaving through the pause screen's button at 400 895 plays no loss sound.
		string list = Look(game, output, "tap 85 1195\ntap 400 895\nwait 1");
		Assert.Contains("button \"0 sec\"", list);
		Assert.Contains("text GUI-Level: lab 0.0", list);
		Assert.Contains("Player Player", list);
		Assert.DoesNotContain("lossgamesound", output.ToString());
	}

	[Fact]
	public void CoinsFromPickupsAndEnemiesAreKeptByWinsAndEndlessAndSaved()
	{
		string prefs = Save();
		StringWriter output = new StringWriter();
		// Seed 11 puts a coin pickup in Lab 1.1 for Reach to collect.
		Session game = Play.Start(prefs, output, 11);
		game.Run(Lab11);
		Assert.Contains("text CoinEffect(Clone): +5", Reach(game, output, "coin Coin(Clone)", out _));
		string won = Until(game, output, "sound: wingamesound");
		// Held 50, plus 5 from the pickup, plus 3 per hit point left, plus 2. This is the
		// PlayTests win sum without its first-win 20, since Lab 1.1 was already won.
		Assert.Equal(50 + 5 + 3 * Number(won, "GUI-Hp: (\\d+)") + 2, Saved(prefs, "Coin"));

		prefs = Save();
		output = new StringWriter();
		game = Play.Start(prefs, output, 3);
		game.Run(Endless);
		Until(game, output, "sound: lossgamesound");
		Assert.Contains("text EnemyCoinEffect(Clone): +2", output.ToString());
		// Endless keeps 5 coins per Endless lab reached, plus the 2 from the enemy coin logged.
		Assert.Equal(50 + 5 * Number(Look(game, output, "wait 1"), "Endless lab (\\d+)") + 2, Saved(prefs, "Coin"));

		// A lost level keeps none of its coins.
		prefs = Save();
		output = new StringWriter();
		game = Play.Start(prefs, output);
		// Lab 1.6, which the idle ship loses after it takes the pickup.
		game.Run(List + "tap 600 1000\n" + Go);
		Assert.Contains("text CoinEffect(Clone): +5", Reach(game, output, "coin Coin(Clone)", out _));
		Until(game, output, "sound: lossgamesound");
		Assert.Equal(50, Saved(prefs, "Coin"));
	}

	[Fact]
	public void EndlessStepsUpWithAHealingHeartAndEndsWithTheTimeCoinsAndRecord()
	{
		string prefs = Save();
		StringWriter output = new StringWriter();
		Session game = Play.Start(prefs, output, 6);
		// After 9 seconds Endless is still at lab 1, and the first heart is awaited before lab 2
		// is checked.
		Assert.Contains("text GUI-Level: Endless Lab 1", Look(game, output, Endless + "wait 9"));
		Until(game, output, "heart Heart(Clone)");
		string hurt = Look(game, output, "wait 0.1");
		Assert.Contains("text GUI-Level: Endless Lab 2", hurt);
		while (hurt.Contains("GUI-Hp: 5")) hurt = Look(game, output, "wait 0.25");
		// Reach sets hurt to the screen before the last drag, so the heal is measured across one
		// drag.
		string healed = Reach(game, output, "heart Heart(Clone)", out hurt);
		Assert.Contains("sprite HeartEffect", healed);
		Assert.Equal(Number(hurt, "GUI-Hp: (\\d+)") + 1, Number(healed, "GUI-Hp: (\\d+)"));

		Until(game, output, "sound: lossgamesound");
		string result = Look(game, output, "wait 6");
		// The seconds label is the one at x 200, y 490.
		int seconds = Number(result, "label \"(\\d+)\" \\(200,490");
		int added = Number(result, "label \"\\+(\\d+)\"");
		Assert.Contains("label \"sec survived\"", result);
		Assert.Contains("label \"new record\"", result);
		// A new record is both reported to the leaderboard and saved as endlesshighscore.
		Assert.Contains("leaderboard report: endless " + seconds, output.ToString());
		Assert.Equal(seconds, Saved(prefs, "endlesshighscore"));
		// The coins added are at least 5 per Endless lab reached, and enemy coins can add more.
		Assert.True(added >= 5 * Number(result, "Endless lab (\\d+)"));
		Assert.Equal(50 + added, Saved(prefs, "Coin"));
		Assert.Single(Regex.Matches(output.ToString(), "sound: lossgamesound"));
		// Before the step to Endless Lab 2, only drones appear.
		string first = output.ToString().Substring(0, output.ToString().IndexOf("Endless Lab 2"));
		Assert.Empty(Regex.Matches(first, "Enemy (?!Drone)"));
		Assert.Contains("Enemy Chaser", output.ToString());

		// A shorter run keeps the best time; below 80 stars Endless stays locked.
		prefs = Save("endlesshighscore\t99");
		output = new StringWriter();
		game = Play.Start(prefs, output);
		game.Run(Endless);
		Until(game, output, "sound: lossgamesound");
		Assert.DoesNotContain("new record", Look(game, output, "wait 1"));
		Assert.DoesNotContain("leaderboard report: endless", output.ToString());
		Assert.Equal(99, Saved(prefs, "endlesshighscore"));
		// 26 levels at 3 stars plus one at 1 make 79 stars. Endless stays locked, shows the 80 it
		// needs, and a tap on it does not reach the ready screen.
		string locked = Play.LastScreen(Play.Run(List + "tap 400 400\nwait 1\nscreen", Play.NewPrefs("lefthander\t0", "SaveData\t" + string.Join("/", Enumerable.Repeat("3", 26)) + "/1/0")));
		Assert.Contains("label \"80\"", locked);
		Assert.DoesNotContain("texture ready", locked);
	}

	[Fact]
	public void RewardedAdGivesTheCoinsItNamesAndAnInterstitialPlaysEveryFourRounds()
	{
		string prefs = Save();
		StringWriter output = new StringWriter();
		Session game = Play.Start(prefs, output);
		game.Run(Endless);
		Until(game, output, "sound: lossgamesound");
		// The amount named on the button is exactly what the reward adds to the saved coins.
		int offer = Number(Look(game, output, "wait 1"), "button \"add (\\d+) more coins\"");
		int coins = Saved(prefs, "Coin");
		string added = Look(game, output, "tap 430 1070\nwait 1");
		Assert.Contains("ad: rewardedVideo", output.ToString());
		Assert.Contains("label \"added " + offer + " coins\"", added);
		Assert.Equal(coins + offer, Saved(prefs, "Coin"));
		// Rounds 2 to 4 are retries from the results. No interstitial shows until the fourth round
		// ends, and then there is exactly one.
		for (int round = 2; round <= 4; round++)
		{
			Assert.DoesNotContain("ad: video", output.ToString());
			game.Run("tap 500 940\n" + Go);
			Until(game, output, "sound: lossgamesound");
		}
		Assert.Single(Regex.Matches(output.ToString(), "ad: video"));

		// A skipped or failed ad gives nothing and the offer stays.
		prefs = Save();
		output = new StringWriter();
		game = Play.Start(prefs, output);
		game.Run(Endless);
		Until(game, output, "sound: lossgamesound");
		coins = Saved(prefs, "Coin");
		// Advertisement.answer is static, and this test leaves it at Failed. Test parallelization
		// is turned off for the assembly.
		Advertisement.answer = ShowResult.Skipped;
		game.Run("wait 1\ntap 430 1070\nwait 0.5");
		Advertisement.answer = ShowResult.Failed;
		string refused = Look(game, output, "tap 430 1070\nwait 0.5");
		// Two rewarded videos were requested, one skipped and one failed. Neither pays, and the
		// offer button stays.
		Assert.Equal(2, Regex.Matches(output.ToString(), "ad: rewardedVideo").Count);
		Assert.Contains("more coins\"", refused);
		Assert.Equal(coins, Saved(prefs, "Coin"));
	}
}
