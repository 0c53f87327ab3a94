using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static Play;

public class CombatTests
{
	const string Lab12 = List + "tap 400 800\n" + Go;
	const string Lab13 = List + "tap 600 800\n" + Go;
	// Two drags bring Lab 3 up; its first level shows the world card first.
	const string Lab3 = List + "drag 400 1100 400 300 2\ndrag 400 1100 400 300 2\nwait 3\n";

	// Right handed, every ship owned, flying the one given (ship N is characterid N - 1); the
	// levels before the one given are won, that one is open.
	static string Save(int characterid, int open)
	{
		string stars = string.Join("/", Enumerable.Range(0, 115).Select(i => i < open ? "3" : i == open ? "0" : "-1"));
		return Play.NewPrefs("lefthander\t0", "SaveData\t" + stars, "characterid\t" + characterid, "charactersave\t" + string.Join(",", Enumerable.Repeat("1", 30)));
	}

	// The screens, a quarter second apart, until one shows what is awaited (that one last).
	static List<string> Until(Session game, StringWriter output, string awaited, string step = "wait 0.25")
	{
		List<string> screens = new List<string> { Look(game, output, step) };
		for (int i = 0; i < 200 && !Regex.IsMatch(screens[^1], awaited); i++) screens.Add(Look(game, output, step));
		Assert.Matches(awaited, screens[^1]);
		return screens;
	}

	static int Clock(string screen)
	{
		return Number(screen, "GUI-InvertEnergyA: clock (\\d+)");
	}

	static int Timer(string screen)
	{
		return Number(screen, "GUI-LevelTimerWord: (\\d+)");
	}

	[Fact]
	public void EnemiesHurtTheShipKillEachOtherForEnergyFadeWhenTheirTimeIsUpFireAsTheyDieAndTurretsLaser()
	{
		// Lab 1.3: blades, which appear by the ship (here two land on blades and are hit at once).
		// The ship is given 50 hit points so that it lives to see the first one's lifetime run out.
		StringWriter output = new StringWriter();
		Session game = Play.Start(Save(0, 2), output, 3);
		game.Run(Lab13);
		hpScript ship = ((GameScript)UnityEngine.Camera.main.GetComponent(typeof(GameScript))).playerobj.GetComponent<hpScript>();
		ship.hp = ship.mhp = 50;
		List<string> screens = Until(game, output, "DamageEffect");
		Assert.Contains("text GUI-Hp: 49", screens[^1]);
		Assert.Contains("texture damage flash (0,0,800,1280) colour (0.0,0.0,0.0)", screens[^1]);
		int spawned = screens.FindIndex(s => s.Contains("Enemy Blade"));

		// A blade cut down by another's blade pays 2 coins and fills the clock (time alone adds
		// about one step a half second).
		screens.AddRange(Until(game, output, "EnemyCoinEffect\\(Clone\\): \\+2"));
		int killed = screens.Count - 1;
		screens.Add(Look(game, output, "wait 0.25"));
		Assert.True(Clock(screens[^1]) - Clock(screens[killed - 1]) >= 4);

		// The last blade fades when its 12 seconds are up, and pays nothing.
		screens.AddRange(Until(game, output, "^(?![\\s\\S]*Enemy Blade)"));
		Assert.InRange(screens.Count - spawned, 12 * 4, 14 * 4);
		Assert.DoesNotContain(screens.Skip(screens.Count - 9), s => s.Contains("+2"));
		Assert.DoesNotContain("exception", output.ToString());

		// Lab 3.1: snipers. One shot down by the sniper behind it fires at the ship as it dies.
		output = new StringWriter();
		game = Play.Start(Save(0, 12), output, 4);
		game.Run(Lab3 + "tap 200 347\nwait 1\ntap 400 400\n" + Go);
		screens = Until(game, output, "DeadEffect", "wait 0.1");
		Assert.Equal(All(screens[^2], "Bullet FastShot(Clone)").Count + 1, All(screens[^1], "Bullet FastShot(Clone)").Count);
		Assert.Contains("text GUI-Hp: 3", screens[^1]);
		Assert.Contains("text GUI-Hp: 2", Look(game, output, "wait 0.2"));

		// Lab 3.7: turrets pair up, warn with a line, then a laser spans the gap and hits the ship.
		output = new StringWriter();
		game = Play.Start(Save(0, 18), output, 3);
		game.Run(Lab3 + "tap 200 747\n" + Go);
		screens = Until(game, output, "Bullet Laser");
		Assert.Contains(screens, s => s.Contains("sprite WarningLine(Clone)"));
		UnityEngine.Vector3 from = All(screens[^1], "Bullet Laser(Clone)")[0], middle = All(screens[^1], "Bullet laser")[0];
		Assert.Contains(All(screens[^1], "Enemy Turret(Clone)"), t => UnityEngine.Vector3.Distance(t, 2 * middle - from) < 0.05f);
		Assert.Contains("text GUI-Hp: 4", screens[^1]);

		// Ship 11 takes about half the hits: the flash shows white and the hit points stay.
		output = new StringWriter();
		game = Play.Start(Save(10, 1), output, 4);
		game.Run(Lab12);
		string dodged = Until(game, output, "damage flash", "wait 0.1")[^1];
		Assert.DoesNotContain("damage flash (0,0,800,1280) colour", dodged);
		Assert.Contains("text GUI-Hp: 5", dodged);
		Assert.Contains("text GUI-Hp: 4", Until(game, output, "GUI-Hp: 4")[^1]);
	}

