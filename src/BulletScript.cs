/*
 * Drives one projectile or hazard from spawn to removal. Start plays its sound, launches or
 * parents it by Stype and finds a target; FixedUpdate moves it by Mtype and runs timed attacks by
 * Atype while the game is not paused; collisions call Hit, which decides by Dtype whether to run
 * Kill. Kill disables the collider before its first yield, so repeated calls from Update or Hit
 * after expiry do nothing more. Collobj is shared by Start and Kill: it is this object, or a child
 * named "laser" when this object has no Collider2D.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class BulletScript : MonoBehaviour
{
	public int damage = 1;
	public AudioSource soundeffect;
	public int hitoffset;
	// start
	public int Stype;
	public int side;
	// movement
	public int Mtype;
	[HideInInspector]
	public GameObject parentobj;
	[HideInInspector]
	public GameObject target;
	float btimer;
	public float blife;
	public float Sforce;
	public float Storque;
	public float force;
	public float torque;
	public Vector2 movescale;
	// attack
	public int Atype;
	int deading;
	public Vector2 Sforcex;
	public Vector2 Sforcey;
	public Vector2 Srotation;
	float delayshoottimer;
	public float delayshoot;
	float blinktimer;
	int blinkswitch;
	public GameObject bullet;
	// defence
	public int Dtype;
	public bool thishitbullet;
	public bool bullethitthis;
	public bool RemoveFromParent;
	public GameObject Collobj;
	public GameObject deadeffect;
	public Vector2 deadscale;
	// perks
	public Vector2 aiminterval;
	float rocketaimtimer;
	Vector3 rocketaimtarget;

	// runtime
	public virtual void Start()
	{
		if(soundeffect != null && ((StartScript)Camera.main.GetComponent(typeof(StartScript))).muteeffect == 0 && ((StartScript)Camera.main.GetComponent(typeof(StartScript))).GUIstate >= 2) soundeffect.Play();
		// Moves the object up one level in the hierarchy, to its grandparent, before any Stype
		// parenting.
		if(RemoveFromParent == true) transform.parent = transform.parent.parent;
		btimer = Time.time + blife;
		// find target
		if(GameObject.Find("Player") != null && target == null) target = GameObject.Find("Player").gameObject;
		// find collider object
		if(GetComponent(typeof(Collider2D)) != null) Collobj = gameObject; else Collobj = transform.Find("laser").gameObject;
		// Stype 0 pushes along local up with Sforce; 2 pushes with random amounts from the Sforcex
		// range along up and the Sforcey range along right; 3 first turns by a random angle from
		// Srotation so the push goes along the new up. All three add a random torque between
		// -Storque and Storque.
		switch(Stype)
		{
			case 0:
				if(GetComponent(typeof(Rigidbody2D)) != null)
				{
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddForce(transform.up * Sforce);
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddTorque(Storque * Random.Range(-1f, 1f));
				}
				break;
			case 1:
				// Stype 1 makes the bullet follow parentobj, which must be set by whoever spawns
				// it.
				transform.parent = parentobj.transform;
				break;
			case 2:
				if(GetComponent(typeof(Rigidbody2D)) != null)
				{
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddForce(transform.up * Random.Range(Sforcex.x, Sforcex.y));
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddForce(transform.right * Random.Range(Sforcey.x, Sforcey.y));
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddTorque(Storque * Random.Range(-1f, 1f));
				}
				break;
			case 3:
				if(GetComponent(typeof(Rigidbody2D)) != null)
				{
				Quaternion startrotation = transform.localRotation;
				Vector3 startangles = startrotation.eulerAngles;
				startangles.z = transform.localRotation.eulerAngles.z + Random.Range(Srotation.x, Srotation.y);
				startrotation.eulerAngles = startangles;
				transform.localRotation = startrotation;
				((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddForce(transform.up * Sforce);
				((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddTorque(Storque * Random.Range(-1f, 1f));
				}
				break;
		}
		switch(Atype)
		{
			case 1:
				// Arms the single delayed shot that FixedUpdate fires once Time.time passes this
				// mark.
				delayshoottimer = Time.time + delayshoot;
				break;
		}
	}

	public virtual void Update()
	{
		// Pitch is 1 at a time scale of 5, and slows or speeds up with the game clock.
		if(soundeffect != null) soundeffect.pitch = Time.timeScale / 5;
		// This runs every frame after expiry, but Kill exits at once after its first call has
		// disabled the collider.
		if(Time.time > btimer) StartCoroutine(Kill());
	}

	public virtual void FixedUpdate()
	{
		// Movement and attacks stop entirely while paused or when there is no target.
		if(deading == 0 && ((StartScript)Camera.main.GetComponent(typeof(StartScript))).pausing == 0)
		if(target != null)
		{
			switch(Mtype)
			{
				case 0:
					break;
				case 1:
					// Turns partly toward the target each step and then thrusts along the new up,
					// so the bullet curves in to home.
					FaceTarget(target.transform.position);
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddForce(transform.up * force);
					break;
				case 2:
					// Eases scale toward movescale at Time.deltaTime/2 per step, with ±5% jitter
					// that makes the size flicker.
					float scalex = Mathf.Lerp(transform.localScale.x, movescale.x, Time.deltaTime / 2) * Random.Range(0.95f, 1.05f);
					Vector3 scale = transform.localScale;
					scale.x = scalex;
					transform.localScale = scale;
					float scaley = Mathf.Lerp(transform.localScale.y, movescale.y, Time.deltaTime / 2) * Random.Range(0.95f, 1.05f);
					scale = transform.localScale;
					scale.y = scaley;
					transform.localScale = scale;
					break;
				case 3:
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddForce(transform.up * force);
					// Between aim points it just thrusts forward; at each aim point it drops its
					// velocity, takes a strong impulse toward the target and snaps its rotation to
					// face it.
					if(Time.time > rocketaimtimer)
					{
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).velocity = Vector3.zero;
					// The target offset times 10 keeps the same direction, so the facing below
					// points straight at the target.
					rocketaimtarget = transform.position + (target.transform.position - transform.position) * 10;
					((Rigidbody2D)GetComponent(typeof(Rigidbody2D))).AddForce(Vector3.Normalize(target.transform.position - transform.position) * force * 100);
					// Next re-aim happens after a random delay drawn from aiminterval.
					rocketaimtimer = Time.time + Random.Range(aiminterval.x, aiminterval.y);
					Vector3 difference = rocketaimtarget - transform.position;
					float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
					// Subtracting 90 degrees makes local up, not local right, point along the
					// angle: a target straight to the right gives 0, so the rotation is -90.
					Quaternion rotation = Quaternion.AngleAxis(rotationZ - 90, Vector3.forward);
					transform.rotation = rotation;
					}
					break;
				case 4:
					Quaternion spinrotation = transform.localRotation;
					Vector3 spinangles = spinrotation.eulerAngles;
					// Spins a fixed 0.3 degrees per physics step.
					spinangles.z = transform.localRotation.eulerAngles.z + 0.3f;
					spinrotation.eulerAngles = spinangles;
					transform.localRotation = spinrotation;
					break;
				case 5:
					// A laser between an enemy and its own target; it stays only while parentobj
					// exists and both that enemy and its target still have a rotatorobj.
					if(parentobj != null && ((EnemyScript)parentobj.GetComponent(typeof(EnemyScript))).rotatorobj != null && ((EnemyScript)((EnemyScript)parentobj.GetComponent(typeof(EnemyScript))).target.GetComponent(typeof(EnemyScript))).rotatorobj != null)
					{
						float laserscalex = Mathf.Lerp(transform.localScale.x, movescale.x, Time.deltaTime / 2) * Random.Range(0.9f, 1.1f);
						Vector3 laserscale = transform.localScale;
						laserscale.x = laserscalex;
						transform.localScale = laserscale;
						// Length along y is the distance to the target, with the origin pinned to
						// parentobj's position.
						float laserscaley = Vector3.Distance(transform.position, target.transform.position);
						laserscale = transform.localScale;
						laserscale.y = laserscaley;
						transform.localScale = laserscale;
						transform.position = parentobj.transform.position;
						FaceTarget(gameObject, ((EnemyScript)parentobj.GetComponent(typeof(EnemyScript))).target.transform.position);
					} else Destroy(gameObject);
					break;
			}
			switch(Atype)
			{
				case 1:
					if(Time.time > delayshoottimer)
					{
						GameObject temp = Instantiate(bullet, transform.position, transform.rotation);
                        temp.transform.parent = transform.root.transform;
                        // Pushes the timer far ahead so the shot fires only once.
                        delayshoottimer = Time.time + 99999999;
					}
					break;
				case 2:
					if(Time.time > blinktimer)
					{
						// Each toggle waits a quarter of the remaining life, so blinking speeds up
						// near expiry: with 8 s left the next toggle comes in 2 s, then in 1.5 s.
						blinktimer = Time.time + (btimer - Time.time) / 4;
						if(blinkswitch == 0)
						{
							((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color = Color.black;
							blinkswitch = 1;
						} else {
							((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color = Color.grey;
							blinkswitch = 0;
						}
					}
					break;
			}
		}
	}
	// damage

	public virtual void Hit(int tagid)
	{
		// Dtype 0 and 2 die on any hit, 1 ignores hits, and 3 dies only when hit by tag id 2, a
		// bullet.
		switch(Dtype)
		{
			case 0:
				StartCoroutine(Kill());
				break;
			case 1:
				break;
			case 2:
				StartCoroutine(Kill());
				break;
			case 3:
				if(tagid == 2) StartCoroutine(Kill());
				break;
		}
	}

	public virtual IEnumerator Kill()
	{
		if(GetComponent(typeof(Collider2D)) != null) Collobj = gameObject; else Collobj = transform.Find("laser").gameObject;
		// The collider doubles as an alive flag: disabling it before the first yield stops a
		// second Kill from repeating the effects.
		if(((Collider2D)Collobj.GetComponent(typeof(Collider2D))).enabled == true)
		{
			switch(Dtype)
			{
				case 2:
					// Dtype 2 spawns its bullet prefab on death under the root.
					GameObject temp = Instantiate(bullet, transform.position, transform.rotation);
					temp.transform.parent = transform.root.transform;
					break;
			}
			if(deadeffect != null) Instantiate(deadeffect, transform.position, transform.rotation);
			if(transform.Find("Effect") != null) ((ParticleSystem)transform.Find("Effect").GetComponent(typeof(ParticleSystem))).Stop();
			((Collider2D)Collobj.GetComponent(typeof(Collider2D))).enabled = false;
			if(gameObject.GetComponent(typeof(Rigidbody2D)) != null) ((Rigidbody2D)gameObject.GetComponent(typeof(Rigidbody2D))).velocity = Vector3.zero;
			// Dtype 3 is removed at once; the others shrink toward deadscale over 30 steps of 0.02
			// s, about 0.6 s, before being destroyed.
			switch(Dtype)
			{
				case 3:
					break;
				default:
					int i = 0;
					Vector2 size = new Vector2();
					size.x = transform.localScale.x;
					size.y = transform.localScale.y;
					for(i = 0; i < 30; i++)
					{
						size.x = Mathf.Lerp(size.x, deadscale.x, Time.deltaTime * 4);
						size.y = Mathf.Lerp(size.y, deadscale.y, Time.deltaTime * 4);
						transform.localScale = new Vector3(size.x,
							size.y,
							1);
						yield return new WaitForSeconds(0.02f);
					}
					break;
			}
			Destroy(gameObject);
		}
	}

	public virtual void OnTriggerExit2D(Collider2D other)
	{
		// Clears hitoffset once the bullet has left its parent's trigger.
		if(other.gameObject == parentobj && hitoffset == 1) hitoffset = 0;
	}

	public virtual void OnTriggerEnter2D(Collider2D other)
	{
		// Both checks ignore bullets on the same side and objects without a BulletScript; each Hit
		// gets the tag id of what hit it.
		if(thishitbullet == true && other.gameObject.tag == "Bullet" && ((BulletScript)other.gameObject.GetComponent(typeof(BulletScript))) != null && ((BulletScript)other.gameObject.GetComponent(typeof(BulletScript))).side != side) other.SendMessage("Hit", gettagid(gameObject.tag));
		if(bullethitthis == true && other.gameObject.tag == "Bullet" && ((BulletScript)other.gameObject.GetComponent(typeof(BulletScript))) != null && ((BulletScript)other.gameObject.GetComponent(typeof(BulletScript))).side != side) Hit(gettagid(other.gameObject.tag));
	}
	// other scripts

	public virtual void FaceTarget(Vector3 target)
	{
		Vector3 difference = target - transform.position;
		float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
		Quaternion rotation = Quaternion.AngleAxis(rotationZ - 90, Vector3.forward);
		// Slerping by Time.deltaTime*torque turns only part of the way each call, so a larger
		// torque turns faster and zero never turns.
		transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * torque);
	}

	public virtual void FaceTarget(GameObject gameObject, Vector3 target)
	{
		Vector3 difference = target - gameObject.transform.position;
		float rotationZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
		Quaternion rotation = Quaternion.AngleAxis(rotationZ - 90, Vector3.forward);
		gameObject.transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * torque);
	}

	public virtual int gettagid(string tag)
	{
		// Unknown tags map to 0, the same as Player.
		switch(tag)
		{
			case "Player":
				return 0;
			case "Enemy":
				return 1;
			case "Bullet":
				return 2;
			default:
				return 0;
		}
	}
}
