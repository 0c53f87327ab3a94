using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Play;

public class PlayTests
{

	// Right handed, with the stars given for the first levels; the rest are locked.
	static string Save(string stars, params string[] more)
	{
		string[] given = stars.Split('/');
		string all = string.Join("/", given.Concat(Enumerable.Repeat("-1", 115 - given.Length)));
		return Play.NewPrefs(new[] { "lefthander\t0", "SaveData\t" + all }.Concat(more).ToArray());
	}

	// Owns ships 1 to 3 and ship 14 and flies the one given.
	static string Ship(int characterid, string stars = "3/0")
	{
		string owned = string.Join(",", Enumerable.Range(0, 30).Select(i => i < 3 || i == 13 ? "1" : "0"));
		return Save(stars, "characterid\t" + characterid, "charactersave\t" + owned);
	}

	static float[] Where(string screen)
	{
		Match m = Regex.Match(screen, @"Player Player \((\S+), (\S+)\) turned (\d+)");
		return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
	}

	[Fact]
	public void GoStartsTheLevelWithItsNameTimerWavesLastCountAndColour()
	{
		string output = Play.Run(List + "screen\ntap 400 800\nwait 1\ntap 200 400\nwait 1\nscreen\n" + Go + "wait 1\nscreen\nwait 2\nscreen\nwait 9\nscreen", Save("3/0"));
		string[] screens = output.Split("screen:");
		Assert.Contains("background (0.0,0.0,0.0)", screens[1]);
		// A tap beside the go button leaves the ready screen as it is.
		Assert.Contains("texture ready", screens[2]);
		Assert.DoesNotContain("Player Player", screens[2]);
		Assert.Contains("background (0.0,0.5,1.0)", screens[2]);
		Assert.Contains("text GUI-Level: Lab 1.2", screens[3]);
		Assert.Contains("text GUI-LevelTimerWord: 19", screens[3]);
		Assert.Contains("Player Player (0.00, 0.00)", screens[3]);
		Assert.DoesNotContain("Enemy", screens[3]);
		// Lab 1.2 opens with three drones at once.
		Assert.Contains("text GUI-LevelTimerWord: 17", screens[4]);
		Assert.Equal(3, Regex.Matches(screens[4], "Enemy Drone").Count);
		Assert.Contains("text GUI-LevelTimerWord: 8", screens[5]);
		Assert.Contains("text GUI-LastCounter: 8", screens[5]);
		Assert.DoesNotContain("GUI-LastCounter", screens[4]);
	}

	// 128 pixels a world unit; each ship starts at the centre facing up.
	[Fact]
	public void DragPushesJoystickPullsAndShipsFaceTheirHeadingOrSpin()
	{
		string fly = List + "tap 400 800\n" + Go + "hold 200 300 1\nscreen\ndrag 400 900 600 900 0.5\nwait 1\nscreen\ndrag 100 1200 700 100 0.05\nwait 1\nscreen";

		// Ship 1 drags: it goes as far as the finger, but a flick across the screen is capped.
		string[] drag = Play.Run(fly, Ship(0)).Split("screen:");
		Assert.Equal(new float[] { 0, 0, 0 }, Where(drag[1]));
		Assert.Equal(new float[] { 1.5f, 0, 270 }, Where(drag[2]));
		Assert.InRange(Where(drag[3])[1] - Where(drag[2])[1], 2, 4);

		// Ship 2 is pulled from where the finger landed, not to where it is.
		string[] joystick = Play.Run(fly, Ship(1)).Split("screen:");
		Assert.Equal(new float[] { 0, 0, 0 }, Where(joystick[1]));
		Assert.Equal(270, Where(joystick[2])[2]);
		Assert.InRange(Where(joystick[2])[0], 2, 3);

		// Ship 3 spins whatever way it goes.
		string[] spin = Play.Run(fly, Ship(2)).Split("screen:");
		Assert.Equal(1.5f, Where(spin[2])[0]);
		Assert.NotEqual(Where(spin[1])[2], Where(spin[2])[2]);
		Assert.NotEqual(270, Where(spin[2])[2]);
	}

