/*
 * Drives the start menu and the screens behind it with typed taps, drags and keys in screen
 * pixels, then checks the printed screens, the logged sounds and what the game saved to its prefs
 * file. Each test starts a fresh game, but several tests run the game again on the same prefs
 * file, so each run starts from what the run before it saved. Play.LastScreen and Saved read the
 * results back, and splitting on "screen:" gives one entry per printed screen.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Play;

public class MenuTests
{
	/// <summary>
	/// This local constant hides Play.Go. It holds the go button first and then waits a second,
	/// where Play.Go waits before holding.
	/// </summary>
	const string Go = "hold 575 1055 0.5\nwait 1\n";

	[Fact]
	public void ConfigButtonSavesTheSideAndGoesBackToMenuPauseAndResults()
	{
		// The side is already chosen as right handed, Lab 1.1 is won and Lab 1.2 is open. The
		// config button at the top right brings back the side choice, and picking left handed
		// returns to the menu and saves 1.
		string prefs = Play.NewPrefs("lefthander\t0", "SaveData\t3/0");
		string output = Play.Run("wait 5\ntap 750 50\nwait 0.5\nscreen\ntap 200 640\nwait 1\nscreen", prefs);
		// Only the output before the left-hand tap is searched, so the screen checked is the side
		// choice and not the menu after it.
		Assert.Contains("button \"Left handed\"", Play.LastScreen(output.Substring(0, output.IndexOf("> tap 200"))));
		Assert.Contains("button [play]", Play.LastScreen(output));
		Assert.Equal("1", Saved(prefs, "lefthander"));

		// Same prefs, now left handed: the menu, the level list, Lab 1.2 and go. Then the game is
		// paused at 715 1195, the config is opened from the pause screen and right handed is
		// picked.
		output = Play.Run("wait 5\ntap 400 840\nwait 2\ntap 400 800\nwait 1\n" + Go + "screen\ntap 715 1195\nwait 0.5\ntap 750 50\nwait 0.5\ntap 600 640\nwait 1\nscreen", prefs);
		string left = Play.LastScreen(output.Substring(0, output.IndexOf("> tap 715")));
		// Left handed puts the pause button on the right and the control pad on the left. After
		// the switch, the pad moves to x 350 while the game stays paused.
		Assert.Contains("button [pause] (640,1120,150,150)", left);
		Assert.Contains("texture control pad (0,830,450,450)", left);
		string paused = Play.LastScreen(output);
		Assert.Contains("label \"Paused\"", paused);
		Assert.Contains("texture control pad (350,830,450,450)", paused);
		Assert.Equal("0", Saved(prefs, "lefthander"));

		// Now right handed, so the pause button sits at the left. After 32 seconds the round is
		// over, and the config opened from the results, set to left handed, comes back to the
		// results with their back button.
		output = Play.Run("wait 5\ntap 400 840\nwait 2\ntap 400 800\nwait 1\n" + Go + "screen\nwait 32\ntap 750 50\nwait 0.5\ntap 200 640\nwait 1\nscreen", prefs);
		Assert.Contains("button [pause] (10,1120,150,150)", Play.LastScreen(output.Substring(0, output.IndexOf("> wait 32"))));
		Assert.Contains("button \"back\"", Play.LastScreen(output));
		Assert.Equal("1", Saved(prefs, "lefthander"));
	}

	[Fact]
	public void MutedClicksAndMusicStaySilentAndComeBackNextStart()
	{
		// The button at 50 50 mutes clicks, so even its own tap is silent. The button at 150 50
		// stops the music. Both flags are saved as 1.
		string prefs = Play.NewPrefs("lefthander\t0");
		string output = Play.Run("wait 5\ntap 50 50\nwait 0.2\ntap 150 50\nwait 0.2\ntap 400 840\nwait 1", prefs);
		Assert.DoesNotContain("buttonclick", output);
		// Carriage returns are dropped so the expected line breaks match.
		Assert.Contains("> tap 150 50\nsound stopped: bgm\n", output.Replace("\r", ""));
		Assert.Equal("1", Saved(prefs, "muteeffect"));
		Assert.Equal("1", Saved(prefs, "mutemusic"));

		// The saved mutes hold from the start: the music is stopped before the first screen and
		// both muted icons show. Unmuting the music plays it again, and unmuting clicks sounds its
		// own click.
		output = Play.Run("wait 5\nscreen\ntap 150 50\nwait 0.2\ntap 50 50\nwait 0.2", prefs).Replace("\r", "");
		Assert.Contains("sound stopped: bgm", output.Substring(0, output.IndexOf("> screen")));
		Assert.Contains("texture muted (10,10,80,80)", Play.LastScreen(output));
		Assert.Contains("texture muted (110,10,80,80)", Play.LastScreen(output));
		Assert.Contains("> tap 150 50\nsound: bgm\n> wait 0.2\n> tap 50 50\nsound: buttonclick\n", output);
		Assert.Equal("0", Saved(prefs, "mutemusic"));
	}

	[Fact]
	public void LevelListShowsTenWorldsWithOnlyTheFirstLevelOpenAndScrolls()
	{
		string prefs = Play.NewPrefs("lefthander\t0");
		// Fourteen drags of 400 pixels upward scroll to the end of the list, with a screen printed
		// after each. Escape then leaves the list, and the list is opened again and left by the
		// back button at 60 60.
		string drags = string.Concat(Enumerable.Repeat("drag 400 900 400 500 0.5\nwait 0.5\nscreen\n", 14));
		string output = Play.Run("wait 5\ntap 400 840\nwait 2\nscreen\ntap 400 800\nwait 0.5\n" + drags + "key escape\nwait 1\ntap 400 840\nwait 2\ntap 60 60\nwait 1\nscreen", prefs);
		// This is the list as first opened, before the locked Lab 1.2 at 400 800 is tapped.
		string first = Play.LastScreen(output.Substring(0, output.IndexOf("> tap 400 800")));
		Assert.Contains("button \"1\" (100,700,200,200)", first);
		Assert.Equal(5, Regex.Matches(first, @"label \[level\]").Count);
		// 80 is the star count Endless needs. RoundTests shows the same label with 79 stars.
		Assert.Contains("label \"80\"", first);
		Assert.Contains("label \"0\" (160,0,240,120)", first);
		Assert.Contains("label \"0\" (500,0,200,100)", first);
		// Tapping a locked level plays no click.
		Assert.DoesNotContain("> tap 400 800\nsound", output.Replace("\r", ""));
		// Collects the distinct numbers in the 200 by 200 labels at x 100 seen while scrolling.
		// These are the stars needed for worlds 2 to 10, nine values in order; the 12 matches the
		// Lab 3 requirement stated in PlayTests.
		string needed = string.Join(",", Regex.Matches(output.Substring(0, output.IndexOf("> key escape")), @"label ""(\d+)"" \(100,-?\d+,200,200\)").Select(m => m.Groups[1].Value).Distinct());
		Assert.Equal("6,12,21,30,42,54,69,84,99", needed);
		Assert.Contains("label \"Lab 10\"", output);
		// The prefs had no SaveData, yet the list saves an entry for each of the 115 levels.
		Assert.Equal(115, Saved(prefs, "SaveData").Split('/').Length);
		// One press of the back key leaves the list and does not also quit the menu.
		Assert.DoesNotContain("quit", output);
		// Each exit from the list clicks exactly once.
		Assert.Equal(2, Regex.Matches(output, @"> (key escape|tap 60 60)\r?\nsound: buttonclick").Count);
		Assert.Contains("button [play]", Play.LastScreen(output));

		// 26 levels at 3 stars plus one at 2 make exactly 80 stars: 78 + 2.
		string eighty = "SaveData\t" + string.Join("/", Enumerable.Repeat("3", 26)) + "/2/0";
		// At 80 stars the Endless entry becomes a button showing its best time.
		Assert.Contains("button \"0 sec\"", Play.LastScreen(Play.Run("wait 5\ntap 400 840\nwait 2\nscreen", Play.NewPrefs("lefthander\t0", eighty))));
	}

	[Fact]
	public void FirstLevelShowsFourTutorialPagesTheWorldCardThenTheReadyScreen()
	{
		// A first start: choose right handed, open the list and tap Lab 1.1. The taps at 400 640
		// step through the tutorial pages and the world card, and the tap at 200 300 reaches the
		// ready screen before go.
		string output = Play.Run("wait 5\ntap 600 640\nwait 1\ntap 400 840\nwait 2\ntap 200 800\nwait 0.5\nscreen\ntap 400 640\ntap 400 640\ntap 400 640\nwait 0.2\nscreen\ntap 400 640\nwait 1\nscreen\ntap 400 640\nwait 1\ntap 200 300\nwait 1\nscreen\n" + Go + "screen");
		// Index 0 is the text before the first screen, so screens[1] is the first screen printed.
		string[] screens = output.Split("screen:");
		Assert.Contains("sprite GUI-Tutorial-4", screens[1]);
		Assert.Contains("sprite GUI-Tutorial-1", screens[2]);
		Assert.Contains("texture world card 1", screens[3]);
		Assert.DoesNotContain("GUI-Tutorial", screens[3]);
		Assert.Contains("button [go]", screens[4]);
		Assert.Contains("text GUI-Level: Lab 1.1", screens[5]);

		// Six levels are won and the next two are open. After scrolling, the level tapped shows
		// world card 2 before its ready screen.
		string opened = "SaveData\t3/3/3/3/3/3/0/0";
		output = Play.Run("wait 5\ntap 400 840\nwait 2\ndrag 400 1000 400 400 1\nwait 1\ntap 200 654\nwait 1\nscreen\ntap 400 640\nwait 1\nscreen", Play.NewPrefs("lefthander\t0", opened));
		Assert.Contains("texture world card 2", output.Split("screen:")[1]);
		Assert.Contains("button [go]", Play.LastScreen(output));
		// The level at 400 800 of the unscrolled list opens straight on the ready screen.
		Assert.Contains("button [go]", Play.LastScreen(Play.Run("wait 5\ntap 400 840\nwait 2\ntap 400 800\nwait 1\nscreen", Play.NewPrefs("lefthander\t0", opened))));
	}

	[Fact]
	public void ShipsShowRarityAndOwnershipAndTheSelectedShipIsFlown()
	{
		// Owns the first two ships. The ships screen is at 400 1090, and the Select tap at 615 580
		// saves characterid 1.
		string prefs = Play.NewPrefs("lefthander\t0", "SaveData\t3/0", "charactersave\t1,1");
		string fling = "drag 400 1200 400 100 0.1\nwait 2\n";
		string output = Play.Run("wait 5\ntap 400 1090\nwait 1\nscreen\ntap 615 580\nwait 0.5\n" + fling + fling + "screen\nkey escape\nwait 2\nscreen\ntap 400 840\nwait 2\ntap 400 800\nwait 1\n" + Go + "screen", prefs);
		string[] screens = output.Replace("\r", "").Split("screen:");
		// The owned ship 2 is drawn plainly. The unowned ship 3 is drawn black with only its info
		// label, and a single Select button shows, level with ship 2.
		Assert.Contains("texture ship 2 (80,450,150,150)\n", screens[1]);
		Assert.Contains("texture ship 3 (80,700,150,150) colour (0.0,0.0,0.0)", screens[1]);
		Assert.Contains("label \"About ship 3\"", screens[1]);
		Assert.Single(Regex.Matches(screens[1], "button \"Select\""));
		Assert.Contains("button \"Select\" (540,550,150,60)", screens[1]);
		Assert.Equal("1", Saved(prefs, "characterid"));
		// The two flings reach ships 27 and 28, whose labels carry rarity colours.
		Assert.Matches("label \"Ship 27\" .* colour \\(0.9,0.0,0.9\\)", screens[2]);
		Assert.Matches("label \"Ship 28\" .* colour \\(0.9,0.9,0.0\\)", screens[2]);
		Assert.Contains("button [play]", screens[3]);
		Assert.Contains("Player Player", screens[3]);
		// Flying characterid 1 shows a joystick in place of the control pad.
		Assert.Contains("texture joystick", screens[4]);
		Assert.DoesNotContain("control pad", screens[4]);
	}

	[Fact]
	public void CardDrawTakesTheCoinsAndSavesTheDrawnShipButNotWithoutCoins()
	{
		// 150 coins pay for one draw at 100. With seed 2 the draw gives ship 10, a rare one.
		string prefs = Play.NewPrefs("lefthander\t0", "Coin\t150");
		// Ships screen, the draw button at 670 60, a tap to turn the card, back at 400 1112, then
		// the draw button again with only 50 coins left.
		string output = Play.Run("wait 5\ntap 400 1090\nwait 1\ntap 670 60\nwait 1\ntap 400 640\nwait 1\nscreen\ntap 400 1112\nwait 1\ntap 670 60\nwait 1\nscreen", prefs, 2);
		string drawn = output.Split("screen:")[1];
		Assert.Contains("label \"Ship 10\"", drawn);
		Assert.Contains("sprite rare: rare", drawn);
		Assert.Single(Regex.Matches(output, "sound: drawcardsound"));
		// Ship 1 stays owned and ship 10 is added, so the second press drew nothing and saved
		// nothing.
		Assert.Equal("1,0,0,0,0,0,0,0,0,1," + string.Join(",", Enumerable.Repeat("0", 20)), Saved(prefs, "charactersave"));
		Assert.Equal("50", Saved(prefs, "Coin"));
		string after = Play.LastScreen(output);
		Assert.Contains("button \"100 coins draw\"", after);
		Assert.DoesNotContain("tabtodraw", after);
	}

	[Fact]
	public void RateAndLikeOpenTheirAddressesAndLikeGivesShipTen()
	{
		string prefs = Play.NewPrefs("lefthander\t0");
		// Taps the two buttons at the bottom right. Each must open a different address, and one of
		// them must add ship 10 (index 9).
		string output = Play.Run("wait 5\ntap 750 1230\nwait 0.2\ntap 750 1130\nwait 0.2", prefs);
		MatchCollection opened = Regex.Matches(output, @"open: (https://\S+)");
		Assert.Equal(2, opened.Count);
		Assert.NotEqual(opened[0].Groups[1].Value, opened[1].Groups[1].Value);
		Assert.Equal("1", Saved(prefs, "charactersave").Split(',')[9]);
	}

	[Fact]
	public void EscapeOnTheMenuQuits()
	{
		string output = Play.Run("wait 5\nkey escape\nwait 1\nscreen", Play.NewPrefs("lefthander\t0"));
		// Quit is the last thing printed, so the screen command after it never runs.
		Assert.EndsWith("> key escape\nquit\n", output.Replace("\r", ""));
	}

	[Fact]
	public void UnlockAllOpensEveryLevelAndShipAndSavesThem()
	{
		string prefs = Play.NewPrefs("lefthander\t0");
		StringWriter output = new StringWriter();
		Session game = Play.Start(prefs, output);
		game.Run("wait 5");
		// The wait lets the menu load before its script is fetched from the main camera.
		StartScript start = (StartScript)UnityEngine.Camera.main.GetComponent(typeof(StartScript));
		Assert.False(start.checkallunlocked());
		start.UnlockAll();
		Assert.True(start.checkallunlocked());
		game.Run("tap 400 840\nwait 2\nscreen");
		string list = Play.LastScreen(output.ToString());
		Assert.Contains("button \"6\"", list);
		Assert.DoesNotContain("label [level]", list);
		// UnlockAll writes every level as open with no stars (0) and all 30 ships as owned. The
		// list then shows level 6 as a button and no locked labels.
		Assert.Equal(string.Join("/", Enumerable.Repeat("0", 115)), Saved(prefs, "SaveData"));
		Assert.Equal(string.Join(",", Enumerable.Repeat("1", 30)), Saved(prefs, "charactersave"));
	}
}