	[Fact]
	public void FullEnergyBringsAPickupAndTheSkillSlowsTimeDrainsAndEnds()
	{
		// Ship 12 (joystick) double taps: time slows, a bomb drops, the clock runs down.
		StringWriter output = new StringWriter();
		Session game = Play.Start(Save(11, 1), output);
		game.Run(Lab12);
		List<string> screens = Until(game, output, "skill SkillPickup");
		Assert.Equal(24, Clock(screens[^1]));
		Assert.True(Clock(screens[screens.Count / 2]) < 24);
		string skill = Look(game, output, "tap 600 300\ntap 600 300\nwait 0.25");
		Assert.Contains("Bullet Bomb(Clone)", skill);
		Assert.Contains("sprite GUI-Invert: frost", skill);
		Assert.True(Clock(skill) < 24);
		string slowed = Look(game, output, "wait 2");
		Assert.InRange(Timer(skill) - Timer(slowed), 0, 1);
		string ended = Until(game, output, "clock 0\\b")[^1];
		string again = Look(game, output, "wait 2");
		Assert.InRange(Timer(ended) - Timer(again), 2, 3);
		Assert.True(Clock(again) > 0);

		// Ship 19 (drag) flies onto the pickup: its nova and shots.
		output = new StringWriter();
		game = Play.Start(Save(18, 1), output);
		game.Run(Lab12);
		string full = Until(game, output, "skill SkillPickup")[^1];
		UnityEngine.Vector3 to = All(full, "skill SkillPickup(Clone)")[0] * 128;
		skill = Look(game, output, string.Format(CultureInfo.InvariantCulture, "drag 400 640 {0:0} {1:0} 1\nwait 0.25", 400 + to.x / 0.96f, 640 - to.y / 0.96f));
		Assert.DoesNotContain("skill SkillPickup", skill);
		Assert.Contains("Bullet Nova(Clone)", skill);
		Assert.Contains("Bullet PlayerShot(Clone)", skill);
		Assert.Contains("sprite SkillEffect(Clone)", skill);
	}

	[Fact]
	public void ADoubleTapBeforeTheClockIsFullDoesNothing()
	{
		StringWriter output = new StringWriter();
		Session game = Play.Start(Save(11, 1), output);
		string early = Look(game, output, Lab12 + "wait 3\ntap 600 300\ntap 600 300\nwait 0.25");
		string later = Look(game, output, "wait 2");
		Assert.DoesNotContain("Bomb", later);
		Assert.DoesNotContain("frost", later);
		Assert.Equal(2, Timer(early) - Timer(later));
		Assert.True(Clock(later) > Clock(early));
	}
}