	[Fact]
	public void OutlastingLab11GivesStarsCoinsTheNextLevelAndAWorldThenNextGoesOn()
	{
		// Ship 14 (10% more coins), Lab 1.1 never won, 11 stars held elsewhere; Lab 3.1 needs 12.
		string prefs = Ship(13, "0/-1/-1/-1/-1/-1/3/3/3/2");
		string lab11 = List + "tap 200 800\ntap 400 600\ntap 400 600\ntap 400 600\ntap 400 600\ntap 400 600\n" + Go;
		string output = Play.Run(lab11 + "wait 20\nscreen\nwait 4\nscreen\ntap 500 940\n" + Go + "wait 1\nscreen", prefs, 5);
		string[] screens = output.Split("screen:");
		Assert.Contains("text GUI-LevelTimerWord: 0", screens[1]);
		Assert.Contains("text GUI-Hp: 3", screens[1]);
		Assert.Contains("sound: wingamesound", output);
		Assert.Contains("label \"Lab 1.1\"", screens[2]);
		Assert.Contains("texture result stars 2", screens[2]);
		Assert.Contains("label \"first won +20\"", screens[2]);
		Assert.Contains("button \"next\"", screens[2]);
		// (3 hp x 3 + 1 + 1 + 20) x 1.1
		Assert.Equal("34", Saved(prefs, "Coin"));
		Assert.StartsWith("2/0/-1/-1/-1/-1/3/3/3/2/-1/-1/0/-1/", Saved(prefs, "SaveData"));
		Assert.Contains("text GUI-Level: Lab 1.2", screens[3]);
		Assert.Contains("Player Player", screens[3]);
	}

	// These last levels can't be outlasted by a ship left alone: their time is run out at once.
	static string Won(Session game, StringWriter output, string commands)
	{
		game.Run(commands + "wait 0.5");
		((GameScript)UnityEngine.Camera.main.GetComponent(typeof(GameScript))).leveltimer = UnityEngine.Time.time;
		game.Run("wait 4\nscreen");
		return Play.LastScreen(output.ToString());
	}

	[Fact]
	public void NextShowsANewWorldsCardFirstAndIsNotOfferedAfterTheLastLevel()
	{
		string prefs = Save("3/3/3/3/3/0");
		StringWriter output = new StringWriter();
		Session game = Play.Start(prefs, output);
		string won = Won(game, output, List + "tap 600 1000\n" + Go);
		Assert.Contains("label \"Lab 1.6\"", won);
		// 5 hp x 3 + 1 + 6 + 20
		Assert.Equal("42", Saved(prefs, "Coin"));
		game.Run("tap 500 940\nwait 1\nscreen\ntap 400 400\nwait 1\nscreen");
		string[] screens = output.ToString().Split("screen:");
		Assert.Contains("texture world card 2", screens[^2]);
		Assert.Contains("texture ready", screens[^1]);
		Assert.DoesNotContain("world card", screens[^1]);

		prefs = Save(string.Join("/", Enumerable.Repeat("3", 113)) + "/0");
		output = new StringWriter();
		game = Play.Start(prefs, output);
		string scroll = string.Concat(Enumerable.Repeat("drag 400 1200 400 100 0.2\n", 10));
		won = Won(game, output, List + scroll + "wait 3\ntap 600 1100\n" + Go);
		Assert.Contains("label \"Lab 10.15\"", won);
		Assert.Equal("60", Saved(prefs, "Coin"));
		Assert.DoesNotContain("\"next\"", won);
		Assert.Contains("button \"retry\"", won);
		game.Run("tap 500 940\nwait 1\nscreen");
		Assert.Contains("texture ready", Play.LastScreen(output.ToString()));
		Assert.DoesNotContain("exception", output.ToString());
	}
}
