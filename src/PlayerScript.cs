/*
 * Drives a player object in a Unity 2D game. Each fixed step it reads mouse and touch input into
 * pointer slots, turns drags into forces on the Rigidbody2D and rotates the object by its id. It
 * also keeps a skill energy that refills over time and with kills, and a full charge can trigger a
 * time-scale or fade skill. The HUD shows health, energy, controls and a damage flash. Getmpos
 * must run before the force loop so that lmpos holds the previous step's pointers. The timeslowing
 * flag ties together SkillActivate, SkillDeactivate, the energy drain and Update's auto-fire.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class PlayerScript : MonoBehaviour
{
	public bool joystickcontrol;

	public bool fakeplayer;

	public int playerid;

	public GUIStyle[] GUIstyle;

	public Color[] color = new Color[4];

	public float force;

	public GameObject spawner;

	public Texture[] tex;

	public float doubleclickinterval;

	public int timeslow;

	public int timeslowt;

	public int timeslowc;

	public float invertenergym;

	public Sprite[] clocktex;

	public float invertaddrate;

	public float invertenergyaddkill;

	public float invertdecreaserate;

	public GameObject playerbullet;

	public GameObject playerskillbullet;

	/// <summary>
	/// Screen positions for up to 10 pointers in this step; a slot with no pointer holds the epos
	/// sentinel.
	/// </summary>
	private Vector2[] mpos = new Vector2[10];

	/// <summary>
	/// Pointer positions from the previous fixed step, compared slot by slot with mpos.
	/// </summary>
	private Vector2[] lmpos = new Vector2[10];

	/// <summary>
	/// Sentinel meaning "no pointer in this slot", matched by the equality checks in FixedUpdate.
	/// </summary>
	private Vector2 epos = new Vector2(-10f, -10f);

	private Vector3 startpos;

	private Vector3 endpos;

	private Vector3 movev;

	private GameObject Hpobj;

	private GameObject Hpobjc;

	public GameObject skillpickup;

	public GameObject skilleffect;

	public float shootinterval;

	private float shoottimer;

	private float sw;

	private float sh;

	private float sr;

	private float lclicktime;

	[HideInInspector]
	public int timeslowing;

	private float targeta;

	private int timescalefactor;

	/// <summary>
	/// SkillDeactivate restores Time.timeScale to this value, and several lerps and the energy
	/// refill divide Time.deltaTime by it.
	/// </summary>
	private int timescaleconstant = 5;

	private float frosty;

	private GameObject invertobj;

	private GameObject invertenergyobj;

	private float invertenergy;

	private float invertenergydisplay;

	private Vector3 lpos;

	private int spawnedpickup;

	private GameObject bulletspawnobj;

	private Color damageeffcolor;

	public virtual void Start()
	{
		sw = Screen.width;
		sh = Screen.height;
		// Scales GUI sizes against an 800-pixel-wide layout; for example, 1600 pixels wide gives
		// sr 2 and a control size of 300.
		sr = sw / 800f;
		startpos = Vector3.zero;
		Hpobj = GameObject.Find("GUI-Hp").gameObject;
		Hpobjc = GameObject.Find("GUI-HpCircle").gameObject;
		invertobj = GameObject.Find("GUI-Invert").gameObject;
		invertenergyobj = GameObject.Find("GUI-InvertEnergyA").gameObject;
		invertenergy = 0f;
		// Starts both arrays at the sentinel so the first Getmpos sees no previous pointer.
		for (int i = 0; i < 10; i++)
		{
			mpos[i] = new Vector2(-10f, -10f);
		}
		for (int j = 0; j < lmpos.Length; j++)
		{
			lmpos[j] = mpos[j];
		}
	}

	public virtual void Update()
	{
		// For these ids the player fires every shootinterval seconds while the skill is active;
		// SkillActivate resets shoottimer so the first shot is immediate.
		switch (playerid)
		{
		case 14:
			break;
		case 18:
		case 26:
		case 27:
		case 29:
			if (timeslowing != 0 && Time.time > shoottimer)
			{
				shoottimer = shootinterval + Time.time;
				Shoot();
			}
			break;
		}
		// Outside active play, both arrays are cleared, so positions from before a pause never
		// pair with new input and apply one sudden force.
		if (((StartScript)Camera.main.GetComponent(typeof(StartScript))).pausing == 0 && ((StartScript)Camera.main.GetComponent(typeof(StartScript))).GUIstate == 2)
		{
			return;
		}
		for (int i = 0; i < 10; i++)
		{
			mpos[i] = new Vector2(-10f, -10f);
		}
		for (int j = 0; j < lmpos.Length; j++)
		{
			lmpos[j] = mpos[j];
		}
	}

	public virtual void Shoot()
	{
		// Spawns the bullet 0.2 units ahead along transform.up, parents it under
		// GameScript.spawnparent and keeps a reference so SkillDeactivate for id 29 can destroy
		// it.
		GameObject bullet = Instantiate(playerbullet, transform.position + transform.up * 0.2f, transform.rotation);
		bullet.transform.parent = ((GameScript)Camera.main.GetComponent(typeof(GameScript))).spawnparent.transform;
		((BulletScript)bullet.GetComponent(typeof(BulletScript))).parentobj = gameObject;
		bulletspawnobj = bullet;
	}

	public virtual void FixedUpdate()
	{
		// A zero time scale is skipped, so timescalefactor keeps its last nonzero value.
		if (Time.timeScale != 0f)
		{
			timescalefactor = (int)Time.timeScale;
		}
		if (!fakeplayer)
		{
			DisplayHealth();
			// The spawnedpickup latch allows one pickup at a time until collecting it resets the
			// latch in OnTriggerEnter2D.
			if (invertenergy >= invertenergym && spawnedpickup == 0)
			{
				spawnedpickup = 1;
				StartCoroutine(SpawnSkill());
			}
		}
		if (((StartScript)Camera.main.GetComponent(typeof(StartScript))).pausing == 0 && ((StartScript)Camera.main.GetComponent(typeof(StartScript))).GUIstate == 2)
		{
			Getmpos();
			for (int i = 0; i < mpos.Length; i++)
			{
				// In drag mode, each pointer present in both steps pushes the body in its drag
				// direction, with distance capped at 2; for example, a drag of 1 unit right with
				// force 10 adds a force of 10 to the right.
				if (!joystickcontrol)
				{
					if (mpos[i] != epos && lmpos[i] != epos)
					{
						startpos = mtoworldpos(mpos[i]);
						endpos = mtoworldpos(lmpos[i]);
						movev = -Vector3.Normalize(startpos - endpos) * force * Mathf.Clamp(Vector3.Distance(startpos, endpos), 0f, 2f);
						((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddForce(-movev);
					}
				}
				else if (mpos[i] != epos && lmpos[i] == epos)
				{
					// In joystick mode a newly pressed pointer sets the stick origin, and two
					// presses within doubleclickinterval try the skill; presses in the same step
					// share Time.time and don't count.
					startpos = mtoworldpos(mpos[i]);
					if (lclicktime != Time.time && Time.time - lclicktime < doubleclickinterval && invertenergy > 0f)
					{
						SkillActivate();
					}
					lclicktime = Time.time;
				}
				else if (mpos[i] != epos && lmpos[i] != epos)
				{
					// A held pointer pulls toward its current position from the stored origin,
					// with distance capped at 3 and scaled by 1/40; for example, force 40 and a
					// finger 2 units right give a force of 2 to the right.
					endpos = mtoworldpos(lmpos[i]);
					movev = -Vector3.Normalize(startpos - endpos) * force * Mathf.Clamp(Vector3.Distance(startpos, endpos), 0f, 3f) / -40f;
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddForce(-movev);
				}
			}
		}
		// These ids turn to face their travel direction; the second group spins 1 degree each
		// fixed step instead.
		switch (playerid)
		{
		case 0:
		case 1:
		case 5:
		case 12:
		case 14:
		case 17:
		case 18:
		case 22:
		case 23:
		case 24:
		case 26:
		case 28:
		case 29:
			// Skipped when the object hasn't moved, since a zero offset would give atan2 an angle
			// of 0 and snap the rotation.
			if (lpos != transform.position)
			{
				FaceTarget(lpos);
			}
			break;
		case 2:
		case 4:
		case 6:
		case 7:
		case 8:
		case 10:
		case 11:
		case 13:
		case 16:
		case 19:
		case 20:
		case 21:
		case 25:
		case 27:
		{
			Quaternion localRotation = transform.localRotation;
			Vector3 eulerAngles = localRotation.eulerAngles;
			eulerAngles.z = transform.localRotation.eulerAngles.z + 1f;
			localRotation.eulerAngles = eulerAngles;
			transform.localRotation = localRotation;
			break;
		}
		}
		// Saved after rotating so the next step's FaceTarget can measure this step's movement.
		lpos = transform.position;
	}

	public virtual void OnGUI()
	{
		GUI.color = damageeffcolor;
		// Damage sets targeta to 0.8, which then eases toward 0 to fade the full-screen tex[1]
		// overlay tinted with damageeffcolor.
		targeta = Mathf.Lerp(targeta, 0f, Time.deltaTime / timescaleconstant);
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, targeta);
		GUI.DrawTexture(new Rect(0f, 0f, sw, sh), tex[1]);
		// Eases toward timeslowing (0 or 1), so the invert object around the player grows to scale
		// 10 while the skill is active.
		frosty = Mathf.Lerp(frosty, timeslowing, Time.deltaTime);
		invertobj.transform.position = transform.position;
		invertobj.transform.localScale = new Vector3(frosty * 10f, frosty * 10f, 1f);
		if (!fakeplayer)
		{
			DisplayControls();
		}
	}

	public virtual void DisplayControls()
	{
		GUI.color = Color.white;
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
		float size = 150f * sr;
		// Rest position of the stick knob; with size 150 and a right-handed layout on an 800-wide
		// screen, x = 800 - 75 - 225 = 500.
		float x = ((((StartScript)Camera.main.GetComponent(typeof(StartScript))).lefthander != 0) ? (size * 1.5f - size / 2f) : (sw - size / 2f - size * 1.5f));
		// With no mouse or first touch the knob sits at rest; otherwise it follows the pointer,
		// with y flipped because GUI coordinates start at the top.
		if (mpos[0].x == -10f)
		{
			GUI.DrawTexture(new Rect(x, sh - size / 2f - size * 1.5f, size, size), tex[3]);
		}
		else
		{
			GUI.DrawTexture(new Rect(mpos[0].x - size / 6f, sh - mpos[0].y - size / 6f, size / 2f, size / 2f), tex[3]);
		}
		GUI.color = new Color(GUI.color.r, GUI.color.g, GUI.color.b, 0.5f);
		x = ((PlayerPrefs.GetInt("lefthander") != 0) ? 0f : (sw - size * 3f));
		// The 3×size drag pad in the bottom corner is drawn only in drag mode.
		if (!joystickcontrol)
		{
			GUI.DrawTexture(new Rect(x, sh - size * 3f, size * 3f, size * 3f), tex[2]);
		}
	}

	/// <summary>
	/// Needs invertenergy exactly equal to invertenergym, which the clamps make reachable. Most ids
	/// set timeslowing and timeScale 1, id 11 also fires a bullet and id 18 a skill bullet. Id 17
	/// instead disables its collider and fades to 0.2 alpha.
	/// </summary>
	public virtual void SkillActivate()
	{
		shoottimer = Time.time;
		switch (playerid)
		{
		case 11:
			if (invertenergy == invertenergym)
			{
				Instantiate(playerbullet, transform.position + new Vector3(0f, 0.5f, 0f), Quaternion.identity);
				timeslowing = 1;
				Time.timeScale = 1f;
				timescalefactor = (int)Time.timeScale;
			}
			break;
		case 17:
		{
			if (invertenergy != invertenergym)
			{
				break;
			}
			((Collider2D)GetComponent(typeof(Collider2D))).enabled = false;
			Color spritecolor = ((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color;
			spritecolor.a = 0.2f;
			((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color = spritecolor;
			timeslowing = 1;
			break;
		}
		case 18:
			if (invertenergy == invertenergym)
			{
				timeslowing = 1;
				Time.timeScale = 1f;
				timescalefactor = (int)Time.timeScale;
				Instantiate(playerskillbullet, transform.position + new Vector3(0f, 0f, 0f), Quaternion.identity);
			}
			break;
		default:
			if (invertenergy == invertenergym)
			{
				timeslowing = 1;
				Time.timeScale = 1f;
				timescalefactor = (int)Time.timeScale;
			}
			break;
		}
	}

	/// <summary>
	/// Runs only while timeslowing is 1, so repeated calls from the drain do nothing. It restores
	/// timeScale to timescaleconstant, id 17 restores alpha and collider, and id 29 destroys the
	/// last bullet from Shoot.
	/// </summary>
	public virtual void SkillDeactivate()
	{
		switch (playerid)
		{
		case 11:
			if (timeslowing == 1)
			{
				timeslowing = 0;
				Time.timeScale = timescaleconstant;
				timescalefactor = (int)Time.timeScale;
			}
			break;
		case 17:
		{
			if (timeslowing != 1)
			{
				break;
			}
			timeslowing = 0;
			Color spritecolor = ((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color;
			spritecolor.a = 1;
			((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color = spritecolor;
			((Collider2D)GetComponent(typeof(Collider2D))).enabled = true;
			break;
		}
		case 29:
			if (timeslowing == 1)
			{
				timeslowing = 0;
				Time.timeScale = timescaleconstant;
				Destroy(bulletspawnobj);
			}
			break;
		default:
			if (timeslowing == 1)
			{
				timeslowing = 0;
				Time.timeScale = timescaleconstant;
				timescalefactor = (int)Time.timeScale;
			}
			break;
		}
	}

	public virtual void DisplayHealth()
	{
		int hp = ((hpScript)GetComponent(typeof(hpScript))).hp;
		int mhp = ((hpScript)GetComponent(typeof(hpScript))).mhp;
		// Ranges from 0.5 at 0 hp to 1.5 at full hp; for example, 30 of 60 gives 1.0. Subtracting
		// 0.5 later gives the colour blend fraction.
		float hpscale = hp * 1f / mhp + 0.5f;
		((TextMesh)Hpobj.GetComponent(typeof(TextMesh))).text = string.Empty + hp;
		Vector3 localScale = Hpobjc.transform.localScale;
		localScale.x = Mathf.Lerp(Hpobjc.transform.localScale.x, hpscale, Time.deltaTime / timescaleconstant);
		Hpobjc.transform.localScale = localScale;
		localScale.y = Mathf.Lerp(Hpobjc.transform.localScale.y, hpscale, Time.deltaTime / timescaleconstant);
		Hpobjc.transform.localScale = localScale;
		((TextMesh)Hpobj.GetComponent(typeof(TextMesh))).color = Color.Lerp(color[1], color[0], hpscale - 0.5f);
		((SpriteRenderer)Hpobjc.GetComponent(typeof(SpriteRenderer))).color = Color.Lerp(color[3], color[2], hpscale - 0.5f);
		invertenergydisplay = Mathf.Lerp(invertenergydisplay, invertenergy, Time.deltaTime * 2f);
		((SpriteRenderer)invertenergyobj.GetComponent(typeof(SpriteRenderer))).sprite = clocktex[(int)Mathf.Round(invertenergy / invertenergym * 24f)];
		// While active, energy drains at invertdecreaserate and ends the skill at 0; otherwise it
		// refills at invertaddrate scaled by deltaTime/timescaleconstant.
		if (timeslowing == 1)
		{
			invertenergy -= Time.deltaTime * invertdecreaserate;
			if (invertenergy <= 0f)
			{
				SkillDeactivate();
			}
		}
		else
		{
			invertenergy += Time.deltaTime / timescaleconstant * invertaddrate;
		}
		invertenergy = Mathf.Clamp(invertenergy, 0f, invertenergym);
	}

	public virtual Vector3 mtoworldpos(Vector2 pos)
	{
		// Projects onto the camera's near clip plane.
		return Camera.main.ScreenToWorldPoint(new Vector3(pos.x, pos.y, Camera.main.nearClipPlane));
	}

	public virtual void Getmpos()
	{
		// Copies current slots to lmpos before clearing them, so FixedUpdate compares with the
		// last step. Touches overwrite the mouse in slot 0, and touches beyond 10 are ignored.
		for (int i = 0; i < lmpos.Length; i++)
		{
			lmpos[i] = mpos[i];
		}
		for (int j = 0; j < 10; j++)
		{
			mpos[j] = new Vector2(-10f, -10f);
		}
		if (Input.GetMouseButton(0))
		{
			mpos[0] = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
		}
		for (int k = 0; k < Input.touchCount; k++)
		{
			if (k >= 10)
			{
				break;
			}
			mpos[k] = new Vector2(Input.GetTouch(k).position.x, Input.GetTouch(k).position.y);
		}
	}

	public virtual void Safe()
	{
		// Resets the damage overlay tint to white.
		damageeffcolor = Color.white;
	}

	/// <summary>
	/// Visual only; id 14 gets the black tint but no flash alpha.
	/// </summary>
	public virtual void Damage(int dmg)
	{
		if (!fakeplayer)
		{
			damageeffcolor = Color.black;
			if (playerid != 14)
			{
				targeta = 0.8f;
			}
		}
	}

	public virtual void FaceTarget(Vector3 target)
	{
		Vector3 difference = target - transform.position;
		float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
		Quaternion rotation = Quaternion.AngleAxis(rotationZ + 90f, Vector3.forward);
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * 10f);
	}

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		// A coin adds 5 to StartScript.coinsadded and spawns an effect. A skill pickup tries
		// SkillActivate, which only works at full energy, and clears the spawn latch.
		if (other.gameObject.tag == "coin")
		{
			((StartScript)Camera.main.gameObject.GetComponent(typeof(StartScript))).coinsadded = ((StartScript)Camera.main.gameObject.GetComponent(typeof(StartScript))).coinsadded + 5;
			Instantiate(((GameScript)Camera.main.gameObject.GetComponent(typeof(GameScript))).coineffect, other.gameObject.transform.position, Quaternion.identity);
			Destroy(other.gameObject);
		}
		if (other.gameObject.tag == "skill")
		{
			SkillActivate();
			spawnedpickup = 0;
			Instantiate(skilleffect, other.transform.position, Quaternion.identity);
			Destroy(other.gameObject);
		}
	}

	/// <summary>
	/// Places the pickup at a random x in ±2.5 and y in ±4.5 with a random spin. It grows toward
	/// 0.2 over 30 frames, then snaps to 0.2, and stops early if the pickup is collected (Unity's
	/// destroyed-object null check).
	/// </summary>
	public virtual IEnumerator SpawnSkill()
	{
		GameObject pickup = Instantiate(skillpickup, new Vector3(UnityEngine.Random.Range(-2.5f, 2.5f), UnityEngine.Random.Range(-4.5f, 4.5f), -1f), Quaternion.identity);
		Quaternion rotation = pickup.transform.rotation;
		Vector3 eulerAngles = rotation.eulerAngles;
		eulerAngles.z = UnityEngine.Random.Range(0, 360);
		rotation.eulerAngles = eulerAngles;
		pickup.transform.rotation = rotation;
		pickup.transform.parent = ((GameScript)Camera.main.GetComponent(typeof(GameScript))).spawnparent.transform;
		float size = 0f;
		for (int i = 0; i < 30; i++)
		{
			if (pickup == null)
			{
				break;
			}
			Vector3 localScale = pickup.transform.localScale;
			localScale.x = size;
			pickup.transform.localScale = localScale;
			localScale.y = size;
			pickup.transform.localScale = localScale;
			size = Mathf.Lerp(size, 0.2f, Time.deltaTime * 2f);
			yield return null;
		}
		if (pickup != null)
		{
			size = 0.2f;
			Vector3 localScale = pickup.transform.localScale;
			localScale.x = size;
			pickup.transform.localScale = localScale;
			localScale.y = size;
			pickup.transform.localScale = localScale;
		}
	}

	public virtual void SetHp0()
	{
		((TextMesh)Hpobj.GetComponent(typeof(TextMesh))).text = "0";
	}

	public virtual void KilledEnemy()
	{
		// Kills add energy, clamped like the timed refill.
		invertenergy += invertenergyaddkill;
		invertenergy = Mathf.Clamp(invertenergy, 0f, invertenergym);
	}
}
