/*
 * Runs the game's menu side with Unity's immediate-mode GUI: a logo cutscene, a handedness picker,
 * the main menu, the level list, the pause layer over play, the result screen and a character
 * gallery with a paid card draw. GUIstate chooses which screen OnGUI draws, and screens switch by
 * assigning it, usually together with Lerp coroutines that fade the alpha slots of the lerp array.
 * Start has to run first, because it sizes the per-level arrays from the world sizes, loads stars,
 * characters, coins, the endless best and audio settings from PlayerPrefs, and finds the scene
 * objects the screens animate. Play itself lives on a GameScript component on the same object,
 * reached through GetComponent and SendMessage. WinGame, GameOver2 and UpdateHealthm are the
 * public entry points that switch to the result screen and record progress. Every rect and font
 * size is multiplied by sr, so the layout is designed for an 800-pixel-wide screen.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections;

[System.Serializable]
public class StartScript : MonoBehaviour
{
	//settings and audio

	public string versioncode;

    /// <summary>
    /// Mute flags are stored as 0 or 1 so the toggles can flip them with 1 minus the value, and
    /// each one is saved under its own PlayerPrefs key.
    /// </summary>
    public int muteeffect = 0;
    public int mutemusic = 0;

    public AudioSource bgm;
    public AudioSource wingamesound;
    public AudioSource lossgamesound;
    public AudioSource buttonclick;
    public AudioSource drawcardsound;
	//game scene state

	public int GUIstate = 0;
    /// <summary>
    /// Styles are picked by fixed index everywhere in this class, and Start replaces the font size
    /// of the text-bearing entries with sr-scaled values.
    /// </summary>
    public GUIStyle[] GUIstyle;
    public Texture[] tex;
    public Color[] color;

	//level system

	public int[] level;

	/// <summary>
	/// leveltex is indexed by world and drawn as the intro card when a world's first level starts;
	/// leveltext holds the world headings in the level list.
	/// </summary>
	public Texture[] leveltex;
	public string[] leveltext;

	/// <summary>
	/// Both sets are indexed by a star count: the small set goes under played level tiles and the
	/// large set on the result screen.
	/// </summary>
	public Texture[] startex = new Texture[3];
    public Texture[] startex2 = new Texture[3];

    /// <summary>
    /// Progress for each level, indexed by global level number: -1 locked, 0 playable with no
    /// stars, 1 to 3 best stars. Start sizes it to leveltotal+1 so that WinGame can unlock the slot
    /// after the last level without going past the end.
    /// </summary>
    public int[] levelstar;
    /// <summary>
    /// levelrequirestar is the star total that opens a level, where 0 means no requirement;
    /// setlevelrequirestar fills only the index where each world ends.
    /// </summary>
    [HideInInspector]
    public int[] levelrequirestar;

    /// <summary>
    /// Set to 1 when the player picks left-handed and 0 for right. It moves the pause button and
    /// decides which half of the handedness preview grows.
    /// </summary>
    [HideInInspector]
    public int lefthander;

    public GameObject WinEffect;
    /// <summary>
    /// Price of one card draw on the character screen, checked against coins both when the button
    /// is tinted and when it is pressed.
    /// </summary>
    public int drawcost;
    public int drawcostnew;

    /// <summary>
    /// Saved under "Coin" by updatecoin; coinslerp is only the eased value that Showcoin displays.
    /// </summary>
    public int coins;
    private float coinslerp;
    
    public Texture[] charactertex;
    public Sprite[] charactersprite;
    public string[] charactername;
    public string[] characterdescription;
    /// <summary>
    /// Rarity of each character: 0 common, 1 rare, 2 legendary. A draw must match it, and it also
    /// picks the colour of the character's name.
    /// </summary>
    public int[] characterrare;
    /// <summary>
    /// The selected character, saved with the ownership list; WinGame raises the coin reward by 10%
    /// when it is 13.
    /// </summary>
    [HideInInspector]
    public int characterid;
    private float characterscrolly;
    private float characterscrollv;
    /// <summary>
    /// 1 for owned and 0 for not, one slot per character texture; Start reallocates it to that
    /// length before loading.
    /// </summary>
    public int[] characterown;

    public GameObject draweffectA;
    public GameObject draweffectB;

	[HideInInspector]
    public int endlesshighscore;

	//game systems
    private int cutsceneing;
    private float cutsceneoffset;

    /// <summary>
    /// Screen size is read once in Start, and sr = width / 800 scales everything, so later
    /// resolution changes are not followed.
    /// </summary>
    private float sw;
    private float sh;
    private float sr;

	/// <summary>
	/// Slot 0 controls main menu visibility, 1 level list visibility, 2 a second overlay on the
	/// list, 3 the result screen fade-in and 4 the handedness preview fade.
	/// </summary>
	private float [] lerp = new float[10];                                                           //animation lerp memory
	private float [] lerptarget =new float[10];

    /// <summary>
    /// The level list offset in GUI pixels and its per-frame velocity; Update applies friction to
    /// it and ShowLevel clamps the result.
    /// </summary>
    private float scrolly = 0;
    private float scrollyv =0;

    /// <summary>
    /// pausing is 0 while playing, 1 while the pause menu is open with time stopped, and 2 during
    /// Resume's countdown, when no pause button is drawn.
    /// </summary>
    [HideInInspector]
    public int pausing = 0;
    /// <summary>
    /// This frame's and last frame's pointer positions, with slot 0 holding the mouse or first
    /// touch. epos (-10,-10) means no contact, so a new press is mpos[0] set while lmpos[0] still
    /// equals epos.
    /// </summary>
    private Vector2[] mpos = new Vector2[10];
    private Vector2[] lmpos = new Vector2[10];

    private Vector2 epos = new Vector2(-10,-10);

    private GameObject CounterObj;

    /// <summary>
    /// Becomes 1 once a drag moves more than 0.1 px in a frame and is cleared on a fresh press, so
    /// level and Select buttons ignore the release that ends a scroll.
    /// </summary>
    private int scrolling = 0;
    /// <summary>
    /// The value GameOver2 receives, and 0 on a win; the result screen is tinted red whenever it is
    /// nonzero.
    /// </summary>
    private float leftpercentage =0;

    /// <summary>
    /// Starts at 100 on each result and eases toward leftpercentage*100, so the label 100 -
    /// showpercentage counts up from 0%.
    /// </summary>
    private float showpercentage = 0;
    private int lefthp = 0;
    /// <summary>
    /// World and level indexes of the finished level from getlevelname, shown 1-based on the result
    /// screen.
    /// </summary>
    private Vector2 levelnames;
    private float lefttime;
	[HideInInspector]
    public int coinsadded = 0;

    private float coinsaddedlerp;

    /// <summary>
    /// 1 when the win was the first on that level, which shows the "first won +20" line.
    /// </summary>
    private int newlevelunlocked;
    private int endlessnewrecord;

    private int leveltotal;

    /// <summary>
    /// -1 selects endless mode.
    /// </summary>
    private int levelnow;//levelnow=0 means lv1

    private float guirotation;

    /// <summary>
    /// Tutorial step counter: it is set to 4 when the first level starts, each click lowers it, and
    /// only the matching tutorialobj stays visible.
    /// </summary>
    private int tutorialing;
    /// <summary>
    /// Five slots with index 0 left empty, so entries line up with tutorial steps 1 to 4.
    /// </summary>
    private GameObject[] tutorialobj;

    /// <summary>
    /// World intro card state: 3 none, 2 waiting for the tutorial to finish, 1 card shown with the
    /// next click opening the ready screen, 0 card sliding away.
    /// </summary>
    [HideInInspector]
    public int newintroduction;
    private float newintroductionoffset;
    private int newintroductionnow;

    private GameObject drawbackground;
    private GameObject draweffect;
    private GameObject draweffect2;
    private GameObject draweffect3;
    private GameObject draweffect4;
    private GameObject drawplayer;
    private GameObject drawtabtodraw;
    private GameObject drawnew;
    private GameObject drawcardeffect;
    private GameObject drawrare;
    private GameObject drawlegendary;
    /// <summary>
    /// Holds the 0 to 99 roll only briefly; after the branch it is the rarity tier 0, 1 or 2 that
    /// the drawn character must match.
    /// </summary>
    private int drawrarity =0;
    private int drawncharacter;

    private int scrollylevel;

    /// <summary>
    /// The screen to return to after the handedness picker. It keeps its default 0 on first launch,
    /// so the picker then leads to the main menu.
    /// </summary>
    private int configbackGUIstate;

    /// <summary>
    /// Set to 1 once a rewarded ad has finished on this result screen, which hides the offer and
    /// skips the interstitial; WinGame and GameOver2 clear it.
    /// </summary>
    private int advertised;

    /// <summary>
    /// Cached star sum used for display and for the endless gate, refreshed by getall and
    /// checkunlocknewlevel.
    /// </summary>
    public int guitotalstar;

    private float guititleeffectsize;

    private GameObject drawAobj;
    private GameObject drawBobj;

    /// <summary>
    /// Full health as set through UpdateHealthm, the reference GetStar grades against.
    /// </summary>
    private int tempplayerhpm;

    /// <summary>
    /// Read from "NoAds" at start or set by UpdateAds; 1 hides the no-ads button and stops
    /// interstitials.
    /// </summary>
    private int noads;
    /// <summary>
    /// Result screens left before an interstitial. Each win or loss lowers it, and
    /// Random.Range(4,5) resets it to 4 because the integer overload excludes its upper bound.
    /// </summary>
    private int nextvideo;


    public void Start ()
	{
        //init ads
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);

        //number of levels in each world
        level[0] = 6;
        level[1] = 6;
        level[2] = 9;
        level[3] = 9;
        level[4] = 12;
        level[5] = 12;
        level[6] = 15;
        level[7] = 15;
        level[8] = 15;
        level[9] = 15;

        // GameObject.Find returns only active objects, so these lookups run at start, while the
        // scene objects are still active.
        CounterObj = GameObject.Find("GUI-Counter").gameObject;

        int i;
        tutorialobj = new GameObject[5];
        // Indexes 1 to 4 match the tutorial step numbers that tutorialing counts down through.
        for(i=1;i<=4;i++){
            var s= "GUI-Tutorial-"+i;
            tutorialobj[i] = GameObject.Find(s).gameObject;
        }


// The draw children are reached through transform.Find, which also finds inactive children, but
// their parent must still be active for GameObject.Find.
drawbackground = GameObject.Find("DrawCardEffect").gameObject.transform.Find("Background").gameObject;
draweffect = GameObject.Find("DrawCardEffect").gameObject.transform.Find("Effect").gameObject;
draweffect2 = GameObject.Find("DrawCardEffect").gameObject.transform.Find("Effect2").gameObject;
draweffect3 = GameObject.Find("DrawCardEffect").gameObject.transform.Find("Effect3").gameObject;
draweffect4 = GameObject.Find("DrawCardEffect").gameObject.transform.Find("Effect4").gameObject;
drawplayer = GameObject.Find("DrawCardEffect").gameObject.transform.Find("Player").gameObject;
drawtabtodraw = GameObject.Find("DrawCardEffect").gameObject.transform.Find("tabtodraw").gameObject;
drawnew = GameObject.Find("DrawCardEffect").gameObject.transform.Find("new").gameObject;
drawrare = GameObject.Find("DrawCardEffect").gameObject.transform.Find("rare").gameObject;
drawlegendary = GameObject.Find("DrawCardEffect").gameObject.transform.Find("legendary").gameObject;


drawcardeffect = GameObject.Find("DrawCardEffect").gameObject;
// Hidden only after every lookup, since DrawCardEffect could no longer be found once inactive; the
// character screen turns it back on for a draw.
drawcardeffect.active = false;
        //getGUI scale
        sw = Screen.width;
        sh = Screen.height;
        sr = (sw/800);

        // Time.timeScale carries over between scenes, so it is reset to normal speed here.
        Time.timeScale = 1;

        //run cutscene
        StartCoroutine(CutScene());
        //set GUIstyle
        GUIstyle[1].fontSize = (int)(150 * sr);
        GUIstyle[2].fontSize = (int)(150 * sr);
        GUIstyle[3].fontSize = (int)(60 * sr);
        GUIstyle[4].fontSize = (int)(300 * sr);
        GUIstyle[5].fontSize = (int)(100 * sr);
        GUIstyle[7].fontSize = (int)(80 * sr);
        GUIstyle[8].fontSize = (int)(100 * sr);
        GUIstyle[11].fontSize = (int)(70 * sr);
        GUIstyle[12].fontSize = (int)(50 * sr);
        GUIstyle[13].fontSize = (int)(50 * sr);
        GUIstyle[15].fontSize = (int)(50 * sr);
        GUIstyle[16].fontSize = (int)(80 * sr);
        GUIstyle[19].fontSize = (int)(70 * sr);
        GUIstyle[26].fontSize = (int)(70 * sr);

        // The menu and level list slots start at 1, so the menu is fully visible when the cutscene
        // ends.
        lerp[0]=1;
        lerp[1]=1;
        lerp[2]=2;



        //count the level

        leveltotal = 0;
        // With the worlds above, leveltotal = 6+6+9+9+12+12+15*4 = 114, and each progress array
        // gets one spare slot past the last level.
        for (i=0;i<level.Length;i++) leveltotal+= level[i];
        levelstar = new int[leveltotal+1];
        levelrequirestar = new int[leveltotal+1];





        //load save
        getall();

        // getall has already filled the allocated levelstar; characterown is sized to the texture
        // list before getcharacter parses into it.
        characterown = new int[charactertex.Length];
        getcharacter();

        getcoin();
        Initendlesshighscore(0);
		InitAds();
		//level's key star
		setlevelrequirestar();


		//music
		getmusic();
		// The saved music flag is applied before anything else plays, then written back so that
		// both keys exist from the first launch.
		if(mutemusic ==1) bgm.Stop();
		savemusic();

		// The level list starts at 300 scaled px, the top of the range ShowLevel allows.
		scrolly = 300*sr; //world scroll offset
		characterscrolly = 100 *sr; //character scroll offset

		guititleeffectsize = 1200*sr;

        nextvideo = Random.Range(4,5);

        InitLeftHander(0);
    }
	
	/// <summary>
	/// Each frame this samples pointer input, fits the music to game speed, turns drags into scroll
	/// velocity and advances tutorial and intro clicks; OnGUI then reads the state it leaves.
	/// </summary>
	public void Update ()
	{

        Getmpos();

		if(GUIstate == 2 && Time.timeScale!=0){
			// During play the music follows time scale: at 5 the pitch is 1 and the volume 0.5,
			// while at 1 the ratio 0.2 clamps to pitch 0.5 and volume 0.25.
			bgm.pitch  = Mathf.Clamp(Time.timeScale/5,0.5f,1);
			bgm.volume  = Mathf.Clamp(Time.timeScale/5,0.5f,1)*0.5f;
		}
		else  bgm.volume = Mathf.Lerp(bgm.volume,0.5f,Time.timeScale/100);



		//calculate scroll speed for dragging

		if(GUIstate ==1 && lmpos[0]!=epos && mpos[0]!=epos){
			// Velocity is this frame's pointer movement in screen pixels. Screen y grows upward
			// and GUI y downward, so subtracting it below moves the list with the finger.
			scrollyv = (mpos[0].y-lmpos[0].y);
			if(scrollyv>0.1f|| scrollyv <-0.1f) scrolling =1;
		}
        // A fresh press clears the drag flag so that a tap after a scroll can hit buttons again.
        if (lmpos[0] == epos && mpos[0] != epos) scrolling = 0;

		if(GUIstate ==4 && lmpos[0]!=epos && mpos[0]!=epos){
			characterscrollv = (mpos[0].y-lmpos[0].y);
			if(characterscrollv>0.1f|| characterscrollv <-0.1f) scrolling =1;
		}
        //tutorial

        if (tutorialing != 0 && Input.GetMouseButtonDown(0))
        {
            // Each click moves one tutorial step on; at 0 the sprite for step 1, the last one
            // displaytutorialobj made visible, is hidden.
            tutorialing -= 1;
            if(tutorialing==0){
                var b = ((SpriteRenderer) tutorialobj[1].GetComponent(typeof(SpriteRenderer))).color;
                b.a = 0;
                ((SpriteRenderer)tutorialobj[1].GetComponent(typeof(SpriteRenderer))).color = b;
            }
        }

        //introduction
        if(newintroduction==1||newintroduction==0){
            // Only state 1 starts play on a click; a click in state 0 just lets the card keep
            // leaving.
            if(Input.GetMouseButtonDown(0)){
                if(newintroduction==1)GUIstate =-3;
                newintroduction =0;
            }
        }

        // 5% friction per frame makes a released drag glide to a stop; the clamps are applied in
        // ShowLevel and ShowCharacters.
        scrollyv *= 0.95f;
        scrolly -= scrollyv;

        characterscrollv *= 0.95f;
        characterscrolly -= characterscrollv;

    }
	
	/// <summary>
	/// Draws the intro overlay and the tutorial, then the screen for GUIstate. Buttons act during
	/// the same pass that draws them, so a branch that changes GUIstate still finishes drawing its
	/// current case this frame.
	/// </summary>
	public void OnGUI ()
	{
        //introduction


        if(newintroduction==1||newintroduction==0){
            GUI.color = Color.black;
            // The overlay is 0.3 opaque while the card is shown and clear once it has been
            // dismissed.
            float a = newintroduction*0.3f;
            var b = GUI.color;
            b.a = a;
            GUI.color = b;
            GUI.DrawTexture(new Rect(0, 0,sw,sh),tex[0]);

            GUI.color = Color.white;
            // Time.deltaTime shrinks with the time scale, so dividing by it keeps the slide at
            // real speed at scale 5; the check avoids dividing by zero while paused.
            if (Time.timeScale != 0)newintroductionoffset = Mathf.Lerp(newintroductionoffset,newintroduction,Time.deltaTime/Time.timeScale*2);
            // At offset 1 the card is centred, and at 0 it sits one screen height above.
            GUI.DrawTexture(new Rect(sw/2-300*sr,sh/2-300*sr-(1-newintroductionoffset)*sh,600*sr,600*sr),leveltex[newintroductionnow]);
        }
        // The intro card waits for the tutorial and appears once tutorialing reaches 0.
        if(newintroduction==2 && tutorialing==0)newintroduction =1;

        if(tutorialing!=0) displaytutorialobj(tutorialing);

		// Screens by GUIstate: -3 ready to start, -2 handedness picker, -1 logo cutscene, 0 main
		// menu, 1 level list, 2 playing, 3 result, 4 characters, 5 card waiting for a tap, 6 drawn
		// card.
		switch(GUIstate) {

            case -3:
                GUI.DrawTexture(new Rect(0, 0, sw, sh), tex[13]);
                if(Mathf.Round(Time.time)%2==0){
                    float g = 0.5f;
                    var gc = GUI.color;
                    gc.a = g;
                    GUI.color = gc;
                    GUI.color = Color.green;
                }else{
                    int g = 1;
                    var gc = GUI.color;
                    gc.a = g;
                    GUI.color = gc;
                    GUI.color = Color.green;
                }
                GUI.Button(new Rect(sw - 150 * sr *2, sh - 150 * sr*2, 150 * sr, 150 * sr), string.Empty,GUIstyle[27]);
                // Start fires while the pointer is held inside the button, with y flipped as sh -
                // y because Input measures from the bottom and GUI rects from the top. The message
                // also reaches StartGame in this class, which clears coinsadded.
                if(Input.GetMouseButton(0))if(new Rect(sw - 150 * sr *2, sh - 150 * sr*2, 150 * sr, 150 * sr).Contains(new Vector2(mpos[0].x,sh-mpos[0].y))){
                    SendMessage("StartGame",levelnow);
                    GUIstate = 2;
                }

                break;
            case -2:
            DisplayLeftRightControl();
            break;
		   case -1:
			GUI.color = Color.black;
			GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);
			GUI.color = new Color(1,1,1,cutsceneoffset);
			GUI.DrawTexture(new Rect(sw/2-100*sr,sh/2-100*sr,200*sr,200*sr),tex[1]);
            break;

		   case 0:
			GUI.color = color[0];
		   	var a = 0.8f;
			var b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);
			GUI.color = Color.white;
			a = lerp[0];
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.Label(new Rect(0,sh-50*sr,200*sr,50*sr),versioncode,GUIstyle[12]);
			GUI.DrawTexture(new Rect(sw/2-sh/2,0,sh,sh),tex[2]);

			// The menu quits on the back key's press, and the level list and the ships screen go
			// back on its release, so one press never does both.
			if(Input.GetKeyDown(KeyCode.Escape)) Application.Quit();

			// Play opens the level list: lerp[0] fades the menu out while lerp[2] fades the extra
			// list overlay from 1 to 0.
			if(GUI.Button(new Rect(sw/2-200*sr,sh/2-0*sr,400*sr,400*sr),string.Empty, GUIstyle[0])){
				if(muteeffect ==0)buttonclick.Play();
				GUIstate =1;
				ShowSquareEffect();
				StartCoroutine(Lerp(0,1,0,2));
				StartCoroutine(Lerp(2,1,0,3));
			}

			if(GUI.Button(new Rect(sw/2-150*sr,sh/2+300*sr,300*sr,300*sr),string.Empty, GUIstyle[9])){
				if(muteeffect ==0)buttonclick.Play();
				// The background demo stops while the gallery is open, and the gallery's back
				// button restarts it.
				SendMessage("EndFakeGame");
				GUIstate = 4;
				getcharacter();
			}

			Displaymusic();

			ShowConfig(GUIstate);
            // lerp[4] stays at 0 except just after a handedness choice, so the preview is usually
            // drawn fully transparent.
            DisplayFakeLeftRightControl(lerp[4]);

			ShowRateLike(1);
			GUI.color = color[0]*0.3f;
			guirotation = (guirotation+0.1f)%360;
			GUI.color = Color.white;
            ShowLevel();

            DisplayNoAdsButton(1);

			break;
			
		   case 1:
			GUI.color = color[0];
			// The menu layer fades with lerp[0] while list elements use lerp[1]*(1-lerp[0]), so
			// the list appears as the menu disappears.
			a = lerp[0]*0.8f;
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);

			a = (1-lerp[2])*0.8f;
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);
			GUI.color = Color.white;
			a= lerp[0];
			b = GUI.color;
			b.a = a;
			GUI.color = b;

			GUI.DrawTexture(new Rect(sw/2-sh/2,0,sh,sh),tex[12]);

			GUI.Label(new Rect(sw/2-200*sr,sh/2+0*sr,400*sr,400*sr),string.Empty, GUIstyle[0]);
			GUI.Label(new Rect(sw/2-150*sr,sh/2+300*sr,300*sr,300*sr),string.Empty, GUIstyle[9]);

			guirotation = (guirotation+0.1f)%360;


			GUI.color = Color.white;
			a = 0.3f;
			b = GUI.color;
			b.a = a;
			GUI.color = b;

			GUI.DrawTexture(new Rect(sw/2-sh/2,0,sh,sh),tex[12]);
			GUI.color = Color.grey;
			a = lerp[1]*(1-lerp[0]);
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			ShowLevel();

			//menu

			GUI.color = color[0];
			a = lerp[1]*(1-lerp[0]);
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(0,0,sw,120*sr),tex[0]);

			GUI.color = Color.grey;
			a = lerp[1]*(1-lerp[0]);
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			// Back, from the button or from the Escape release, runs lerp[0] back up to 1 so the
			// menu fades in again.
			if(GUI.Button(new Rect(10*sr,10*sr,100*sr,100*sr),string.Empty,GUIstyle[6])||Input.GetKeyUp(KeyCode.Escape))
			{
				if(muteeffect ==0)buttonclick.Play();
				StartCoroutine(Lerp(0,0,1,2));
				GUIstate=0; 
			}

			Showcoin(lerp[1]*(1-lerp[0]));

			ShowStar(lerp[1]*(1-lerp[0]));
			ShowStarLeaderboard(lerp[1]*(1-lerp[0]));



            DisplayNoAdsButton(1);
			break;
		   case 2:

			// While playing, the list fades out through lerp[1], which starting a level runs from
			// 1 to 0.
			GUI.color = Color.white;
			a = lerp[1];
			 b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);
			ShowLevel();



			GUI.color = Color.white;
			// Time is stopped here, so the fades started in this branch depend on Lerp's real-time
			// clock.
			if(pausing == 1){
				GUI.color = Color.white;
				a= 0.5f;
				b = GUI.color;
				b.a = a;
				GUI.color = b;
				GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);
				GUI.color = new Color( 0.3f,0.3f,0.3f,1);
				GUI.Label(new Rect(sw/2-100*sr,sh/2-200*sr,200*sr,100*sr),"Paused",GUIstyle[2]);
				// Escape resumes through the 3-second countdown rather than at once.
				if(GUI.Button(new Rect(sw/2-50*sr,sh/2+30*sr,100*sr,50*sr),"resume",GUIstyle[3])||Input.GetKeyDown(KeyCode.Escape))
				{
					if(muteeffect ==0)buttonclick.Play();PauseOrResume();
				}
				if(GUI.Button(new Rect(sw/2-50*sr,sh/2+230*sr,100*sr,50*sr),"exit",GUIstyle[3]))
				{
                    if(muteeffect ==0)buttonclick.Play();
                    // Exit restores normal speed first, ends the run at once and goes back to the
                    // list with the demo running behind it.
                    Time.timeScale = 1;
                    pausing = 0;
                    StartCoroutine(Lerp(1,0,1,3));
					StartCoroutine(Lerp(2,1,0,3));
					SendMessage("EndGame",0);
					GUIstate = 1;
					SendMessage("StartFakeGame");
				}
				if(GUI.Button(new Rect(sw/2-50*sr,sh/2+130*sr,100*sr,50*sr),"retry",GUIstyle[3]))
				{
                    // Retry ends the run and goes to the ready screen at time scale 5 with the
                    // same level name.
                    if(muteeffect ==0)buttonclick.Play();GUIstate = 2;SendMessage("EndGame",0);pausing = 0;
                    Time.timeScale = 5;
                    SendMessage("levelname",getlevelname(levelnow));
                    GUIstate=-3;
				}

				Displaymusic();
				ShowConfig(GUIstate);
                DisplayFakeLeftRightControl(lerp[4]);
			}else if(pausing ==0){
				GUI.color = Color.white;
                    // The pause button shows only while GameScript has a player object: on the
                    // left for right-handers and on the right for left-handers.
                    if(((GameScript)GetComponent(typeof(GameScript))).playerobj!=null){
                        float pausex = 0;
                        if (lefthander==0) pausex=10*sr; else pausex =sw - 150 * sr - 10 * sr;

                        if(GUI.Button(new Rect(pausex,sh-150*sr-10*sr,150*sr,150*sr),string.Empty, GUIstyle[14]))
                        {                    if(muteeffect ==0)buttonclick.Play();PauseOrResume();}
                    }
                }
			break;
            case 3:
            // A loss gets a reddened tint and a win the plain theme colour.
            if(leftpercentage==0) GUI.color = color[0] ;else GUI.color =color[0] + new Color(0.1f,-0.1f,-0.1f,0);
			a = lerp[3];
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);

			a = lerp[3]*0.3f;
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(sw/2-sh/2,0,sh,sh),tex[12]);



			GUI.color = color[0]*0.5f;
			a= lerp[3];
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(sw/2-250*sr,sh/2-220*sr,500*sr,500*sr),tex[3]);
			GUI.color = Color.white;

			a= lerp[3]*0.2f;
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(sw/2-150*sr,sh/2-120*sr,300*sr,300*sr),charactertex[characterid]);

				
			string text = null;
			string text2 = null;
			string text3 = null;
			int savedfontsize = GUIstyle[4].fontSize;
			// Normal levels show the share survived; endless shows seconds and the world number
			// taken from GameScript's negated level.
			if(levelnow>=0){
			 text = "Lab "+ (levelnames.x+1)+"."+(levelnames.y+1);
			// On a loss with 0.4 passed in, showpercentage eases from 100 to 40, so the label
			// climbs from 0% to 60%.
			text2 = Mathf.Round(100- showpercentage)+"%";
				text3 = "survived";

				
			}else{
				 text = "Endless lab "+(-((GameScript)GetComponent(typeof(GameScript))).level);
				 text2 = ""+lefttime;
				text3 = "sec survived";
				print(endlessnewrecord);
				if(endlessnewrecord ==1){
					GUIstyle[8].fontSize= GUIstyle[8].fontSize/1;
					GUI.color = Color.red;
					a = lerp[3];
					b = GUI.color;
					b.a = a;
                    GUI.color = b;
						GUI.Label(new Rect(sw/2-200*sr,sh/2-150*sr,400*sr,100*sr),"new record",GUIstyle[8]);
					GUIstyle[8].fontSize= GUIstyle[8].fontSize*1;
				}
			}
			// The heading is drawn at 1.5 times the style's size, and the size is divided back
			// afterwards because the style is shared.
			GUIstyle[8].fontSize =  (int)(GUIstyle[8].fontSize*1.5f);
			GUI.color = Color.grey;
			a = lerp[3];
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.Label(new Rect(sw/2-200*sr,sh/2-350*sr,400*sr,100*sr),text,GUIstyle[8]);
			GUIstyle[8].fontSize =  (int)(GUIstyle[8].fontSize/1.5f);


			GUI.color = color[0]*0.5f;
			a= lerp[3];
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			showpercentage = Mathf.Lerp(showpercentage,leftpercentage *100,Time.deltaTime );
			GUI.Label(new Rect(sw/2-200*sr,sh/2-150*sr,400*sr,100*sr),text2,GUIstyle[4]);
			// text3 uses 30% of the percent style's size, and savedfontsize restores it after
			// drawing.
			GUIstyle[4].fontSize =  (int)(GUIstyle[4].fontSize*0.3f);
			GUI.color = color[0]*0.5f;
			a= lerp[3];
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.Label(new Rect(sw/2-200*sr,sh/2+120*sr,400*sr,100*sr),text3,GUIstyle[4]);
			GUIstyle[4].fontSize = savedfontsize;

			GUI.color = Color.white;
			a = lerp[3];
			 b = GUI.color;
			b.a = a;
			GUI.color = b;

			ShowLeaderboard(lerp[3]);

			Showcoin(lerp[3]);
			// The coin block appears only when something was earned; normal losses reset
			// coinsadded to 0, so they show neither a reward nor the ad offer.
			if(coinsadded!=0){
				coinsaddedlerp = Mathf.Lerp(coinsaddedlerp,coinsadded,Time.deltaTime);
				GUI.Label(new Rect(sw/2-200*sr,100*sr,400*sr,100*sr),"+"+Mathf.Round(coinsaddedlerp),GUIstyle[15]);
				if(newlevelunlocked==1) GUI.Label(new Rect(sw/2-200*sr,130*sr,400*sr,100*sr),"first won +"+20,GUIstyle[15]);

				if(advertised==0){
					if(Mathf.Round(Time.time*10)%5==0) GUI.color = Color.yellow;else GUI.color = color[0];
					a = lerp[3];
					b = GUI.color;
					b.a = a;
					GUI.color = b;
					GUI.DrawTexture(new Rect(sw/2-210*sr+30*sr,sh/2+400*sr,60*sr,60*sr),tex[9]);
					// The rewarded offer shows the earned coins (at least 10) plus 100, the reward
					// that HandleShowResult adds.
					if(GUI.Button(new Rect(sw/2-150*sr+30*sr,sh/2+400*sr,300*sr,60*sr),"add "+(Mathf.Clamp(coinsadded,10,coinsadded)+100) +" more coins",GUIstyle[13])){
						if(muteeffect ==0)buttonclick.Play();
						ShowAd("rewardedVideo");
					}
				}else{
					if(Mathf.Round(Time.time*10)%5==0) GUI.color = Color.yellow;else GUI.color = color[0];
					a = lerp[3];
					b = GUI.color;
					b.a = a;
					GUI.color = b;
					GUI.Label(new Rect(sw/2-150*sr,sh/2+400*sr,300*sr,60*sr),"added "+(Mathf.Clamp(coinsadded,10,coinsadded)+100) +" coins",GUIstyle[15]);
				}
			}
			GUI.color = Color.white;
			a = lerp[3];
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			if(GUI.Button(new Rect(sw/2-200*sr,sh/2+250*sr,200*sr,100*sr),"back",GUIstyle[5])){
				if(muteeffect ==0)buttonclick.Play();
				Time.timeScale = 1;
				pausing = 0;
				StartCoroutine(Lerp(1,0,1,3));
				StartCoroutine(Lerp(2,1,0,3));
				GUIstate = 1;
				SendMessage("StartFakeGame");
			}
			// Next appears only after a win (lefthp above 0, since GameOver2 sets it to 0) and
			// when a later level exists; otherwise retry takes its place.
			if(levelnow+1<leveltotal && lefthp >0){
				if(GUI.Button(new Rect(sw/2,sh/2+250*sr,200*sr,100*sr),"next",GUIstyle[5])){
				if(muteeffect ==0)buttonclick.Play();
				GUIstate = 2;
				levelnow+=1;
				SendMessage("levelname",getlevelname(levelnow));
                    // A new world's first level shows its intro card first; any other level goes
                    // straight to the ready screen.
                    newintroductionnow= (int) getlevelname(levelnow).x;
                    if (getlevelname(levelnow).y==0) newintroduction = 1; else GUIstate =-3;
				}
			}else{
				if(GUI.Button(new Rect(sw/2,sh/2+250*sr,200*sr,100*sr),"retry",GUIstyle[5])){
				if(muteeffect ==0)buttonclick.Play();
				GUIstate = 2;
				SendMessage("levelname",getlevelname(levelnow));
                    GUIstate=-3;
				}
			}

			
			
			// Checked every frame of the result screen, and resetting nextvideo right away shows
			// the interstitial just once; a finished rewarded ad or the no-ads purchase skips it.
			if(advertised ==0&&noads==0) if(nextvideo<=0){
				nextvideo = Random.Range(4,5);
				Advertisement.Show("video");
			}

				GUI.color = new Color(1,1,0.6f,1);
				a = lerp[3];
				b = GUI.color;
				b.a = a;
				GUI.color = b;
				// The star badge comes from the remaining hp, and a loss leaves lefthp at 0, which
				// GetStar grades as 0 stars.
				GUI.DrawTexture(new Rect(sw/2-200*sr,sh/2-300*sr,400*sr,400*sr),startex2[GetStar(lefthp)]);

            Displaymusic();
            ShowConfig(GUIstate);
            DisplayFakeLeftRightControl(lerp[4]);
            DisplayNoAdsButton(1);
			break;
			case 4:

            GUI.color = color[0];
            GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);
			GUI.color = Color.white;
				a = 0.3f;
				b = GUI.color;
				b.a = a;
				GUI.color = b;
				ShowCharacters(1);

				GUI.color = color[0];
				a = 1;
				b = GUI.color;
				b.a = a;
				GUI.color = b;
				GUI.DrawTexture(new Rect(0,0,sw,120*sr),tex[0]);
				GUI.color = Color.grey;
                // Leaving the gallery restarts the background demo that the menu button stopped.
                if(GUI.Button(new Rect(10*sr,10*sr,100*sr,100*sr),string.Empty,GUIstyle[6])||Input.GetKeyUp(KeyCode.Escape))
                {
                    if(muteeffect ==0)buttonclick.Play();
                    GUIstate=0;
                    SendMessage("StartFakeGame");
                }


			if(Mathf.Round(Time.time)%2==0) GUI.color = Color.white; else GUI.color = Color.yellow;
                // Greyed when coins fall short of drawcost, but the button still responds.
                if (coins < drawcost) GUI.color =Color.grey;
                if (GUI.Button(new Rect(sw - 250 * sr, 30*sr, 240 * sr, 60*sr), drawcost + " coins draw", GUIstyle[13])){
                    if(muteeffect==0)buttonclick.Play();
                    // The price is checked again on click, so pressing while short of coins only
                    // plays the click sound.
                    if (coins >= drawcost) {
                        // Burst objects from the previous draw are destroyed before new ones are
                        // created.
                        if(drawAobj!=null)Destroy(drawAobj);
                        if(drawBobj!=null)Destroy(drawBobj);

                        drawcardeffect.active = true;
                        drawtabtodraw.active =true;
                        drawnew.active =false;
                        drawrare.active = false;
                        drawlegendary.active = false;

                        draweffect.SendMessage("StopParticle");
                        draweffect3.SendMessage("StopParticle");
                        draweffect4.SendMessage("StopParticle");

                        // Odds over the 100 values 0 to 99: 31-99 common (69%), 6-30 rare (25%),
                        // 0-5 legendary (6%). Only the tier is fixed at purchase time; the
                        // character is picked on the reveal tap.
                        drawrarity = Random.Range(0,100);
                        if ( drawrarity >30){
                            draweffect.SendMessage("init");
                            drawrarity = 0;
                        } else if(drawrarity>5){
                            draweffect3.SendMessage("init");
                            drawrarity =1;
                        }else{
                            draweffect4.SendMessage("init");
                            drawrarity =2;
                        }
                        drawplayer.SendMessage("init");
                        // Coins are spent and saved before the card is revealed.
                        updatecoin(coins - drawcost);



                        GUIstate = 5;

                    }
                }
                Showcoin(1);
                DisplayNoAdsButton(1);
                break;
            case 5:
                // Tilts the tap prompt to +10 degrees on steps where round(time*10) is a multiple
                // of 5, and to -10 otherwise.
                if(Mathf.Round(Time.time*10)%5==0){
                    var rot = drawtabtodraw.transform.localRotation;
                    var euler = rot.eulerAngles;
                    euler.z = 10;
                    rot.eulerAngles = euler;
                    drawtabtodraw.transform.localRotation = rot;
                }else{
                    var rot = drawtabtodraw.transform.localRotation;
                    var euler = rot.eulerAngles;
                    euler.z = -10;
                    rot.eulerAngles = euler;
                    drawtabtodraw.transform.localRotation = rot;
                }
                
                // The reveal waits for a fresh press, meaning contact this frame and none the
                // last.
                if(mpos[0]!=epos && lmpos[0] ==epos){
                    if(muteeffect ==0) drawcardsound.Play();
                    // Picks uniformly among all characters and retries until one has the rolled
                    // tier, so each tier needs at least one character for the loop to end.
                    // Duplicates are allowed and simply leave "new" hidden.
                    while(true){
                        drawncharacter = Random.Range(0,charactertex.Length);
                        if(characterrare[drawncharacter]==drawrarity){
                            break;
                        }
                    }
                    
                    if(characterown[drawncharacter]==0) drawnew.active = true;
                    if(characterrare[drawncharacter] == 1)drawrare.active = true;
                    if(characterrare[drawncharacter] == 2)drawlegendary.active = true;
                    drawAobj=Object.Instantiate(draweffectA,Vector3.zero+new Vector3(0,-0.5f,0),Quaternion.identity);
                    drawBobj=Object.Instantiate(draweffectB,Vector3.zero+new Vector3(0,-0.5f,0),Quaternion.identity);
                    

                    ((SpriteRenderer) drawplayer.GetComponent(typeof(SpriteRenderer))).sprite = charactersprite[drawncharacter];

                    // Ownership is saved right away, so the card is kept even if the app closes on
                    // this screen.
                    characterown[drawncharacter] = 1;
                    savecharacter();


                    ((ParticleSystem) draweffect2.GetComponent(typeof(ParticleSystem))).Play();
                    draweffect.SendMessage("triggerme");
                    draweffect3.SendMessage("triggerme");
                    draweffect4.SendMessage("triggerme");
                    drawplayer.SendMessage("triggerme");
                    drawtabtodraw.active =false;

                    GUIstate = 6;

                }

                break;
            case 6:
                GUI.color = Color.white;
                GUI.Label(new Rect(sw/2-400*sr,sh-300*sr,800*sr,65*sr),string.Empty+charactername[drawncharacter],GUIstyle[16]);
                // Resets the common burst and player effects and hides the draw scene before
                // returning to the gallery.
                if(GUI.Button(new Rect(sw/2-100*sr,sh-200*sr,200*sr,65*sr),"back",GUIstyle[13])){
                    if(muteeffect==0)buttonclick.Play();
                    draweffect.SendMessage("init");
                    drawplayer.SendMessage("init");
                    drawcardeffect.active = false;
                    GUIstate = 4;
                }

                break;
		}
		
	}

	/// <summary>
	/// Shows only the sprite for step id by setting its alpha to 1 and every other step's alpha to
	/// 0; slot 0 is skipped.
	/// </summary>
	public void displaytutorialobj(int id)
    {
        int i;

        for(i=1;i<tutorialobj.Length;i++){
            if(i==id){
                int a = 1;
                var b = ((SpriteRenderer) tutorialobj[i].GetComponent(typeof(SpriteRenderer))).color;
                b.a = a;
                ((SpriteRenderer) tutorialobj[i].GetComponent(typeof(SpriteRenderer))).color = b;
            }else{
                int a = 0;
                var b = ((SpriteRenderer) tutorialobj[i].GetComponent(typeof(SpriteRenderer))).color;
                b.a = a;
                ((SpriteRenderer) tutorialobj[i].GetComponent(typeof(SpriteRenderer))).color = b;
            }
        }
    }

    /// <summary>
    /// Lists every character in rows 250 scaled px apart (a 150 px portrait plus a 100 px gap),
    /// offset by characterscrolly. Unowned characters are drawn black as silhouettes, and a
    /// selection is saved at once.
    /// </summary>
    public void ShowCharacters(float alpha)
	{
        int i;

		float th = 150*sr;

		for(i=0;i<charactertex.Length;i++){
			float a;
			Color b;
			if(characterid == i) {
				GUI.color = color[0]*0.7f+new Color(0.3f,0.3f,0,1);
				a = alpha*0.3f;
				b = GUI.color;
				b.a = a;
				GUI.color = b;
			} else{
				GUI.color = color[0]*0.7f;
				a = alpha*0.3f;
				b = GUI.color;
				b.a = a;
				GUI.color = b;

			}


			if(characterown[i]==0){
			GUI.color = color[0]*0;
			a = alpha*0.3f;
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			}

			GUI.Label(new Rect(80*sr,(th+100*sr)*i+characterscrolly+100*sr-20*sr,(sw-160*sr),th+40*sr),string.Empty,GUIstyle[13]);

			// Select appears only for owned characters other than the current one, and it is
			// ignored in the middle of a drag.
			if(characterid!=i && characterown[i] ==1&& GUI.Button(new Rect(sw-160*sr-100*sr,(th+100*sr)*i+characterscrolly+100*sr+100*sr,th,th-90*sr),"Select",GUIstyle[13]) && scrolling ==0){
				if(muteeffect ==0)buttonclick.Play();
				characterid = i;
				savecharacter();
			}

			GUI.color = color[0];
			a = alpha;
			b = GUI.color;
			b.a = a;
			GUI.color = b;
            if (characterown[i] == 0) GUI.color = color[0] * 0; else GUI.color = Color.white;


			a = alpha;
			 b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.DrawTexture(new Rect(80*sr,(th+100*sr)*i+characterscrolly+100*sr,th,th),charactertex[i]);

			GUI.color = color[0]*0.3f;
			a = alpha;
			b = GUI.color;
			b.a = a;
			GUI.color = b;

			GUI.Label(new Rect(80*sr+th+10*sr,(th+100*sr)*i+characterscrolly+100*sr+40*sr,(sw-210*sr-th),th),string.Empty+ characterdescription[i],GUIstyle[12]);

			// Rare names are drawn purple and legendary names yellow; commons keep the colour
			// already set.
			if(characterrare[i]==1) GUI.color = new Color(0.9f,0,0.9f,1); else if(characterrare[i]==2) GUI.color = new Color(0.9f,0.9f,0,1);

			a = alpha;
			b = GUI.color;
			b.a = a;
			GUI.color = b;
			GUI.Label(new Rect(80*sr+th+10*sr,(th+100*sr)*i+characterscrolly+100*sr-30*sr,sw,th),string.Empty+ charactername[i],GUIstyle[11]);

			

		}

        //limit scroll
		characterscrolly = Mathf.Clamp(characterscrolly,-((th+100*sr)*i-sh+300*sr),100*sr);

		// After the loop i equals the character count, so this label fills the slot below the last
		// row. The clamp above stops the list once that slot rises to 300 scaled px above the
		// bottom of the screen.
		GUI.Label(new Rect(80*sr,(th+100*sr)*i+characterscrolly+100*sr-20*sr,(sw-160*sr),th+40*sr),"Coming Soon",GUIstyle[2]);

    }

	/// <summary>
	/// Pausing is instant because it stops time; resuming goes through Resume's countdown.
	/// </summary>
	public void PauseOrResume()
    {

		//show pause menu


        if(pausing ==0){
            Time.timeScale = 0;
            pausing = 1;
        }else StartCoroutine(Resume());
    }

    /// <summary>
    /// Counts down 3 seconds of real time, since scaled time is stopped, and shows the rounded
    /// remainder on the counter text while pausing is 2.
    /// </summary>
    public IEnumerator Resume()
	{
		float waittime = Time.realtimeSinceStartup+3;
		pausing= 2;
		while(Time.realtimeSinceStartup<waittime){
			((TextMesh) CounterObj.GetComponent(typeof(TextMesh))).text =""+Mathf.Round(waittime-Time.realtimeSinceStartup);
			yield return null;
		}
		((TextMesh) CounterObj.GetComponent(typeof(TextMesh))).text =string.Empty;
        // Goes back to the speed the game had when paused (1 while the skill slows time, 5
        // otherwise), which GameScript keeps while time is stopped.
        if (((GameScript)GetComponent(typeof(GameScript))).playerobj != null) Time.timeScale = ((GameScript)GetComponent(typeof(GameScript))).timescalefactor;

        pausing = 0;
	}
	
	/// <summary>
	/// Logo sequence: 1 s of black, about 60 frames easing the logo in, a 1 s hold, then 60 frames
	/// out. WaitForSeconds uses scaled time, which Start has set to 1. A missing lefthander key
	/// means a first launch, which goes to the picker.
	/// </summary>
	public IEnumerator CutScene()
	{

        GUIstate = -1;
        cutsceneing =1;
		int i;
		cutsceneoffset = 0;
		yield return new WaitForSeconds(1);
		for(i = 0; i<60;i++){
			// Each frame eases 3*deltaTime of the remaining gap, and the assignment after the loop
			// snaps whatever is left.
			cutsceneoffset = Mathf.Lerp(cutsceneoffset,1,Time.deltaTime*3);
			yield return null;
		} 
		cutsceneoffset = 1;
		yield return new WaitForSeconds(1);
		for(i = 0; i<60;i++){
			cutsceneoffset = Mathf.Lerp(cutsceneoffset,0,Time.deltaTime*3);
			yield return null;
		} 
		cutsceneoffset = 0;
		if(!PlayerPrefs.HasKey("lefthander"))GUIstate=-2;else GUIstate = 0;
        SendMessage("StartFakeGame");

    }
    /// <summary>
    /// Redraws the picker as a fading preview after a choice: alpha runs from 1 to 0 through
    /// lerp[4], and the chosen side's button grows across the screen. Its buttons change no
    /// setting.
    /// </summary>
    public void DisplayFakeLeftRightControl(float alpha)
    {
        GUI.color = new Color(0.2f,0.2f,0.2f,alpha);
        GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);

        var savedfontsize =GUIstyle[4].fontSize;

        GUI.color = new Color(0.7f,0.7f,1,alpha*0.8f);
        // At alpha 1 this is sw/2, at 0.5 it is 0.75*sw, and at 0 it is the full width.
        var buttonsize = sw/2*(2-alpha);
        if(lefthander ==1) {

            GUI.Button(new Rect(sw/4-buttonsize/2,sh/2-buttonsize/2,buttonsize,buttonsize),"Left handed",GUIstyle[19]);

            GUI.color = new Color( 1,0.7f,0.7f,alpha*0.8f);
            GUI.Button(new Rect(sw/2,sh/2-sw/4,sw/2,sw/2),"Right handed",GUIstyle[19]);

            GUI.color = new Color(0.9f,0.9f,0.9f,1*alpha);

        }
        else {

            GUI.Button(new Rect(0,sh/2-sw/4,sw/2,sw/2),"Left handed",GUIstyle[19]);

            GUI.color = new Color( 1,0.7f,0.7f,alpha*0.8f);
            GUI.Button(new Rect(sw*3/4-buttonsize/2,sh/2-buttonsize/2,buttonsize,buttonsize),"Right handed",GUIstyle[19]);

            GUI.color = new Color(0.9f,0.9f,0.9f,1*alpha);
        }

        GUIstyle[4].fontSize =  (int)(70*sr);
        GUI.Label(new Rect(0,sh/2-400*sr,sw,100*sr),"This game is an one handed game\nPlease choose your side",GUIstyle[4]);
        GUIstyle[4].fontSize = savedfontsize;

    }

    /// <summary>
    /// The working picker: a choice saves lefthander, returns to configbackGUIstate and starts the
    /// preview fade from 1.
    /// </summary>
    public void DisplayLeftRightControl()
    {
        GUI.color = new Color(0.2f,0.2f,0.2f,1);
        GUI.DrawTexture(new Rect(0,0,sw,sh),tex[0]);

        var savedfontsize =GUIstyle[4].fontSize;

        GUI.color = new Color(0.7f,0.7f,1,0.8f);

        if(GUI.Button(new Rect(0,sh/2-sw/4,sw/2,sw/2),"Left handed",GUIstyle[26])) {
            UpdateLeftHander(1);
            GUIstate =configbackGUIstate;

            ShowSquareEffect();
            StartCoroutine(Lerp(4,1,0,3));
        }
        GUI.color = new Color( 1,0.7f,0.7f,0.8f);
        if(GUI.Button(new Rect(sw/2,sh/2-sw/4,sw/2,sw/2),"Right handed",GUIstyle[19])) {
            UpdateLeftHander(0);
            GUIstate =configbackGUIstate;

            ShowSquareEffect();
            StartCoroutine(Lerp(4,1,0,3));
        }

        GUI.color = new Color(0.9f,0.9f,0.9f,1);

        GUIstyle[4].fontSize =  (int)(70*sr);
        GUI.Label(new Rect(0,sh/2-400*sr,sw,100*sr),"This game is an one handed game\nPlease choose your side",GUIstyle[4]);
        GUIstyle[4].fontSize = savedfontsize;

    }
    /// <summary>
    /// The gear button opens the picker and remembers which screen called it.
    /// </summary>
    public void ShowConfig(int lastGUIstate)
    {
        if(GUI.Button(new Rect(sw-100*sr,0,100*sr,100*sr),string.Empty,GUIstyle[20])) {
            GUIstate = -2;
            configbackGUIstate = lastGUIstate;
        }


    }
    /// <summary>
    /// Two buttons that open external pages; the second also grants character 9 and saves
    /// ownership.
    /// </summary>
    public void ShowRateLike(float alpha)
    {
        float a = alpha;
        var b = GUI.color;
        b.a = a;
        GUI.color = b;

        if(GUI.Button(new Rect(sw-100*sr,sh-100*sr,100*sr,100*sr),string.Empty,GUIstyle[23]))Application.OpenURL ("https://play.google.com/store/apps/details?id=com.dranoro.c_out&hl=en");
        if(GUI.Button(new Rect(sw-100*sr,sh-200*sr,100*sr,100*sr),string.Empty,GUIstyle[24])){
            Application.OpenURL ("https://www.facebook.com/renlelio");
            characterown[9]=1;
            savecharacter();
        }
    }

    /// <summary>
    /// Eases lerp[id] toward the target for exactly 90 frames, each step weighted by elapsed real
    /// time times speed*1.5 so fades keep running while time is stopped, then snaps to the target.
    /// Example: at 60 fps and speed 3 each step closes 1/60*4.5 = 7.5% of the remaining gap.
    /// </summary>
    public IEnumerator Lerp(int id, float from, float to, float speed)
	{
		lerp[id] = from;
		lerptarget[id] = to;
		int i;
		float lasttime = Time.realtimeSinceStartup;
		for(i=0;i<90 ;i++){
			lerp[id] = Mathf.Lerp(lerp[id],lerptarget[id],(Time.realtimeSinceStartup-lasttime)*speed*1.5f);
			lasttime = Time.realtimeSinceStartup;
			yield return null;
		}
		lerp[id] = lerptarget[id];
	}
	
	/// <summary>
	/// Lays out the endless row, then for each world a heading row followed by rows of three level
	/// tiles. c counts rows and j the global level number, so levelstar[j-1] is a tile's progress.
	/// The whole list is pushed down by sh*lerp[0] while the menu shows, and buttons are live only
	/// in GUIstate 1.
	/// </summary>
	public void ShowLevel()
	{
		int i;
        int b;

		int j = 0;
		int c =0;//count  level
		float th = 200*sr;
		int x = 1;

		GUI.color = Color.black;
		var a = lerp[1]*(1-lerp[0]);
		var b1 = GUI.color;
		b1.a = a;
		GUI.color = b1;

		// Endless opens at 80 total stars and sits in row 0, above the first world heading in row
		// 1.
		var endlessrequirestar = 80;
		var endlessrow = 0;
		GUI.Label(new Rect(0, scrolly+th*(endlessrow-1) +sh*lerp[0],sw,th),"Endless",GUIstyle[2]);

        GUI.color = Color.white;

		a = (1-lerp[0])*lerp[1];
		b1 = GUI.color;
		b1.a = a;
		GUI.color = b1;
		if(guitotalstar>=endlessrequirestar){
			if(GUI.Button(new Rect(sw/2-th/2-th, scrolly+th*endlessrow +sh*lerp[0],th*3,th),""+endlesshighscore+" sec",GUIstyle[1])&&GUIstate==1&&scrolling==0)
			{
				if(muteeffect ==0)buttonclick.Play();
				GUIstate = 2;
				levelnow = -1;
				StartCoroutine(Lerp(1,1,0,3));
                newintroduction = 3;
				SendMessage("EndFakeGame");
				// Endless sends level name (8,1) and skips the intro card because newintroduction
				// is 3.
				SendMessage("levelname",new Vector2(8,1));
                GUIstate = -3;
            }
        }else{
            GUI.Label(new Rect(sw/2-th/2-th + 1 * th, scrolly+th*endlessrow +sh*lerp[0]-10*sr,th,th),string.Empty+endlessrequirestar,GUIstyle[8]);
            GUI.DrawTexture(new Rect(sw/2-th/2-th + 1 * th, scrolly+th*endlessrow +sh*lerp[0],th,th),tex[6]);
            }

		for(i=0;i<level.Length;i++){
			c+=1;

           
			GUI.color = Color.black;
			 a = lerp[1]*(1-lerp[0]);
			 b1 = GUI.color;
			b1.a = a;
			GUI.color = b1;

			GUI.Label(new Rect(0, scrolly+th*(c) +sh*lerp[0],sw,th),string.Empty+ leveltext[i],GUIstyle[2]);
			// Keeps the index of the last world whose heading is at or above the middle of the
			// screen.
			if(scrolly+th*c <=sh/2) scrollylevel = i;

			for(b=0;b<level[i];b++){

				// A new row starts before tiles 0, 3, 6 and so on of each world; for example, a
				// 9-level world takes its heading row plus three tile rows.
				if( b%3==0 ) c+=1;
				j+=1;


				GUI.color = Color.white;
				a = lerp[1]*(1-lerp[0]);
						b1 = GUI.color;
				b1.a = a;
							GUI.color = b1;


                if(GUIstate!=1)GUI.Label(new Rect(sw/2-th/2-th + b%3 * th, scrolly+th*c +sh*lerp[0],th,th),string.Empty+(b+1),GUIstyle[1]);
                else{
                    // A locked tile is drawn faint, and if the level has a star requirement, the
                    // count and lock icon tex[6] are drawn over it.
                    if(levelstar[j-1]==-1){
                        GUI.color = new Color( 0.7f, 0.7f, 0.7f,GUI.color.a*0.3f);
                        GUI.Label(new Rect(sw/2-th/2-th + b%3 * th, scrolly+th*c +sh*lerp[0],th,th),string.Empty,GUIstyle[1]);
                        // Dividing by 0.3 undoes the fading above, so the requirement label gets
                        // the full alpha.
                        GUI.color = new Color( 1, 1, 1,GUI.color.a/0.3f);
                        if(levelrequirestar[j-1]!=0){
                            GUI.Label(new Rect(sw/2-th/2-th + b%3 * th, scrolly+th*c +sh*lerp[0]-10*sr,th,th),string.Empty+(levelrequirestar[j-1]),GUIstyle[8]);
                            GUI.DrawTexture(new Rect(sw/2-th/2-th + b%3 * th, scrolly+th*c +sh*lerp[0],th,th),tex[6]);
                        }

                    }else{
                            if(GUI.Button(new Rect(sw/2-th/2-th + b%3 * th, scrolly+th*c +sh*lerp[0],th,th),string.Empty+(b+1),GUIstyle[1])&&GUIstate==1&&scrolling==0)
                            {
                                if(muteeffect ==0)buttonclick.Play();
                                GUIstate = 2;
                                levelnow = j-1;
                                StartCoroutine(Lerp(1,1,0,3));
                                newintroduction = 3;
                                newintroductionnow=i;
                                SendMessage("levelname",new Vector2(i,b));
                                SendMessage("EndFakeGame");
                                    // The very first level starts the 4-step tutorial and queues
                                    // its intro after it; the first level of any other world shows
                                    // the intro card, and the rest go to the ready screen.
                                    if(levelnow ==0) {tutorialing=4;newintroduction=2;}
                                    else if(b==0)newintroduction =1;else GUIstate=-3;
                            
                            }
                           
                        GUI.color = color[0]*1;
                            a = lerp[1]*0.7f;
                            b1 = GUI.color;
                            b1.a = a;
                            GUI.color = b1;
                            GUI.DrawTexture(new Rect(sw/2-th/2-th + b%3 * th, scrolly+th*c +sh*lerp[0]+70*sr,th,th),startex[levelstar[j-1]]);

                    }


                    if(levelstar[j-1]==0) x =0;
                }
            }
		}

		// The list can scroll until its last row plus 70 px clears the bottom of the screen, and
		// no further than 300 px down at the top.
		scrolly = Mathf.Clamp (scrolly, -((th*(c+1))+(70*sr)-sh),300*sr);

	}
	
	/// <summary>
	/// Shows the result screen for a loss. In endless mode it also pays coins and records the
	/// score; in normal levels nothing is earned, and lefthp 0 gives 0 stars.
	/// </summary>
	public void GameOver2(float per)
    {
        GUIstate = 3;
		StartCoroutine(Lerp(3,0,1,3));
		lefthp = 0;

		leftpercentage =per;
		showpercentage = 100;

		if(levelnow<0){
			// Time.time is scaled and play runs at scale 5, so dividing by 5 gives roughly real
			// seconds; for example, 150 scaled seconds give 30.
			int s = (int) ((Time.time-((GameScript) GetComponent(typeof(GameScript))).leveltimer)/5);
			// Endless pays 5 coins per world: with GameScript's level at -3 this adds 15.
			coinsadded += 5*-((GameScript) GetComponent(typeof(GameScript))).level;
			updatecoin(coins+coinsadded);
			// Only a strictly higher result counts as a record and goes to the leaderboard.
			if(s>endlesshighscore)
			{
				endlessnewrecord=1;
				SendMessage("UpdateLeaderboard",s);

			}else endlessnewrecord =0;
			Updateendlesshighscore(s);
		}
		else{
			coinsaddedlerp = 0;
			coinsadded = 0;
		}




        nextvideo = nextvideo-1;

		levelnames = getlevelname(levelnow);
		// Uses the same scaled-time formula as the endless score, truncated to whole seconds.
		lefttime =(int)((Time.time-((GameScript) GetComponent(typeof(GameScript))).leveltimer)/5);


		newlevelunlocked = 0;

        if(muteeffect ==0) lossgamesound.Play();
        advertised =0;

    }

    /// <summary>
    /// Handles a win: plays the effects, works out the coin reward, records stars, unlocks the next
    /// level and any star-gated level, and saves.
    /// </summary>
    public void WinGame(int hp)
    {
        if(muteeffect ==0) wingamesound.Play();

		GUIstate = 3;


		StartCoroutine(Lerp(3,0,1,3));
Object.Instantiate(WinEffect,transform.position+new Vector3(0,0,10), transform.rotation);

		lefthp = hp;


		leftpercentage =0;
		showpercentage = 100;
		coinsaddedlerp = 0;
		// Win reward is 3 per remaining hp plus the 1-based world and level numbers. Example: 4 hp
		// on Lab 2.3 gives 12 + 2 + 3 = 17.
		levelnames = getlevelname(levelnow);
		coinsadded = (int)(coinsadded + Mathf.Round(lefthp*3+(levelnames.x+1  + levelnames.y+1 )*1));

        // A level still at 0 stars has never been won, so this adds the first-clear bonus.
        if(levelstar[levelnow] ==0){coinsadded +=20;newlevelunlocked=1;} else newlevelunlocked=0;

        if(characterid==13) coinsadded = (int) Mathf.Round(coinsadded*1.1f);

        updatecoin(coins+coinsadded);

		// savethis keeps the best count, so writing 0 to the next slot turns -1 into 0 without
		// lowering a starred level; after the last level the spare slot leveltotal takes the
		// write.
		savethis(levelnow,GetStar(lefthp));
        
        savethis(levelnow+1,0);
        // Runs after the new stars are in levelstar, so the refreshed total can open star-gated
        // worlds.
        checkunlocknewlevel();

		SendMessage("UpdateStarLeaderboard",totalstar());

        advertised =0;

        nextvideo = nextvideo-1;

        print("Saved"+levelnow+lefthp);

        // Star progress reaches PlayerPrefs here; savethis only changes memory.
        saveall();
    }

	/// <summary>
	/// Moves this frame's positions to last frame's, resets all ten slots to epos, then fills slot
	/// 0 from a held mouse button and slots 0 to 9 from touches, with a touch replacing the mouse
	/// in slot 0.
	/// </summary>
	public void Getmpos()
	{
		int i;
		for(i=0;i<mpos.Length;i++) lmpos[i] = mpos[i];

        

		for(i=0;i<10;i++) mpos[i] = new Vector2(-10,-10);
		if(Input.GetMouseButton(0)) mpos[0] = new Vector2(Input.mousePosition.x,Input.mousePosition.y);
		for(i=0;i<Input.touchCount;i++){
			if(i>=10)return;
			mpos[i] = new Vector2(Input.GetTouch(i).position.x,Input.GetTouch(i).position.y);
		}
	}

   



    /// <summary>
    /// Grades hp against tempplayerhpm. Example with full health 5: 5 gives 3 stars, 3 or 4 give 2
    /// (round(3.0) = 3), 1 or 2 give 1, and 0 gives 0.
    /// </summary>
    public int GetStar(int hp) {
        if (hp == tempplayerhpm) return 3;
        else if (hp < Mathf.Round(tempplayerhpm * 0.6f)) {
            if (hp < 1) return 0;
            else return 1;
        } else return 2;
    }

    /// <summary>
    /// Parses "SaveData", slash-separated star values in global level order, into levelstar by
    /// position; empty fields keep their current value. With no saved key, initall writes the
    /// first-run layout.
    /// </summary>
    public void getall() {//get data from PlayerPrefs and rewrite levelstar[]

        string s;
        int i;
        if (PlayerPrefs.HasKey("SaveData"))
        {
            s = PlayerPrefs.GetString("SaveData");

            if (s.IndexOf("/") != -1)
            {
                string[] sa = s.Split("/"[0]);

                for (i = 0; i < sa.Length; i++) if (!string.IsNullOrEmpty(sa[i])) levelstar[i] = System.Int32.Parse(sa[i]);
            }
            guitotalstar =  totalstar();

        }else{
            initall();
        }

    }

    /// <summary>
    /// First-run state: level 0 playable and every other slot locked at -1, set in memory and
    /// written to "SaveData"; three slots would give "0/-1/-1".
    /// </summary>
    public void initall() {//first time init, set the first level and everything locked
        int i = 0;
        string s = string.Empty;
        levelstar[0] = 0;
        s += levelstar[i];
        for(i=1;i<levelstar.Length;i++){
            levelstar[i] = -1;
            s+= "/";
            s+= levelstar[i];
        }

        PlayerPrefs.SetString("SaveData", s);
    }

    public void saveall(){ //save all
        int i;
        string s = string.Empty;
        for(i=0;i<levelstar.Length;i++){

           if(i!=0)s+= "/";
            s+= levelstar[i];
        }
        PlayerPrefs.SetString("SaveData", s);
    }

    /// <summary>
    /// Marks every level playable with 0 stars and every character owned. guitotalstar is set to
    /// 100 directly rather than summed, which clears the 80-star endless gate.
    /// </summary>
    public void UnlockAll(){//unlock everything
        int i;
        string s = string.Empty;
        guitotalstar = 100;

        for(i=0;i<levelstar.Length;i++){

           if(i!=0)s+= "/";
            levelstar[i] = 0;
            s+= 0;
        }
        PlayerPrefs.SetString("SaveData", s);

        for(i=0;i<characterown.Length;i++)
        {
            characterown[i] =1;
        }
        savecharacter();
    }

	/// <summary>
	/// Only ever raises a level's value, so a worse replay never lowers its stars; it changes
	/// memory only.
	/// </summary>
	public void savethis(int level, int star){ //save the level and the star achieved

		if(levelstar[level]<star) levelstar[level] =star ;
		print("really saved"+level+","+star+","+levelstar[level]);


	}

    /// <summary>
    /// Subtracts world sizes until the remainder fits inside a world. Example: 8 minus 6 leaves 2,
    /// which is less than the next world's 6, so (1,2) is returned, shown as Lab 2.3. Negative
    /// input gives (8,-1).
    /// </summary>
    public Vector2 getlevelname(int levelnow){
        if(levelnow<0) return new Vector2(8,-1);
        int i;
        for( i=0;i<level.Length;i++){
            if(levelnow-level[i]>=0)levelnow-=level[i];else break;
            
        }
        return new Vector2(i,levelnow);
    }

    /// <summary>
    /// Locked levels hold -1 and are left out of the sum.
    /// </summary>
    public int totalstar(){ //sum of stars

        int i;
        int s= 0;
        for(i=0;i<levelstar.Length;i++){
            if(levelstar[i] >0)s +=levelstar[i];
        }

		return s;
	}

    /// <summary>
    /// Opens every still-locked level whose nonzero requirement the new total meets; levels that
    /// are already open are not touched.
    /// </summary>
    public void checkunlocknewlevel(){//check and unlock new level

	guitotalstar = totalstar();
        int i;
        for(i=0;i<levelrequirestar.Length;i++){
            if(levelrequirestar[i]!=0 && guitotalstar>=levelrequirestar[i] && levelstar[i]==-1) levelstar[i]=0;
        }

    }
    /// <summary>
    /// Puts a requirement at each world boundary equal to the number of levels before it, so world
    /// 2 opens at 6 stars, world 3 at 12 and world 4 at 21. The last world's total lands in the
    /// spare slot.
    /// </summary>
    public void setlevelrequirestar(){
        int i;

        int l=0;
        for(i=0;i<level.Length;i++){
            l+=level[i];
            levelrequirestar[l]= l;
        }


    }

    /// <summary>
    /// Writes ownership as comma-separated 0/1 flags in character order, plus the selected id under
    /// its own key.
    /// </summary>
    public void savecharacter() {
        int i;
        string s = string.Empty;
        for(i=0;i<charactertex.Length;i++){

            if(i!=0)s+= ",";
            s+= characterown[i];
        }

        PlayerPrefs.SetString("charactersave", s);
        PlayerPrefs.SetInt("characterid", characterid);
    }

    /// <summary>
    /// Reads the flags by position and marks characters beyond the saved list as not owned, so a
    /// longer character list still loads an older save. A first run owns only character 0.
    /// </summary>
    public void getcharacter() {
        int i;
        if (PlayerPrefs.HasKey("charactersave"))
        {
            string[] sa = PlayerPrefs.GetString("charactersave").Split(","[0]);

            for (i = 0; i < sa.Length; i++)characterown[i] =System.Int32.Parse(sa[i]);
            for(; i < charactertex.Length;i++)  characterown[i] =0;
            characterid= PlayerPrefs.GetInt("characterid");
        }else{
            for(i= 0; i < charactertex.Length;i++)  characterown[i] =0;
            characterown[0] = 1;
            characterid = 0;
        }


    }

    /// <summary>
    /// The counter eases toward coins at 2*deltaTime per frame, so changes roll up rather than
    /// jump.
    /// </summary>
    public void Showcoin(float alpha){
        GUI.color = Color.white;
        float a = alpha;
        var b = GUI.color;
        b.a = a;
        GUI.color = b;
        GUI.DrawTexture(new Rect(sw/2+10*sr,25*sr,60*sr,60*sr),tex[7]);

        GUI.color = Color.yellow;
        a = alpha;
        b = GUI.color;
        b.a = a;
        GUI.color = b;
        coinslerp = Mathf.Lerp(coinslerp,coins,Time.deltaTime*2);
        GUI.Label(new Rect(sw/2-240*sr,0*sr,240*sr,120*sr),string.Empty+Mathf.Round(coinslerp),GUIstyle[7]);
    }

    /// <summary>
    /// Each change is saved to PlayerPrefs at once.
    /// </summary>
    public void updatecoin(int nc){
        coins = nc;
       
        PlayerPrefs.SetInt("Coin", coins);

    }
    public void getcoin(){
        if (PlayerPrefs.HasKey("Coin")) coins = PlayerPrefs.GetInt("Coin");else coins =0;
      
    }
    /// <summary>
    /// Each toggle flips its flag, saves both settings and overlays tex[8] on a muted button. The
    /// click sound plays after its own toggle, so it sounds only when effects have just been turned
    /// on.
    /// </summary>
    public void Displaymusic(){
        var wh = 80*sr;

        if(GUI.Button(new Rect(10*sr,10*sr,wh,wh),string.Empty, GUIstyle[17])){
            muteeffect = 1-muteeffect;
            if(muteeffect ==0)buttonclick.Play();
            savemusic();
        }
        if(GUI.Button(new Rect(10*sr+20*sr+wh,10*sr,wh,wh),string.Empty, GUIstyle[18])){
            mutemusic = 1-mutemusic;
            if(mutemusic ==1) bgm.Stop();else bgm.Play();
            savemusic();
            if(muteeffect ==0)buttonclick.Play();
        }

        if(muteeffect==1) GUI.DrawTexture(new Rect(10*sr,10*sr,wh,wh),tex[8]);
        if(mutemusic==1) GUI.DrawTexture(new Rect(10*sr+20*sr+wh,10*sr,wh,wh),tex[8]);
    }
    public void getmusic(){//get music setting
        if(PlayerPrefs.HasKey("muteeffect"))muteeffect = PlayerPrefs.GetInt("muteeffect");
        if(PlayerPrefs.HasKey("mutemusic"))mutemusic = PlayerPrefs.GetInt("mutemusic");
    }

    public void savemusic(){//save music setting
        PlayerPrefs.SetInt("muteeffect", muteeffect);
        PlayerPrefs.SetInt("mutemusic", mutemusic);
    }
    /// <summary>
    /// Shows the zone only when it is ready; the reward is granted in HandleShowResult, not here.
    /// </summary>
    public void ShowAd(string zone) {
        if(Advertisement.IsReady(zone)){
            var options = new ShowOptions{ resultCallback = HandleShowResult};
            Advertisement.Show(zone,options);
        }

    }
    public void UpdateHealthm(int nhp){
        tempplayerhpm=nhp;
    }
    public void HandleShowResult(ShowResult result) {
        switch(result) {
              case ShowResult.Finished:
                // Watching the whole ad gives the earned coins (at least 10) plus 100, as the
                // offer names; advertised hides the offer for this result screen.
                updatecoin(coins+Mathf.Clamp(coinsadded,10,coinsadded)+100);
                advertised=1;
                 break;
              case ShowResult.Skipped:
                 Debug.Log("The ad was skipped before reaching the end.");
                 break;
              case ShowResult.Failed:
                 Debug.LogError("The ad failed to be shown.");
                 break;
        }
    }
    /// <summary>
    /// Receives the StartGame message sent to this object and clears the coins earned for the new
    /// run.
    /// </summary>
    public void StartGame(int level){
        coinsadded = 0;
    }

    /// <summary>
    /// Loads the stored best and creates the key as 0 on first run.
    /// </summary>
    public void Initendlesshighscore(int nscore){

        if(PlayerPrefs.HasKey("endlesshighscore"))endlesshighscore = PlayerPrefs.GetInt("endlesshighscore");
        else PlayerPrefs.SetInt("endlesshighscore", 0);
    }
    /// <summary>
    /// Stores a score only when it beats the current best.
    /// </summary>
    public void Updateendlesshighscore(int nscore){
        if(endlesshighscore<nscore){endlesshighscore=nscore;PlayerPrefs.SetInt("endlesshighscore", nscore);}
    }

    public void InitLeftHander(int nh)
    {
        if(PlayerPrefs.HasKey("lefthander"))lefthander = PlayerPrefs.GetInt("lefthander");
    }
    public void UpdateLeftHander(int nh)
    {
        lefthander = nh;
		PlayerPrefs.SetInt("lefthander", nh);
    }

    /// <summary>
    /// Spawns the square burst at the origin as a screen transition effect.
    /// </summary>
    public void ShowSquareEffect()
    {
        Object.Instantiate(draweffectA,Vector3.zero,Quaternion.identity);
    }

    /// <summary>
    /// Returns false at the first unowned character and true only when every character is owned.
    /// </summary>
    public bool checkallunlocked()
    {
        int i;
        for(i=0;i<characterown.Length;i++)
        if(characterown[i]==0) return false;
        return true;
    }
    /// <summary>
    /// Draws the star icon top right with guitotalstar beside it.
    /// </summary>
    public void ShowStar(float alpha){
        GUI.color = color[0]*0.3f;
        float a = alpha;
        var b = GUI.color;
        b.a = a;
        GUI.color = b;

        GUI.DrawTexture(new Rect(sw-100*sr,0*sr,100*sr,100*sr),tex[4]);
        GUI.color = color[0];
        a = alpha;
        b = GUI.color;
        b.a = a;
        GUI.color = b;
        GUI.Label(new Rect(sw-100*sr-200*sr,0*sr,200*sr,100*sr),guitotalstar+"",GUIstyle[7]);
    }
    /// <summary>
    /// Result-screen leaderboard button; the UI is opened by a message to another component.
    /// </summary>
    public void ShowLeaderboard(float alpha){
        GUI.color =Color.white;
        float a = alpha;
        var b = GUI.color;
        b.a = a;
        GUI.color = b;
        if(GUI.Button(new Rect(sw/2-50*sr,sh/2-450*sr,100*sr,100*sr),string.Empty,GUIstyle[22]))SendMessage("ShowLeaderboardUIopen",0);
    }
    public void ShowLeaderboard2(float alpha){
        GUI.color =Color.white;
        float a = alpha;
        var b = GUI.color;
        b.a = a;
        GUI.color = b;
        if(GUI.Button(new Rect(sw-330*sr,20*sr,80*sr,80*sr),string.Empty,GUIstyle[22]))SendMessage("ShowLeaderboardUIopen",0);
    }
    /// <summary>
    /// Opens the star leaderboard from the level list through a message.
    /// </summary>
    public void ShowStarLeaderboard(float alpha){
        GUI.color =Color.white;
        float a = alpha;
        var b = GUI.color;
        b.a = a;
        GUI.color = b;
        if(GUI.Button(new Rect(sw-80*sr,130*sr,80*sr,80*sr),string.Empty,GUIstyle[22]))SendMessage("ShowStarLeaderboardUIopen",0);
    }

    /// <summary>
    /// Hidden once noads is 1; the purchase itself is handled by whichever component receives
    /// "BuyNoAds".
    /// </summary>
    public void DisplayNoAdsButton(float alpha){

        GUI.color =Color.white;
        float a = alpha;
        var b = GUI.color;
        b.a = a;
        GUI.color = b;
        if(noads==0&&GUI.Button(new Rect(0*sr,sh-150*sr,100*sr,100*sr),string.Empty,GUIstyle[25])) SendMessage("BuyNoAds");
    }
    public void UpdateAds(){
        noads = 1;
    }
    /// <summary>
    /// Defaults to showing ads when no "NoAds" key exists.
    /// </summary>
    public void InitAds(){
        noads =0;
        if(PlayerPrefs.HasKey("NoAds"))noads = PlayerPrefs.GetInt("NoAds");
    }
}
