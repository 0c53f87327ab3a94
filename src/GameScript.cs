/*
 * Runs a play session: it holds the built-in level table, starts a timed level, an endless run or
 * a demo game, and drives spawning, the timer GUI and the end of a game from Update. StartGame or
 * StartFakeGame creates the player and a parent object that holds every spawned enemy, coin and
 * heart, then sets the mode in leveling. Update then checks timers each frame and starts the
 * Spawner, DetailSpawner, SpawnCoin and SpawnHeart coroutines. A real game runs with
 * Time.timeScale at timescaleconstant, so table lengths and delays are multiplied by it and shown
 * seconds are divided by it. EndGame or EndFakeGame resets the scale, sets leveling to 0 so spawn
 * loops stop, and destroys the spawn parent.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

public class GameScript : MonoBehaviour {

	public int playerid;
	public int level;

	// Level
	public string[] leveldata;
	/// <summary>
	/// Level lengths in seconds at normal speed, indexed like leveldata; Totaltime multiplies an
	/// entry by timescaleconstant before it is compared with Time.time.
	/// </summary>
	public float[] leveltimes;

	/// <summary>
	/// Indexed by the level group set in levelname, so it needs at least as many entries as there
	/// are groups.
	/// </summary>
	public Color[] levelcolor;
	public GameObject[] enemy;
	public GameObject[] player;
	public GameObject fakeplayer;
	public GameObject emptyEnemy;

	public float distance;
	public GUIStyle[] GUIstyle;
	public Texture[] tex;
	public GameObject coinobj;
	public GameObject coineffect;
	public GameObject enemycoineffect;
	public GameObject heartobj;
	public GameObject hearteffect;
	public GameObject endgameeffectwin;
	public GameObject endgameeffectloss;
	public GameObject startgameeffect;
	public GameObject effectendlessnewrecord;

	//	#track
	[HideInInspector]
	public float leveltimer;
	/// <summary>
	/// Length of the current normal level in scaled seconds. leveltimer is its end time in
	/// Time.time, or the start time in endless mode.
	/// </summary>
	private float leveltime;
	/// <summary>
	/// Time.time at which Update starts the next spawn group; -1 means no group is left.
	/// </summary>
	private float spawntimer;
	private Vector4[] levelspawndata; // time id amount interval
	/// <summary>
	/// Index of the next group in levelspawndata; SpawnNew advances it.
	/// </summary>
	private int leveltimecounter;
	private int levelgroupname;
	private int levelgrouplv;

	// #fake-game
	private float fakespawntimer;
	/// <summary>
	/// Start overwrites this with 3, so the demo spawns every 3 to 4.5 seconds.
	/// </summary>
	private float fakespawninterval = 1;

	private int GUIstate;
	/// <summary>
	/// Mode switch read by Update and the spawn loops: 0 idle, 1 real game, 2 demo game.
	/// </summary>
	private int leveling;
	private GameObject spawner;
	[HideInInspector]
	public GameObject spawnparent;

	//	#player
	[HideInInspector]
	public GameObject playerobj;

	//	#time-count
	private GameObject GUIleveltimer;
	private GameObject GUIleveltimerword;
	private GameObject GUILevelShow;

	[HideInInspector]
	public int timescalefactor;
	/// <summary>
	/// Game speed multiplier used during a real game; dividing scaled time by it gives seconds at
	/// normal speed.
	/// </summary>
	private int timescaleconstant = 5;

	//	#gui-lastCounter
	private GameObject guiLastCounter;
	/// <summary>
	/// Earliest Time.time at which the last-count display may update again.
	/// </summary>
	private float lastcountertimer;

	/// <summary>
	/// Time.time at which the current endless stage began; Update moves it forward by
	/// endlessleveltime at each stage change.
	/// </summary>
	private float endlesstimeroffset;
	private float endlessleveltime;

	// #extra-spawn
	private float coinspawntimer;

	// #endless-time-fix
	private int[] endlesslevelfix;

	public void Start () { 
		leveltimes = new float[300];
		leveldata = new string[300];
		int counter = -1;

		// #endless-time-fix
		counter = -1;
		// Indexed by -level in endless mode; each entry is the exclusive upper bound for the
		// random enemy id, and the last entry is used for every stage past the end.
		endlesslevelfix = new int[12]; 
		endlesslevelfix[++counter] = 0; 
		endlesslevelfix[++counter] = 1; 
		endlesslevelfix[++counter] = 2; 
		endlesslevelfix[++counter] = 3; 
		endlesslevelfix[++counter] = 5; 
		endlesslevelfix[++counter] = 6; 
		endlesslevelfix[++counter] = 7; 
		endlesslevelfix[++counter] = 8; 
		endlesslevelfix[++counter] = 9; 
		endlesslevelfix[++counter] = 10; 
		endlesslevelfix[++counter] = 11; 
		endlesslevelfix[++counter] = 12;

		// Each row is a level: its length, then spawn groups split by '/' with fields
		// "delay,id,amount,interval". Example: "0,0,3,5/10,0,5,4" gives a group of three id-0
		// enemies 5 seconds apart, then, about 10 seconds later, five id-0 enemies 4 seconds
		// apart.
		counter = -1;
		leveltimes[++counter] = 20;	leveldata[counter] = "0,0,3,5/10,0,5,4";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,0,3,0/10,0,5,3";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,3,1,0/5,3,2,0/5,0,3,5";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,0,5,3/10,3,5,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,3,4,0/8,0,4,3/5,3,4,5/5,0,5,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,0,8,3/10,3,5,3";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,1,3,5/10,1,3,4";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,1,4,5/10,0,3,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,1,4,0/5,0,5,5/15,1,3,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,1,5,5/0,3,5,6/15,0,3,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,1,5,4/10,1,5,4";
		leveltimes[++counter] = 30;	leveldata[counter] = "0,1,2,0/5,1,2,0/0,0,2,0/5,3,1,0/0,1,1,0/0,0,3,0/5,1,3,0/5,1,3,0/5,3,3,1";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,2,3,6/15,2,3,5";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,2,3,5/5,0,3,5/10,2,1,0";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,2,3,5/5,3,3,3/9,2,2,2";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,2,5,5/0,0,3,3/10,3,3,5/20,0,3,3";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,2,2,0/5,2,2,0/5,1,1,0/5,2,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,1,3,5/5,2,2,0/10,2,2,0/5,1,2,2";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,4,1,0/5,4,10,1.5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,3,3,0/3,4,8,3/10,0,5,2";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,4,4,2/5,0,3,5/5,1,4,5/5,2,4,5/5,4,3,0";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,5,3,8/10,5,3,3";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,5,3,5/0,0,3,3/10,1,2,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,5,5,3/3,0,5,4/12,2,3,4/0,5,3,4";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,5,4,0/5,1,4,4/5,5,3,0/5,0,4,4";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,2,2,0/0,5,6,4/5,3,3,5/5,4,3,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,5,3,0/0,0,3,0/5,5,3,0/5,3,6,3/10,5,3,2";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,1,2,2/0,5,4,3/5,0,4,3/10,5,3,0/5,0,3,3/0,3,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,3,15,3/0,5,15,2";
		leveltimes[++counter] = 30;	leveldata[counter] = "0,0,5,3/5,5,8,3/0,0,3,3/5,3,5,3/0,0,3,3/5,3,3,3/0,0,3,3/5,1,3,3/5,5,4,0";

		leveltimes[++counter] = 20;	leveldata[counter] = "0,6,3,6/10,6,2,4";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,6,2,0/5,0,4,3/5,6,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,6,2,0/0,3,2,0/5,0,3,3/10,6,3,4/0,0,3,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,1,3,0/5,6,5,4/10,6,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,6,5,5/5,1,2,0/5,0,2,0/5,1,2,0/5,3,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,3,4,0/3,6,3,3/7,3,4,0/3,5,5,4/7,3,2,0/5,6,3,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,2,2,0/5,6,2,8/5,2,3,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,6,5,5/15,5,5,3/0,2,3,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,6,5,5/0,1,5,5/10,2,3,5/0,0,3,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,5,4,0/3,5,3,0/5,5,3,0/5,6,4,0/5,5,5,3/5,6,5,0";
		leveltimes[++counter] = 30;	leveldata[counter] = "0,5,6,3/5,6,2,1/5,1,2,1/5,2,3,5/5,0,5,4/5,6,5,4";
		leveltimes[++counter] = 30;	leveldata[counter] = "0,5,3,5/0,1,5,15/0,2,5,15/0,3,5,15/0,4,5,15/0,6,5,15";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,7,3,6/10,7,3,4";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,0,5,3/10,7,2,4";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,0,6,4/10,7,2,5/5,3,3,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,1,5,5/5,7,2,8/5,1,3,5/5,7,2,4";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,7,3,5/5,0,5,3/5,1,5,3/5,0,3,3/5,7,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,3,4,0/5,7,3,10/5,3,4,0/5,3,4,0/5,3,5,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,7,1,0/0,2,5,5/5,4,5,5/10,7,3,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,2,3,0/5,7,2,0/5,0,3,0/5,1,3,5/0,7,3,5/5,2,3,3";
		leveltimes[++counter] = 30; leveldata[counter] = "0,5,3,0/5,7,3,3/5,0,3,3/5,5,4,0/5,2,2,0/5,7,3,3/0,5,3,3";
		leveltimes[++counter] = 30; leveldata[counter] = "0,5,2,0/0,7,2,0/5,6,3,5/5,0,3,5/5,5,3,0/5,3,3,3/5,7,3,3";
		leveltimes[++counter] = 30; leveldata[counter] = "0,6,5,2/5,5,3,0/5,6,6,3/5,7,3,4/10,2,3,0";
		leveltimes[++counter] = 30; leveldata[counter] = "0,7,2,0/5,6,2,0/5,5,2,0/0,4,2,0/5,3,2,0/5,2,3,0/5,1,3,0/0,0,3,0";

		leveltimes[++counter] = 20;	leveldata[counter] = "0,8,3,5/10,8,3,4";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,8,5,4/10,0,5,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,0,3,0/5,8,3,5/5,5,3,3/5,0,3,5/5,8,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,8,5,5/5,1,2,0/5,1,2,0/5,1,2,0/5,6,3,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,6,3,0/5,8,2,0/5,0,3,3/5,1,3,5/5,8,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,6,5,5/0,8,5,5/10,1,5,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,5,3,0/5,8,3,0/5,5,3,0/5,0,5,3/5,8,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,5,7,3/0,6,3,3/10,8,4,2/10,5,5,3/0,0,3,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,8,3,0/5,8,10,2";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,6,3,3/5,7,3,3/5,5,2,4/5,8,4,4/5,3,4,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,7,4,4/5,8,4,4/5,3,5,0/5,8,4,4/5,0,3,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,8,3,0/5,2,3,6/5,8,2,0/5,8,3,0/5,2,1,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,2,3,0/5,1,2,0/5,8,3,5/5,2,3,5/5,8,3,3";
		leveltimes[++counter] = 30; leveldata[counter] = "0,2,1,0/5,2,2,0/5,2,3,0/5,2,4,0/5,2,5,0/5,3,6,0";
		leveltimes[++counter] = 30; leveldata[counter] = "0,3,4,0/5,8,3,4/5,2,5,3/5,6,5,3/5,7,3,5/5,4,3,1";

		leveltimes[++counter] = 20;	leveldata[counter] = "0,9,2,5/10,9,3,4";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,0,3,5/5,9,3,4/5,0,3,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,9,3,1/5,0,5,3/5,9,4,4/5,3,2,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,0,3,3/5,9,4,5/5,6,4,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,6,3,1/5,0,4,1/5,9,4,5/5,3,3,2";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,3,5,1/5,6,3,1/5,9,2,0/5,9,2,0/5,9,2,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,9,3,0/5,1,4,5/5,9,3,0/5,6,2,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,5,3,1/0,9,2,1/5,9,3,3/5,1,5,4/5,5,3,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,1,4,1/5,5,4,1/0,9,4,3/5,1,3,1/5,6,2,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,8,2,0/5,9,5,4/5,6,2,5/5,1,3,5";
		leveltimes[++counter] = 25; leveldata[counter] = "0,7,3,8/0,8,3,8/0,9,5,5";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,7,3,3/5,9,3,5/5,1,3,5/5,0,3,3/5,5,3,3";
		leveltimes[++counter] = 30; leveldata[counter] = "0,2,5,5/0,9,6,4/20,4,4,0/0,9,3,2";
		leveltimes[++counter] = 30; leveldata[counter] = "0,2,3,0/5,6,2,0/5,7,2,0/5,9,5,3/5,2,5,4";
		leveltimes[++counter] = 35; leveldata[counter] = "0,9,1,0/3,9,2,0/5,9,3,0/5,9,4,1/5,9,5,1/5,9,6,1/5,9,7,1";

		leveltimes[++counter] = 20;	leveldata[counter] = "0,10,3,0/5,10,8,3/5,10,5,2";
		leveltimes[++counter] = 20;	leveldata[counter] = "0,10,5,1/0,10,6,4/5,0,3,3/5,3,5,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,10,10,3/5,10,3,1/5,0,3,3/0,10,3,3/5,3,4,0/5,0,3,4";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,10,10,3/5,0,5,2/5,6,2,0/5,10,5,2/3,0,3,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,10,10,2.5/5,6,2,0/5,0,5,0/10,6,3,0/0,10,3,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,10,10,2.5/5,6,3,5/5,0,5,4/5,10,5,3/5,1,3,3";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,5,5,0/0,10,10,2.5/5,5,10,3/10,10,5,2/5,5,4,0";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,1,5,2/5,5,5,2/5,10,10,3/5,1,3,4/5,5,3,2/0,10,3,2";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,6,3,5/5,10,5,3/5,1,3,4/0,6,3,5/5,10,5,2/5,1,2,0";
		leveltimes[++counter] = 30; leveldata[counter] = "0,8,2,0/0,10,3,2/5,0,8,2/5,0,8,2/5,10,7,2/5,0,8,2";
		leveltimes[++counter] = 30; leveldata[counter] = "0,10,10,2.5/0,7,3,5/5,1,5,3/5,5,3,0/5,8,2,2/5,10,10,1";
		leveltimes[++counter] = 30; leveldata[counter] = "0,10,10,2.5/5,7,4,3/5,3,6,1/5,8,3,5/5,9,5,3";
		leveltimes[++counter] = 30; leveldata[counter] = "0,2,3,3/0,10,3,3/5,10,8,3/0,2,5,3/10,4,5,3/5,10,8,2";
		leveltimes[++counter] = 30; leveldata[counter] = "0,9,3,3/0,10,15,2/5,9,8,3/5,2,7,4";
		leveltimes[++counter] = 45; leveldata[counter] = "0,10,20,2/4,9,2,10/4,8,2,9/4,7,2,8/4,6,2,7/4,5,3,6/4,4,4,5/4,3,5,4/4,2,6,3/4,1,7,2/4,1,8,1";

		leveltimes[++counter] = 20;	leveldata[counter] = "0,11,4,3/10,11,8,2";
		leveltimes[++counter] = 25;	leveldata[counter] = "0,11,7,3/5,0,4,0/5,11,3,5";
		leveltimes[++counter] = 30; leveldata[counter] = "0,11,2,0/0,3,10,3/5,11,2,0/5,11,2,0";
		leveltimes[++counter] = 30; leveldata[counter] = "0,10,6,5/0,11,4,0/5,0,7,4/5,11,4,0/5,11,3,5/0,0,5,3";
		leveltimes[++counter] = 30; leveldata[counter] = "0,10,10,3/0,11,10,3/10,0,7,3/5,3,7,3";
		leveltimes[++counter] = 35; leveldata[counter] = "0,11,2,0/5,11,3,0/5,11,4,0/5,11,5,0/5,11,6,2/10,11,7,2";
		leveltimes[++counter] = 35; leveldata[counter] = "0,1,3,0/5,11,4,0/5,10,7,2/5,1,3,0/5,11,6,2/5,1,3,3";
		leveltimes[++counter] = 35; leveldata[counter] = "0,5,7,5/0,10,10,3/5,11,6,2/5,1,5,3/5,0,3,4/5,6,5,4";
		leveltimes[++counter] = 35; leveldata[counter] = "0,6,2,0/0,11,4,0/5,5,7,2/5,1,3,0/5,11,3,4/5,6,3,4/10,10,10,1/0,11,3,4";
		leveltimes[++counter] = 35; leveldata[counter] = "0,4,5,2/5,3,5,2/0,11,6,2/0,10,7,2/10,7,3,4/5,8,3,4/5,11,8,2/5,0,3,3";
		leveltimes[++counter] = 35; leveldata[counter] = "0,7,2,2/0,10,5,1/5,11,4,0/5,8,3,3/5,1,3,3/0,10,5,1/5,11,4,0/5,7,4,3/5,10,5,1";
		leveltimes[++counter] = 35; leveldata[counter] = "0,10,5,1/0,11,8,0/5,6,7,5/15,1,3,4";
		leveltimes[++counter] = 40; leveldata[counter] = "0,2,3,4/0,11,8,2/5,4,5,3/5,2,7,4/10,11,4,0/5,11,4,0/5,2,3,4/5,4,3,0";
		leveltimes[++counter] = 40; leveldata[counter] = "0,5,4,0/0,9,3,5/0,11,5,2/10,0,5,3/5,6,5,4/5,9,2,0/5,11,4,0/10,0,3,3";
		leveltimes[++counter] = 45; leveldata[counter] = "0,10,12,4/0,5,5,2/5,11,4,0/0,1,5,3/5,2,5,3/5,7,3,3/0,8,3,3/5,9,3,3/0,3,5,3/5,4,5,3/10,11,8,2/5,9,3,5/5,7,3,3";

		// GameObject.Find returns null when a name is missing, so each of these objects must exist
		// in the scene or the .gameObject access throws.
		spawner = GameObject.Find("SpawnDirector").gameObject;
		GUIleveltimer = GameObject.Find("GUI-LevelTimer").gameObject;
		GUIleveltimerword = GameObject.Find("GUI-LevelTimerWord").gameObject;
		GUILevelShow = GameObject.Find("GUI-Level").gameObject;
		guiLastCounter = GameObject.Find("GUI-LastCounter").gameObject;

		// The int overload gives 25 to 49. The timer is set here and not in StartGame, so the
		// first coin of a later game can appear sooner.
		coinspawntimer = Time.time + Random.Range(25,50);
		fakespawninterval = 3;
	}


	public void Update () {
		
		// A pause sets timeScale to 0; skipping that case keeps the last running speed in
		// timescaleconstant-style whole numbers.
		if (Time.timeScale != 0)
			timescalefactor = (int)Time.timeScale;

		
		if (leveling == 1) {
			if (level >= 0) {	// normal stage
				((TextMesh)GUILevelShow.GetComponent(typeof(TextMesh))).text = "Lab " + (levelgroupname+1) + "." + (levelgrouplv+1);
				// Remaining fraction scaled to a bar width of 15. With leveltime 100, after 50
				// scaled seconds: 50/100*15 = 7.5.
				float amt = (leveltimer-Time.time) / leveltime * 15;
				GUIleveltimer.transform.localScale = new Vector3(amt,GUIleveltimer.transform.localScale.y,GUIleveltimer.transform.localScale.z);
				((TextMesh)GUIleveltimerword.GetComponent(typeof(TextMesh))).text = "" + Mathf.Ceil((leveltimer-Time.time)/timescaleconstant);

				// The -1 check stops spawning once SpawnNew has used up every group.
				if (Time.time > spawntimer && spawntimer != -1) {
					SpawnNew();
				}

				// Fires when the remaining time reaches zero; EndGame sets leveling to 0 before
				// yielding, which stops this branch from firing again.
				if ((leveltimer-Time.time) / leveltime <= 0) {
					gameObject.SendMessage("EndGame",1);	// 0:死 1:赢 2:输
				}
			} else {	// endless stage
				((TextMesh)GUILevelShow.GetComponent(typeof(TextMesh))).text = "Endless Lab " + (0-level);

				// The bar fills from 0 to 15 over each endless stage of endlessleveltime scaled
				// seconds.
				float amt = (Time.time-endlesstimeroffset) / endlessleveltime * 15;
				GUIleveltimer.transform.localScale = new Vector3(amt,GUIleveltimer.transform.localScale.y,GUIleveltimer.transform.localScale.z);
				((TextMesh)GUIleveltimerword.GetComponent(typeof(TextMesh))).text = "" + Mathf.Ceil((Time.time-leveltimer)/timescaleconstant);

				// Every 50 scaled seconds level drops by one, making the stage number shown as
				// 0-level one higher, and a heart is spawned.
				if (Time.time-endlesstimeroffset >= endlessleveltime) {
					level -= 1;
					endlesstimeroffset += endlessleveltime;

					StartCoroutine (SpawnHeart ());
				}

				if (Time.time > spawntimer && spawntimer != -1) {
					int min = 0;
					int max;
					int amount;
					float interval;

					// Past the end of endlesslevelfix, enemy ids stay capped and extra raises the
					// group size. At -level 14: extra is 0, 1 or 2, and amount is 3 up to 4+extra.
					if (-level >= endlesslevelfix.Length) {
						int extra = Random.Range(0,-level-endlesslevelfix.Length+1);
						max = endlesslevelfix[endlesslevelfix.Length - 1];
						amount = Random.Range(3,5+extra);
					} else {
						max = endlesslevelfix[-level];
						amount = Random.Range(3,5);
					}
					// This is the int overload of Random.Range, so interval is only 2 or 3.
					interval = Random.Range(2,4);

					EndlessSpawnNew(min,max,amount,interval);
				}
			}

			// Last count
			if (Time.time + 50 > leveltimer && Time.time < leveltimer) {
				// Within the last 50 scaled seconds of a normal level, this shows the remaining
				// seconds once every 5 scaled seconds and pulses them.
				if (Time.time > lastcountertimer) {
					lastcountertimer = Time.time + 5;
					((TextMesh)guiLastCounter.GetComponent(typeof(TextMesh))).text = "" + Mathf.Ceil((leveltimer-Time.time)/timescaleconstant);

					StartCoroutine (lerpcounter ());
				}
			} else if (Time.time >= leveltimer && Time.time > lastcountertimer) {
				// Counts up instead once leveltimer has passed, as it does from the start of an
				// endless run. It checks every 50 scaled seconds and shows only when more than 25
				// have elapsed. At 50.5 elapsed: Ceil(10.1)-1 = 10.
				lastcountertimer = Time.time + 50;

				if (Time.time - leveltimer > 25) {
					((TextMesh)guiLastCounter.GetComponent(typeof(TextMesh))).text = "" + (Mathf.Ceil((Time.time-leveltimer)/timescaleconstant) - 1);

					StartCoroutine (lerpcounter ());
				}
			}

			// coin spawn
			if (Time.time > coinspawntimer) {
				// Later coins come every 50 to 99 scaled seconds.
				coinspawntimer = Time.time + Random.Range(50,100);

				StartCoroutine (SpawnCoin ());
			}
		} else if (leveling == 2) {
			if (Time.time > fakespawntimer) {
				// The wait is the base interval times 1 to 1.5.
				fakespawntimer = Time.time + fakespawninterval * Random.Range (1f,1.5f);
				Spawn (Random.Range (0, enemy.Length));
			}
		}
	}

	public void OnGUI () {
		
	}

	/// <summary>
	/// Grows the last-count text toward scale 5 while fading it for 40 frames, then hides it. At 60
	/// fps with timeScale 5, deltaTime is about 0.083, so the first frame gives size 0.42 and alpha
	/// 0.92.
	/// </summary>
	public IEnumerator lerpcounter () {
		int counter = 0;
		float size = 0;

		while (counter < 40) {
			size = Mathf.Lerp (size, 5, Time.deltaTime);

			float alpha;

			alpha = (5 - size) / 5;

			Color color;
			color = ((TextMesh)guiLastCounter.GetComponent(typeof(TextMesh))).color;
			color.a = alpha;

			((TextMesh)guiLastCounter.GetComponent(typeof(TextMesh))).color = color;
			
			guiLastCounter.transform.localScale = new Vector3 (size, size , size);
			
			yield return null;
			counter ++;
		}

		Color color2;
		color2 = ((TextMesh)guiLastCounter.GetComponent(typeof(TextMesh))).color;
		color2.a = 0;
		((TextMesh)guiLastCounter.GetComponent(typeof(TextMesh))).color = color2;

	}

	/// <summary>
	/// Begins a real game; nlevel of 0 or more indexes the level table, and a negative value starts
	/// endless mode.
	/// </summary>
	public void StartGame (int nlevel) {

		// 开启一场的时候就要给下一场视频按钮的值减1，这样可以使得有限的视频观看积累在最后一场游戏中。保证玩家如果想看视频，那么依然要继续玩下去。
		PlayerPrefs.SetInt ("Nextvideo",PlayerPrefs.GetInt("Nextvideo")-1);

		// Clears any running demo game and its spawn parent before new objects are created.
		gameObject.SendMessage ("EndFakeGame");

		Instantiate(startgameeffect,Vector3.zero,Quaternion.identity);

		// From here Time.time runs at timescaleconstant times normal speed, which every timer
		// below assumes.
		Time.timeScale = timescaleconstant; 
		leveltimecounter = 0;
		timescalefactor = (int)Time.timeScale;
		level = nlevel;

		// level must be set before Copydata and Totaltime read the table row.
		if (level >= 0) {
			Copydata(level);
			Totaltime(level);

			leveltimer = Time.time + leveltime;
		} else {
			endlessleveltime = 50;
			endlesstimeroffset = Time.time;

			// In endless mode leveltimer is the start time, so elapsed seconds are
			// (Time.time-leveltimer)/timescaleconstant.
			leveltimer = Time.time;
		}

		// Enemies, coins and hearts are parented to this object, so destroying it clears them all
		// at once.
		spawnparent = Instantiate(emptyEnemy,Vector3.zero,Quaternion.identity);
		spawnparent.gameObject.name = "EmptyEnemy";

		// characterid from StartScript indexes the player prefab array.
		playerid = ((StartScript)GetComponent(typeof(StartScript))).characterid;
		playerobj = Instantiate(player[playerid],Vector3.zero,Quaternion.identity);
		playerobj.gameObject.name = "Player";

		SendMessage ("UpdateHealthm",((hpScript)playerobj.gameObject.GetComponent(typeof(hpScript))).mhp);

		// The first group starts 2 seconds after the game begins: 10 scaled seconds.
		spawntimer = Time.time + 2*timescaleconstant;

		// Turns on the real-game branch of Update.
		leveling = 1;
	}

	/// <summary>
	/// Starts the demo game at normal speed. Update then spawns random enemies while the GUI shows
	/// fixed placeholder values.
	/// </summary>
	public void StartFakeGame () {
		Time.timeScale = 1;
		spawnparent = Instantiate(emptyEnemy,Vector3.zero,Quaternion.identity);
		spawnparent.gameObject.name = "EmptyEnemy";

		playerobj = Instantiate(fakeplayer,Vector3.zero,Quaternion.identity);
		playerobj.gameObject.name = "Player";
		// The demo player sits under spawnparent, so EndFakeGame's single Destroy also removes it.
		playerobj.transform.parent = spawnparent.transform;

		SendMessage ("UpdateHealthm",((hpScript)playerobj.gameObject.GetComponent(typeof(hpScript))).mhp);

		fakespawntimer = Time.time + fakespawninterval;

		((TextMesh)GUILevelShow.GetComponent(typeof(TextMesh))).text = "lab 0.0";

		float amt = 15;
		GUIleveltimer.transform.localScale = new Vector3(amt,GUIleveltimer.transform.localScale.y,GUIleveltimer.transform.localScale.z);
		((TextMesh)GUIleveltimerword.GetComponent(typeof(TextMesh))).text = "30";

		leveling = 2;
	}

	/// <summary>
	/// Stops the demo and resets the time scale. Destroying spawnparent removes its enemies and the
	/// demo player.
	/// </summary>
	public void EndFakeGame () {
		leveling = 0;
		Time.timeScale = 1;
		timescalefactor = (int)Time.timeScale;
		Destroy(spawnparent);
	}

	/// <summary>
	/// Ends a real game with type 0 for dead, 1 for win or 2 for loss. After the win or loss effect
	/// it waits 3 seconds at normal speed, then reports the result.
	/// </summary>
	public IEnumerator EndGame (int type) {
		leveling = 0;
		Time.timeScale = 1;
		timescalefactor = (int)Time.timeScale;

		// Stopping by name works because both spawn coroutines were started with their string
		// names.
		StopCoroutine ("Spawner");
		StopCoroutine ("DetailSpawner");

		switch (type) {
			case 0: // dead
				Destroy (playerobj);
				break;
			case 1: // win
				Instantiate(endgameeffectwin,new Vector3(0,0,0),Quaternion.identity);
				// The hp is read before the player is destroyed, because it is passed on to
				// WinGame.
				int temphp = ((hpScript)playerobj.GetComponent(typeof(hpScript))).hp;

				Destroy (playerobj);
				yield return new WaitForSeconds (3f);
				
				gameObject.SendMessage ("WinGame",temphp);
				break;
			case 2: // lose
				Instantiate(endgameeffectloss,new Vector3(0,0,0),Quaternion.identity);
				// A new-record effect appears only in endless mode, when elapsed seconds beat
				// StartScript's endlesshighscore.
				if (((StartScript)GetComponent(typeof(StartScript))).endlesshighscore < (Time.time-leveltimer)/timescaleconstant && level < 0)
					Instantiate(effectendlessnewrecord,new Vector3(0,1,0),Quaternion.identity);

				// The fraction of the level time still left, which GameOver passes on.
				float per = (leveltimer-Time.time) / leveltime;

				Destroy (playerobj);
				yield return new WaitForSeconds (3f);
				gameObject.SendMessage ("GameOver",per);
				break;
		}

		// Runs after every case, so GUI-Invert must exist in the scene.
		GameObject.Find("GUI-Invert").gameObject.transform.localScale = new Vector3 (0,0,0);
		Destroy(spawnparent);
	}

	/// <summary>
	/// Starts the current group, then sets the time for the next group. A group's first field is a
	/// delay from the previous group, not an absolute time.
	/// </summary>
	public void SpawnNew () {
		StartCoroutine ("Spawner",leveltimecounter);

		leveltimecounter++;
		if (leveltimecounter < levelspawndata.Length) {
			// Delay times timescaleconstant, varied by plus or minus 30%. A delay of 10 gives 35
			// to 65 scaled seconds.
			spawntimer = Time.time + levelspawndata[leveltimecounter].x*timescaleconstant * Random.Range(0.7f,1.3f);
		} else
			spawntimer=-1;

	}

	/// <summary>
	/// Starts one random endless group, then waits 25 to 30 scaled seconds before the next one.
	/// </summary>
	public void EndlessSpawnNew (int min,int max,int amount,float interval) { 
		// The int Random.Range excludes max, so the id is at most max-1. Id, amount and interval
		// are packed into a Vector3 because StartCoroutine by name takes one argument.
		StartCoroutine ("DetailSpawner",new Vector3(Random.Range(min,max),amount,interval));

		spawntimer = Time.time + Random.Range(25f,30f);
	}

	/// <summary>
	/// Places a heart at a random point and angle, then grows its x and y scale toward 0.2 over 30
	/// frames before snapping to 0.2.
	/// </summary>
	public IEnumerator SpawnHeart () {
		GameObject heart = Instantiate(heartobj,new Vector3(Random.Range(-2.5f,2.5f),Random.Range(-4.5f,4.5f),-1),Quaternion.identity);

		Quaternion rotation = heart.transform.localRotation;
		Vector3 euler = rotation.eulerAngles;
		euler.z = Random.Range(0,360);
		rotation.eulerAngles = euler;
		heart.transform.localRotation = rotation;

		heart.transform.parent = spawnparent.transform;
		float size = 0;
		Vector3 scale;
		
		for(int i=0;i<30;i++) {
			// The heart can be destroyed while it grows; Unity's null check on destroyed objects
			// ends the loop.
			if(heart == null) {
				break;
			}
			
			scale = heart.transform.localScale;
			scale.x = size;
			scale.y = size;
			heart.transform.localScale = scale;
			size = Mathf.Lerp(size,0.2f,Time.deltaTime*2);
			yield return null;
		}

		if (heart != null) {
			size = 0.2f;
			scale = heart.transform.localScale;
			scale.x = size;
			scale.y = size;
			heart.transform.localScale = scale;
		}
	}

	/// <summary>
	/// Same growth pattern as SpawnHeart, with a wider area and a final scale of 0.08.
	/// </summary>
	public IEnumerator SpawnCoin () {
		GameObject coin = Instantiate(coinobj,new Vector3(Random.Range(-3f,3f),Random.Range(-5f,5f),-1),Quaternion.identity);
		
		Quaternion rotation = coin.transform.localRotation;
		Vector3 euler = rotation.eulerAngles;
		euler.z = Random.Range(0,360);
		rotation.eulerAngles = euler;
		coin.transform.localRotation = rotation;
		
		coin.transform.parent = spawnparent.transform;
		float size = 0;
		Vector3 scale;
		
		for(int i=0;i<30;i++) {
			if(coin == null) {
				break;
			}

			scale = coin.transform.localScale;
			scale.x = size;
			scale.y = size;
			coin.transform.localScale = scale;
			size = Mathf.Lerp(size,0.08f,Time.deltaTime*2);
			yield return null;
		}

		if (coin != null) {
			size = 0.08f;
			scale = coin.transform.localScale;
			scale.x = size;
			scale.y = size;
			coin.transform.localScale = scale;
		}
	}

	/// <summary>
	/// Spawns amount enemies of one id, waiting interval*timescaleconstant times 0.7 to 1.3 between
	/// them. It stops early once leveling leaves 1.
	/// </summary>
	public IEnumerator DetailSpawner (Vector3 data) {
		int id = (int)data.x;
		int amount = (int)data.y;
		float interval = data.z;

		for (int i = 0; i < amount; i++) {
			if (leveling == 1) {
				Spawn (id);
				yield return new WaitForSeconds (timescaleconstant * interval * Random.Range (0.7f, 1.3f));
			} else {
				break;
			}
		}
	}

	/// <summary>
	/// Spawns one level group: z enemies of id y, with w seconds (times timescaleconstant, varied
	/// by plus or minus 30%) between them. It stops early once leveling leaves 1.
	/// </summary>
	public IEnumerator Spawner (int counter) {

		for (int i=0; i < levelspawndata[counter].z ; i++) {
			if (leveling == 1) {
				Spawn ((int)levelspawndata [counter].y);
				yield return new WaitForSeconds (levelspawndata [counter].w * timescaleconstant * Random.Range (0.7f, 1.3f));
			} else {
				break;
			}
		}
	}

	/// <summary>
	/// Creates an enemy at the fixed point (100,100,0) with a random z rotation, under spawnparent.
	/// </summary>
	public void Spawn (int id) {
		GameObject enemyobj = Instantiate (enemy [id], new Vector3 (100, 100, 0), Quaternion.identity);
		enemyobj.transform.parent = spawnparent.transform;
		Quaternion rotation = enemyobj.transform.localRotation;
		Vector3 euler = rotation.eulerAngles;
		euler.z = Random.Range (0, 360);
		rotation.eulerAngles = euler;
		enemyobj.transform.localRotation = rotation;
	}



	/// <summary>
	/// Parses one row of leveldata into levelspawndata, with one Vector4 per '/'-separated group.
	/// </summary>
	public void Copydata (int level) {
		string[] data = leveldata[level].Split("/"[0]);
		levelspawndata = new Vector4[data.Length];

		for (int a=0;a < levelspawndata.Length;a++) {
			string[] fields = data[a].Split(","[0]);
			// Fields 0 and 3 are parsed as floats in the invariant culture, so "1.5" reads the
			// same in every locale. Fields 1 and 2 must be whole numbers or int.Parse throws.
			levelspawndata [a] = new Vector4 (float.Parse (fields[0], CultureInfo.InvariantCulture), int.Parse (fields[1]), int.Parse (fields[2]), float.Parse (fields[3], CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// Converts table seconds to scaled seconds: 20 becomes 100.
	/// </summary>
	public void Totaltime (int level) {
		leveltime = leveltimes [level] * timescaleconstant;
	}

	/// <summary>
	/// Passes the remaining-time fraction on to GameOver2 on this GameObject.
	/// </summary>
	public void GameOver (float per) {
		gameObject.SendMessage ("GameOver2",per);
	}

	/// <summary>
	/// x selects the level group and y the level within it. Both are shown 1-based as "Lab x.y",
	/// and x also picks the camera background color.
	/// </summary>
	public void levelname (Vector2 name) {
		levelgroupname = (int)name.x;
		levelgrouplv = (int)name.y;
		Camera.main.backgroundColor = levelcolor[levelgroupname];
	}
}
