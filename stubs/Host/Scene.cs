// Stand-in for the game's scene (not the engine's scene file): builds in code the objects that the
// scripts look up by name and the prefabs that their inspector fields point at. Art is blank named
// placeholders; names and texts the scripts show are plain placeholders.
using UnityEngine;

/// <summary>
/// Builds the game's objects in code. Obj makes a tagged object that can be parented and scaled,
/// Look gives it a named sprite, and Prefab hands it to Runtime.MakePrefab before a script field
/// points at it. Build first makes the death and damage effects, which every enemy's and ship's
/// hpScript shares. It then makes the main camera, which carries five sound children, StartScript,
/// GameScript and ServiceScript with their styles, textures and ship data. Next come the named GUI
/// and card-draw objects, the bullet prefabs, twelve enemy prefabs that use those bullets, and
/// thirty ship prefabs plus a demo ship. Last, it plays the first sound.
/// </summary>
public static class Scene
{
	static GameObject Obj(string name, string tag = "Untagged", GameObject parent = null, float scale = 1)
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		if (parent != null) go.transform.parent = parent.transform;
		go.transform.localScale = new Vector3(scale, scale, 1);
		return go;
	}

	static SpriteRenderer Look(GameObject go, string sprite, float alpha = 1)
	{
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = new Sprite(sprite);
		renderer.color = new Color(1, 1, 1, alpha);
		return renderer;
	}

	static TextMesh Text(string name)
	{
		return Obj(name).AddComponent<TextMesh>();
	}

	static GameObject Prefab(GameObject go)
	{
		Runtime.MakePrefab(go);
		return go;
	}

	static Texture[] Textures(params string[] names)
	{
		Texture[] textures = new Texture[names.Length];
		for (int i = 0; i < names.Length; i++) textures[i] = new Texture(names[i]);
		return textures;
	}

	static string[] Numbered(string prefix, int count)
	{
		string[] names = new string[count];
		for (int i = 0; i < count; i++) names[i] = prefix + (i + 1);
		return names;
	}

	static GameObject Effect(string name, float life, string text = null)
	{
		GameObject go = Obj(name);
		if (text == null) Look(go, name);
		else go.AddComponent<TextMesh>().text = text;
		EffectScript effect = go.AddComponent<EffectScript>();
		effect.Blife = life;
		effect.targetsize = new Vector2(2, 2);
		return Prefab(go);
	}

	static GameObject Pickup(string name, string tag, float radius)
	{
		GameObject go = Obj(name, tag);
		Look(go, name);
		CircleCollider2D collider = go.AddComponent<CircleCollider2D>();
		collider.isTrigger = true;
		collider.radius = radius;
		return Prefab(go);
	}

	static BulletScript Bullet(string name, int side, float scale, float life)
	{
		GameObject go = Obj(name, "Bullet", null, scale);
		Look(go, name);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<CircleCollider2D>().isTrigger = true;
		BulletScript bullet = go.AddComponent<BulletScript>();
		bullet.side = side;
		bullet.blife = life;
		bullet.hitoffset = side;
		bullet.deadscale = new Vector2(0, 0);
		return bullet;
	}

	// A laser: the root turns and stretches; its "laser" child holds the collider.
	static BulletScript Laser(string name)
	{
		GameObject go = Obj(name, "Bullet");
		go.transform.localScale = new Vector3(0.1f, 1, 1);
		GameObject beam = Obj("laser", "Bullet", go);
		beam.transform.localPosition = new Vector3(0, 0.5f, 0);
		Look(beam, name);
		beam.AddComponent<BoxCollider2D>().isTrigger = true;
		BulletScript bullet = go.AddComponent<BulletScript>();
		bullet.side = 1;
		bullet.blife = 10;
		bullet.Mtype = 5;
		bullet.Dtype = 1;
		bullet.torque = 50;
		bullet.movescale = new Vector2(0.1f, 1);
		bullet.deadscale = new Vector2(0, 1);
		return bullet;
	}

	static void WithTrail(BulletScript bullet)
	{
		GameObject trail = Obj("Effect", "Untagged", bullet.gameObject);
		trail.AddComponent<ParticleSystem>().Play();
	}

	static EnemyScript Enemy(string name, int hp, GameObject deadeffect, GameObject damageeffect)
	{
		GameObject go = Obj(name, "Enemy", null, 0.5f);
		Look(go, name).color = Color.black;
		go.AddComponent<Rigidbody2D>().drag = 2;
		go.AddComponent<CircleCollider2D>();
		EnemyScript enemy = go.AddComponent<EnemyScript>();
		enemy.rotatespeed = 10;
		enemy.shootoffset = 0.4f;
		hpScript life = go.AddComponent<hpScript>();
		life.hp = life.mhp = hp;
		life.deadeffect = deadeffect;
		life.damageeffect = damageeffect;
		return enemy;
	}

	static void Turret(EnemyScript enemy, BulletScript laser, BulletScript line)
	{
		Look(Obj("rotator", "Untagged", enemy.gameObject), "rotator");
		enemy.Atype = 2;
		enemy.bullet = Prefab(laser.gameObject);
		enemy.bullet2 = Prefab(line.gameObject);
	}

	static BulletScript WarningLine()
	{
		BulletScript line = Bullet("WarningLine", 1, 0.05f, 15);
		line.gameObject.tag = "Untagged";
		line.Mtype = 2;
		line.movescale = new Vector2(0.05f, 8);
		line.RemoveFromParent = true;
		return line;
	}

	public static void Build()
	{
		GameObject deadeffect = Effect("DeadEffect", 1);
		GameObject damageeffect = Effect("DamageEffect", 0.5f);

		// The main camera with the menus, the game and the services.
		GameObject cameraobj = Obj("Main Camera", "MainCamera");
		cameraobj.transform.position = new Vector3(0, 0, -10);
		cameraobj.AddComponent<Camera>();
		AudioSource[] sounds = new AudioSource[5];
		string[] soundnames = { "bgm", "wingamesound", "lossgamesound", "buttonclick", "drawcardsound" };
		for (int i = 0; i < sounds.Length; i++) sounds[i] = Obj(soundnames[i], "Untagged", cameraobj).AddComponent<AudioSource>();

		StartScript start = cameraobj.AddComponent<StartScript>();
		start.versioncode = "v1.0";
		start.bgm = sounds[0];
		start.wingamesound = sounds[1];
		start.lossgamesound = sounds[2];
		start.buttonclick = sounds[3];
		start.drawcardsound = sounds[4];
		string[] styles = { "play", "level", "title", "pause menu", "big number", "result button", "back", "coins", "stars needed", "characters",
			"style 10", "ship name", "small text", "small button", "pause", "coins added", "drawn ship", "mute effects", "mute music", "hand",
			"config", "style 21", "leaderboard", "rate", "like", "no ads", "left hand", "go" };
		start.GUIstyle = new GUIStyle[styles.Length];
		for (int i = 0; i < styles.Length; i++) start.GUIstyle[i] = new GUIStyle(styles[i]);
		start.tex = Textures("blank", "logo", "title", "result panel", "star", "tex 5", "lock", "coin", "muted", "video", "tex 10", "tex 11", "menu background", "ready");
		start.color = new[] { new Color(0.2f, 0.4f, 0.6f, 1) };
		start.level = new int[10];
		start.leveltex = Textures(Numbered("world card ", 10));
		start.leveltext = Numbered("Lab ", 10);
		start.startex = Textures("stars 0", "stars 1", "stars 2", "stars 3");
		start.startex2 = Textures("result stars 0", "result stars 1", "result stars 2", "result stars 3");
		start.WinEffect = Effect("WinEffect", 1);
		start.drawcost = 100;
		start.charactertex = Textures(Numbered("ship ", 30));
		start.charactersprite = new Sprite[30];
		start.charactername = Numbered("Ship ", 30);
		start.characterdescription = new string[30];
		start.characterrare = new int[30];
		for (int i = 0; i < 30; i++)
		{
			start.charactersprite[i] = new Sprite("ship " + (i + 1));
			start.characterdescription[i] = "About ship " + (i + 1);
			start.characterrare[i] = i == 17 || i == 18 || i == 27 || i == 29 ? 2 : i == 5 || i == 9 || i == 10 || i == 11 || i == 13 || i == 14 || i == 26 ? 1 : 0;
		}
		start.draweffectA = Effect("DrawEffectA", 1);
		start.draweffectB = Effect("DrawEffectB", 1);

		GameScript game = cameraobj.AddComponent<GameScript>();
		cameraobj.AddComponent<ServiceScript>();
		game.levelcolor = new Color[10];
		for (int i = 0; i < 10; i++) game.levelcolor[i] = new Color(0.1f * i, 0.5f, 1 - 0.1f * i, 1);
		game.emptyEnemy = Prefab(Obj("EmptyEnemy"));
		game.coinobj = Pickup("Coin", "coin", 3);
		game.heartobj = Pickup("Heart", "heart", 1.2f);
		game.coineffect = Effect("CoinEffect", 1, "+5");
		game.enemycoineffect = Effect("EnemyCoinEffect", 1, "+2");
		game.hearteffect = Effect("HeartEffect", 1);
		game.endgameeffectwin = Effect("WinGameEffect", 1);
		game.endgameeffectloss = Effect("LossGameEffect", 1);
		game.startgameeffect = Effect("StartGameEffect", 1);
		game.effectendlessnewrecord = Effect("NewRecordEffect", 1, "new record");

		// What the scripts find by name.
		Text("GUI-Counter");
		Text("GUI-Level");
		Text("GUI-LevelTimerWord");
		Text("GUI-LastCounter");
		Text("GUI-Hp");
		for (int i = 1; i <= 4; i++) Look(Obj("GUI-Tutorial-" + i), "tutorial page " + i, 0);
		Look(Obj("GUI-HpCircle"), "hp ring");
		Look(Obj("GUI-InvertEnergyA"), "clock 0");
		Look(Obj("GUI-LevelTimer"), "timer bar");
		Look(Obj("GUI-Invert", "Untagged", null, 0), "frost");
		Obj("SpawnDirector");
		GameObject draw = Obj("DrawCardEffect");
		Look(Obj("Background", "Untagged", draw), "draw background");
		foreach (string name in new[] { "Effect", "Effect2", "Effect3", "Effect4", "Player" })
		{
			GameObject part = Obj(name, "Untagged", draw);
			if (name == "Player") Look(part, "ship 1");
			else part.AddComponent<ParticleSystem>();
			drawscript grow = part.AddComponent<drawscript>();
			grow.initsize = 0.5f;
			grow.targetsize = 1;
		}
		foreach (string name in new[] { "tabtodraw", "new", "rare", "legendary" }) Look(Obj(name, "Untagged", draw), name);

		// Bullets. Side 1 is the enemies', 0 the player's.
		BulletScript shot = Bullet("Shot", 1, 0.2f, 40);
		shot.Sforce = 40;
		shot.deadeffect = Effect("ShotEffect", 0.3f);
		GameObject shotprefab = Prefab(shot.gameObject);

		BulletScript spread = Bullet("Spread", 1, 0.15f, 30);
		spread.Stype = 2;
		spread.Sforcex = new Vector2(25, 35);
		spread.Sforcey = new Vector2(-10, 10);

		BulletScript fast = Bullet("FastShot", 1, 0.15f, 30);
		fast.Sforce = 80;

		BulletScript blade = Bullet("Blade", 1, 0.4f, 30);
		blade.Stype = 1;
		blade.Mtype = 4;
		blade.Dtype = 3;
		blade.bullethitthis = true;

		BulletScript pellet = Bullet("Pellet", 1, 0.15f, 25);
		pellet.Stype = 3;
		pellet.Sforce = 40;
		pellet.Srotation = new Vector2(-30, 30);
		pellet.deadeffect = shot.deadeffect;

		BulletScript missile = Bullet("Missile", 1, 0.25f, 30);
		missile.Mtype = 1;
		missile.Atype = 2;
		missile.force = 0.3f;
		missile.torque = 1;
		missile.bullethitthis = true;
		missile.GetComponent<Rigidbody2D>().drag = 1;
		WithTrail(missile);

		BulletScript mine = Bullet("Mine", 1, 0.3f, 30);
		mine.Stype = 2;
		mine.Sforcex = new Vector2(0, 10);
		mine.Sforcey = new Vector2(-10, 10);
		mine.Mtype = 2;
		mine.movescale = new Vector2(0.35f, 0.35f);
		mine.Atype = 1;
		mine.delayshoot = 15;
		mine.Dtype = 2;
		mine.bullet = shotprefab;
		mine.deadeffect = shot.deadeffect;
		mine.GetComponent<Rigidbody2D>().drag = 2;

		BulletScript rocket = Bullet("Rocket", 1, 0.25f, 50);
		rocket.Stype = 3;
		rocket.Sforce = 20;
		rocket.Srotation = new Vector2(-20, 20);
		rocket.Mtype = 3;
		rocket.force = 0.2f;
		rocket.aiminterval = new Vector2(8, 12);
		rocket.Dtype = 2;
		rocket.bullet = shotprefab;
		rocket.GetComponent<Rigidbody2D>().drag = 0.5f;
		WithTrail(rocket);

		BulletScript spinshot = Bullet("SpinShot", 1, 0.15f, 25);
		spinshot.Sforce = 30;
		spinshot.Mtype = 4;

		BulletScript needle = Bullet("Needle", 1, 0.1f, 20);
		needle.Sforce = 60;
		needle.Dtype = 1;

		// Enemies, by the ids that the level layouts use.
		GameObject[] enemies = new GameObject[12];
		EnemyScript e = Enemy("Drone", 2, deadeffect, damageeffect);
		e.Spawntype = 1; e.Mtype = 4; e.force = 0.3f; e.walkinterval = new Vector2(10, 20);
		e.bullet = shotprefab; e.shootinterval = new Vector2(3, 5);
		enemies[0] = Prefab(e.gameObject);

		e = Enemy("Chaser", 1, deadeffect, damageeffect);
		e.Stype = 1; e.force = 0.6f; e.dropcoins = true;
		e.Atype = 1; e.cooldowninterval = new Vector2(10, 15); e.noncoolinterval = new Vector2(10, 15);
		e.bullet = Prefab(spread.gameObject); e.shootinterval = new Vector2(1.5f, 2.5f);
		enemies[1] = Prefab(e.gameObject);

		e = Enemy("Sniper", 2, deadeffect, damageeffect);
		e.Mtype = 3; e.Dtype = 1; e.predictor = Prefab(Look(Obj("Predictor"), "predictor").gameObject);
		e.bullet = Prefab(fast.gameObject); e.shootinterval = new Vector2(3, 4);
		enemies[2] = Prefab(e.gameObject);

		e = Enemy("Blade", 2, deadeffect, damageeffect);
		e.Spawntype = 2; e.Mtype = 1; e.force = 0.8f; e.shootdelay = 10; e.Elife = 60; e.dropcoins = true;
		e.bullet = Prefab(blade.gameObject); e.shootinterval = new Vector2(2, 3);
		enemies[3] = Prefab(e.gameObject);

		e = Enemy("Turret", 3, deadeffect, damageeffect);
		e.Mtype = 2; e.shootinterval = new Vector2(3, 5);
		Turret(e, Laser("Laser"), WarningLine());
		enemies[4] = Prefab(e.gameObject);

		e = Enemy("Shotgun", 2, deadeffect, damageeffect);
		e.Spawntype = 1; e.Stype = 1; e.Mtype = 1; e.force = 1; e.shootdelay = 5; e.Dtype = 1;
		e.bullet = Prefab(pellet.gameObject); e.shootinterval = new Vector2(2, 3);
		enemies[5] = Prefab(e.gameObject);

		e = Enemy("Launcher", 2, deadeffect, damageeffect);
		e.Mtype = 3; e.Atype = 1; e.cooldowninterval = new Vector2(10, 20); e.noncoolinterval = new Vector2(15, 25);
		e.bullet = Prefab(missile.gameObject); e.shootinterval = new Vector2(3, 5);
		enemies[6] = Prefab(e.gameObject);

		e = Enemy("Miner", 2, deadeffect, damageeffect);
		e.Spawntype = 1; e.Mtype = 4; e.force = 1; e.walkinterval = new Vector2(10, 20);
		e.bullet = Prefab(mine.gameObject); e.shootinterval = new Vector2(3, 4);
		enemies[7] = Prefab(e.gameObject);

		e = Enemy("Rocketeer", 3, deadeffect, damageeffect);
		e.force = 0.4f; e.Elife = 150; e.dropcoins = true;
		e.bullet = Prefab(rocket.gameObject); e.shootinterval = new Vector2(4, 6);
		enemies[8] = Prefab(e.gameObject);

		e = Enemy("Spinner", 2, deadeffect, damageeffect);
		e.Spawntype = 2; e.Mtype = 2; e.Elife = 60; e.dropcoins = true;
		e.bullet = Prefab(spinshot.gameObject); e.shootinterval = new Vector2(0.5f, 1);
		enemies[9] = Prefab(e.gameObject);

		e = Enemy("Swarmer", 1, deadeffect, damageeffect);
		e.Spawntype = 1; e.force = 1.5f; e.rotatespeed = 5;
		e.bullet = Prefab(needle.gameObject); e.shootinterval = new Vector2(5, 8);
		enemies[10] = Prefab(e.gameObject);

		e = Enemy("Walker", 4, deadeffect, damageeffect);
		e.Spawntype = 1; e.Mtype = 4; e.force = 0.8f; e.walkinterval = new Vector2(15, 25); e.dropcoins = true;
		e.shootinterval = new Vector2(4, 6);
		Turret(e, Laser("HeavyLaser"), WarningLine());
		enemies[11] = Prefab(e.gameObject);
		game.enemy = enemies;

		// Ships: 0 to 29 by playerid, and the menu demo's.
		GameObject skillpickup = Pickup("SkillPickup", "skill", 1.5f);
		GameObject skilleffect = Effect("SkillEffect", 1);
		BulletScript playershot = Bullet("PlayerShot", 0, 0.15f, 20);
		playershot.Sforce = 60;
		playershot.thishitbullet = true;
		GameObject playershotprefab = Prefab(playershot.gameObject);
		BulletScript bomb = Bullet("Bomb", 0, 1, 15);
		bomb.GetComponent<CircleCollider2D>().radius = 1;
		bomb.damage = 2;
		bomb.Dtype = 1;
		GameObject bombprefab = Prefab(bomb.gameObject);
		BulletScript nova = Bullet("Nova", 0, 0.5f, 10);
		nova.Mtype = 2;
		nova.movescale = new Vector2(3, 3);
		nova.Dtype = 1;
		GameObject novaprefab = Prefab(nova.gameObject);
		Sprite[] clock = new Sprite[25];
		for (int i = 0; i < clock.Length; i++) clock[i] = new Sprite("clock " + i);

		game.player = new GameObject[30];
		for (int i = 0; i <= 30; i++)
		{
			bool fake = i == 30;
			GameObject go = Obj(fake ? "DemoShip" : "Ship" + (i + 1), "Player", null, 0.5f);
			Look(go, fake ? "ship 1" : "ship " + (i + 1));
			go.AddComponent<Rigidbody2D>().drag = 2;
			go.AddComponent<CircleCollider2D>();
			PlayerScript ship = go.AddComponent<PlayerScript>();
			ship.playerid = fake ? 0 : i;
			ship.fakeplayer = fake;
			ship.joystickcontrol = i % 2 == 1;
			ship.color = new[] { Color.white, Color.red, Color.white, Color.red };
			ship.force = 100;
			ship.tex = Textures("ship texture", "damage flash", "control pad", "joystick");
			ship.doubleclickinterval = 2;
			ship.invertenergym = 10;
			ship.clocktex = clock;
			ship.invertaddrate = 1;
			ship.invertenergyaddkill = 2;
			ship.invertdecreaserate = 3;
			ship.skillpickup = skillpickup;
			ship.skilleffect = skilleffect;
			ship.shootinterval = 1;
			ship.playerbullet = i == 11 ? bombprefab : i == 18 || i == 26 || i == 27 || i == 29 ? playershotprefab : null;
			ship.playerskillbullet = i == 18 ? novaprefab : null;
			hpScript life = go.AddComponent<hpScript>();
			life.fakeplayer = fake;
			life.hp = life.mhp = 5;
			life.deadeffect = deadeffect;
			life.damageeffect = damageeffect;
			if (fake) game.fakeplayer = Prefab(go);
			else game.player[i] = Prefab(go);
		}

		sounds[0].Play();
	}
}
