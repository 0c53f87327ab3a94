/*
 * Drives one 2D enemy. Start picks a spawn position and heading from Spawntype and Stype, records
 * the prefab's scale and starts the SpawnSize grow-in. FixedUpdate then moves and fires according
 * to Mtype and Atype, but only while the enemy is not dying, the game is unpaused and spawning is
 * done. Every shot goes through Shoot, which spawns a BulletScript projectile under the enemy's
 * parent. For Atype 2, a detached rotator aims at a partner enemy found by
 * FindRandomGameObjectName, and Predictline fires a bullet2 preview before each shot. Kill runs
 * when Elife expires: it shrinks the enemy, may award coins, then destroys it.
 */
using UnityEngine;

[System.Serializable]
public class EnemyScript : MonoBehaviour
{
    // Atype: 0=Normal 1=Cooldown 2=RotatorTurret
    // Dtype: 0=Fade 1=Shoot on Death

    public bool dropcoins;

    public float force;
    public float rotatespeed;

    public int Spawntype;
    
    // 0=Random 1=Edges 2=Next2player

    public int Stype;
    public int Mtype;
    public int Atype;
    public int Dtype;

    public GameObject bullet;
    public GameObject bullet2;
    public GameObject predictor;
    public Vector2 cooldowninterval;
    public Vector2 noncoolinterval;
    public Vector2 shootinterval;
    public float shootoffset;
    public float shootdelay;
    public Vector2 walkinterval;

    public float Elife;

    /// <summary>
    /// Set to the Player object in Start, except for Atype 2, where it is chosen later among other
    /// enemies.
    /// </summary>
    [HideInInspector] public GameObject target;
    float size;
    float targetsize;
    /// <summary>
    /// Equals 1 while SpawnSize is growing the enemy; FixedUpdate skips all movement and shooting
    /// until it returns to 0.
    /// </summary>
    [HideInInspector] public int spawning;
    /// <summary>
    /// Set to 1 as soon as Kill starts, which stops every later FixedUpdate step for this enemy.
    /// </summary>
    int deading;

    /// <summary>
    /// Absolute Time.time at which the next shot is due, not a countdown.
    /// </summary>
    float shoottimer;

    int timescalefactor = 1;
    /// <summary>
    /// Multiplies every random shot interval and divides the turn rate in FaceTarget, so shots are
    /// spaced and turning is damped by the same factor.
    /// </summary>
    int timescaleconstant = 5;

    float shootdelaytimer;
    /// <summary>
    /// Stays 0 when Elife is 0; the expiry check in FixedUpdate then also tests Elife itself.
    /// </summary>
    float elifetimer;

    float walkrandomtimer;
    Vector3 walktarget;
    float cooldowntimer;
    /// <summary>
    /// Atype 1 phase flag: 1 while cooling (no shots), 0 while firing is allowed.
    /// </summary>
    int cooling;

    GameObject predictorobj;
    /// <summary>
    /// Equals 1 once the preview for the current Atype 2 shot has started; it is reset when the
    /// real shot fires, so each cycle gets one preview.
    /// </summary>
    int predicted;
    [HideInInspector] public GameObject rotatorobj;

    // Use this for initialization
    public virtual void Start()
    {
        if (Atype == 2)
        {
            // The rotator is moved to the enemy's parent, so it no longer inherits the enemy's own
            // rotation; FixedUpdate copies the enemy's position onto it every step.
            rotatorobj = transform.Find("rotator").gameObject;
            rotatorobj.transform.parent = this.transform.parent;
        }
        else
        {
            target = GameObject.Find("Player").gameObject;
        }

        if (Spawntype == 0)
        {
            this.transform.position = new Vector3(Random.Range(-3f, 3f), Random.Range(-5f, 5f), 0);
        }
        else if (Spawntype == 1)
        {
            // Each edge case sets z so transform.up points into the field: the top edge (y 5)
            // faces down at 180, the bottom faces up at 0, the right edge (x 3) faces -x at 90,
            // and the left faces +x at -90.
            switch (Random.Range(0, 4))
            {
                case 0:
                    this.transform.position = new Vector3(Random.Range(-3f, 3f), 5, 0);
                    Quaternion q = this.transform.rotation;
                    Vector3 euler = q.eulerAngles;
                    euler.z = 180;
                    q.eulerAngles = euler;
                    this.transform.rotation = q;
                    break;
                case 1:
                    this.transform.position = new Vector3(Random.Range(-3f, 3f), -5, 0);
                    Quaternion q1 = this.transform.rotation;
                    Vector3 euler1 = q1.eulerAngles;
                    euler1.z = 0;
                    q1.eulerAngles = euler1;
                    this.transform.rotation = q1;
                    break;
                case 2:
                    this.transform.position = new Vector3(3, Random.Range(-5f, 5f), 0);
                    Quaternion q2 = this.transform.rotation;
                    Vector3 euler2 = q2.eulerAngles;
                    euler2.z = 90;
                    q2.eulerAngles = euler2;
                    this.transform.rotation = q2;
                    break;
                case 3:
                    this.transform.position = new Vector3(-3, Random.Range(-5f, 5f), 0);
                    Quaternion q3 = this.transform.rotation;
                    Vector3 euler3 = q3.eulerAngles;
                    euler3.z = -90;
                    q3.eulerAngles = euler3;
                    this.transform.rotation = q3;
                    break;
            }
        }
        else if (Spawntype == 2)
        {
            // Places the enemy within ±1 unit of the target on each axis. This relies on target
            // having been set above.
            this.transform.position = new Vector3(target.transform.position.x + Random.Range(-1f,1f),this.transform.position.y, this.transform.position.z);
            this.transform.position = new Vector3(this.transform.position.x, target.transform.position.y + Random.Range(-1f, 1f), this.transform.position.z);
            GetComponent<Rigidbody2D>().AddTorque(100);
        }

        if (Stype == 1)
        {
            // The integer Random.Range returns -50 to 49, so the heading is tilted by up to about
            // 50 degrees either way.
            float z = this.transform.rotation.eulerAngles.z + Random.Range(-50,50);
            Quaternion q = this.transform.rotation;
            Vector3 euler = q.eulerAngles;
            euler.z = z;
            q.eulerAngles = euler;
            this.transform.rotation = q;
        }

        if (predictor != null)
        {
            predictorobj = Instantiate(predictor, this.transform.position, this.transform.rotation);
            predictorobj.transform.parent = this.transform;
        }

        // Captured before SpawnSize runs, because SpawnSize grows the scale from zero toward this
        // value.
        this.targetsize = this.transform.localScale.x;
        if (Elife != 0)
        {
            elifetimer = Time.time + Elife;
        }

        StartCoroutine(SpawnSize());

        if (Atype == 0)
        {
            // Only Atype 0 gets its first shot scheduled here. For example, shootinterval (1, 2)
            // puts the first shot 5 to 10 seconds after spawn.
            shoottimer = Time.time + timescaleconstant * Random.Range(shootinterval.x, shootinterval.y);
        }
    }

    public virtual void FixedUpdate()
    {
        if (Time.timeScale != 0)
        {
            // The cast truncates, so a timeScale of 1.5 gives 1. A value of 0 is skipped so that
            // pausing keeps the last factor.
            timescalefactor = (int)Time.timeScale;
        }

        if (deading == 0)
        {
            if (Camera.main.GetComponent<StartScript>().pausing == 0)
            {
                if (spawning == 0)
                {
                    //BASIC MOVE
                    if (Mtype == 0)
                    {
                        if (target != null)
                        {
                            FaceTarget(this.gameObject, target.transform.position);
                            GetComponent<Rigidbody2D>().AddForce(transform.up * force);
                        }
                    }
                    else if (Mtype == 1)
                    {
                        if (Time.time > shootdelaytimer)
                        {
                            if (target != null)
                            {
                                FaceTarget(this.gameObject, target.transform.position);
                                GetComponent<Rigidbody2D>().AddForce(transform.up * force);
                            }
                        }
                    }
                    else if (Mtype == 2)
                    {

                    }
                    else if (Mtype == 3)
                    {
                        if (Time.time > shootdelaytimer)
                        {
                            if (target != null)
                            {
                                FaceTarget(this.gameObject, target.transform.position);
                            }
                        }
                    }
                    else if (Mtype == 4)
                    {
                        // A new destination is picked when the timer runs out or when the enemy
                        // comes within 1 unit of the current one.
                        if (Time.time > walkrandomtimer || Vector3.Distance(transform.position, walktarget) <= 1)
                        {
                            walkrandomtimer = Time.time + Random.Range(walkinterval.x, walkinterval.y);
                            // Random.Range(0, 2) is 0 or 1, so the sign term is -1 or +1. The
                            // target's x lies in ±2..3 and its y in ±3..5, which keeps it near one
                            // of four corner regions.
                            walktarget = new Vector3(Random.Range(2f, 3f) * (Random.Range(0, 2) * 2 -1), Random.Range(3f, 5f) * (Random.Range(0, 2) * 2 - 1), 0);
                        }
                        FaceTarget(this.gameObject, walktarget);
                        GetComponent<Rigidbody2D>().AddForce(transform.up * force);
                    }


                    if (predictorobj != null && shoottimer - Time.time < 3)
                    {
                        // The scale shrinks steadily as the shot nears. With 3 s left it is 1.2,
                        // with 1.5 s left it is 0.95, and at 0 s it is 0.7, where it stays while
                        // the shot is held back. This only runs in the last 3 seconds, so the
                        // scale never goes above 1.2.
                        float s = Mathf.Clamp01((shoottimer - Time.time) / 3) * 0.5f + 0.7f;
                        predictorobj.transform.localScale = new Vector3(s, s, 1);
                    }



                    //SHOT
                    if (Atype == 0)
                    {
                        if (Time.time > shoottimer)
                        {
                            shoottimer = Time.time + timescaleconstant * Random.Range(shootinterval.x, shootinterval.y);
                            Shoot(bullet);
                        }
                    }
                    else if (Atype == 1)
                    {
                        // With cooldowntimer and cooling both starting at 0, the first step enters
                        // cooling, so an Atype 1 enemy never fires before its first cooldown ends.
                        if (Time.time > cooldowntimer)
                        {
                            if (cooling == 0)
                            {
                                cooldowntimer = Time.time + Random.Range(cooldowninterval.x, cooldowninterval.y);
                                cooling = 1;
                            }
                            else
                            {
                                cooldowntimer = Time.time + Random.Range(noncoolinterval.x, noncoolinterval.y);
                                cooling = 0;
                            }
                        }

                        if (cooling == 0)
                        {
                            if (Time.time > shoottimer)
                            {
                                shoottimer = Time.time + timescaleconstant * Random.Range(shootinterval.x, shootinterval.y);
                                Shoot(bullet);
                            }
                        }
                    }
                    else if (Atype == 2)
                    {
                        rotatorobj.transform.position = this.transform.position;

                        if (target == null)
                        {
                            // While no partner is found, this branch runs every step: the search
                            // repeats and the shot time keeps moving forward. Predictline does
                            // nothing while target is null.
                            target = FindRandomGameObjectName(this.gameObject.name);

                            StartCoroutine(Predictline());
                            // The first interval is 1.5 times a normal one; for shootinterval (1,
                            // 2) that is 7.5 to 15 seconds.
                            shoottimer = Time.time + timescaleconstant * Random.Range(shootinterval.x, shootinterval.y) * 1.5f;
                        }
                        else
                        {
                            FaceTarget(rotatorobj, target.transform.position);

                            // The preview starts 3 seconds before the shot and fires 0.5 seconds
                            // later, so it leads the real shot by about 2.5 seconds.
                            if (Time.time > shoottimer - 3 && predicted == 0)
                            {
                                predicted = 1;
                                StartCoroutine(Predictline());
                            }

                            if (Time.time > shoottimer)
                            {
                                predicted = 0;
                                shoottimer = Time.time + timescaleconstant * Random.Range(shootinterval.x, shootinterval.y);
                                GameObject obj = Shoot(bullet);
                                // The fired object must contain a child named laser with a
                                // collider. That collider is told to ignore both the shooter's and
                                // the partner's colliders, so the beam between them does not hit
                                // either end.
                                Physics2D.IgnoreCollision(obj.transform.Find("laser").GetComponent<Collider2D>(), this.gameObject.GetComponent<Collider2D>());
                                Physics2D.IgnoreCollision(obj.transform.Find("laser").GetComponent<Collider2D>(), target.gameObject.GetComponent<Collider2D>());
                            }
                        }
                    }
                }

                // When Elife is 0, elifetimer stays 0 and this test is always true, so the inner
                // Elife check is what keeps such enemies alive.
                if (Time.time > elifetimer)
                {
                    if (Elife != 0)
                    {
                        StartCoroutine(Kill());
                    }
                }
            }
        }
    }

    public virtual System.Collections.IEnumerator Predictline()
    {
        if (target != null)
        {
            // A 0.5 second wait before the bullet2 preview is fired along the rotator's current
            // aim.
            yield return new WaitForSeconds(0.5f);

            Shoot(bullet2);
        }
    }

    public virtual GameObject Shoot(GameObject bullet)
    {
        GameObject obj = null;
        if (Atype == 2)
        {
            // Atype 2 fires from the rotator's facing instead of the body's. It also hands the
            // partner to the bullet as its target.
            obj = Instantiate(bullet, this.transform.position + rotatorobj.transform.up * shootoffset, rotatorobj.transform.rotation);
            obj.transform.parent = this.transform.parent;
            obj.GetComponent<BulletScript>().parentobj = this.gameObject;
            obj.GetComponent<BulletScript>().target = target;
        }
        else
        {
            obj = Instantiate(bullet, this.transform.position + transform.up * shootoffset, this.transform.rotation);
            obj.transform.parent = this.transform.parent;
            obj.GetComponent<BulletScript>().parentobj = this.gameObject;
        }

        if (Mtype == 1)
        {
            // Only Mtype 1 sets this delay, which pauses its chasing for shootdelay seconds after
            // every shot, including the shot Dtype 1 fires on death.
            shootdelaytimer = Time.time + shootdelay;
        }

        return obj;
    }

    public virtual void FaceTarget(GameObject gameObject, Vector3 target)
    {
        Vector3 dir = target - gameObject.transform.position;
        // Subtracting 90 degrees makes transform.up, not transform.right, point at the target. A
        // target directly to the right gives angle 0 and a z rotation of -90.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        Quaternion q = Quaternion.AngleAxis(angle - 90, Vector3.forward);
        // The Slerp turns only part of the way each step, at a rate of rotatespeed divided by
        // timescaleconstant, so turning is gradual, not instant.
        gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, q, Time.deltaTime * rotatespeed/timescaleconstant);
    }

    public virtual System.Collections.IEnumerator SpawnSize()
    {
        spawning = 1;
        // About 50 steps of 0.02 seconds each, roughly one second. Each step closes part of the
        // gap to targetsize, and the scale is then snapped exactly to it.
        for (int i = 0; i < 50; i++)
        {
            size = Mathf.Lerp(size, targetsize, Time.deltaTime * 2);
            this.transform.localScale = new Vector3(size, size, 1);
            yield return new WaitForSeconds(0.02f);
        }

        this.transform.localScale = new Vector3(targetsize, targetsize, 1);
        spawning = 0;
    }

    public virtual System.Collections.IEnumerator Kill()
    {
        deading = 1;
        if (transform.GetComponent<Collider2D>() != null)
        {
            transform.GetComponent<Collider2D>().enabled = false;
        }
        // A targetsize of 0 makes the Lerp loops below shrink the enemy toward nothing.
        targetsize = 0;
        if (rotatorobj != null)
        {
            Destroy(rotatorobj);
        }

        if (dropcoins)
        {
            // && binds tighter than ||, so coins are given when Elife is 0, or when the enemy is
            // killed before its life runs out. An enemy removed because Elife expired gives none.
            if (Elife != 0 && elifetimer > Time.time || Elife == 0)
            {
                Camera.main.GetComponent<StartScript>().coinsadded = Camera.main.GetComponent<StartScript>().coinsadded + 2;
                Instantiate(Camera.main.gameObject.GetComponent<GameScript>().enemycoineffect, this.gameObject.transform.position, Quaternion.identity);
            }
        }

        int i;
        if (Dtype == 0)
        {
            for (i = 0; i < 60; i++)
            {
                size = Mathf.Lerp(size, targetsize, Time.deltaTime * 5);
                this.transform.localScale = new Vector3(size, size, 1);
                yield return new WaitForSeconds(0.02f);
            }
        }
        else if (Dtype == 1)
        {
            // Dtype 1 fires one bullet at the moment of death, before the same shrink that Dtype 0
            // uses.
            Shoot(bullet);
            for (i = 0; i < 60; i++)
            {
                size = Mathf.Lerp(size, targetsize, Time.deltaTime * 5);
                this.transform.localScale = new Vector3(size, size, 1);
                yield return new WaitForSeconds(0.02f);
            }
        }

        // The object is destroyed only after the roughly 1.2 second shrink has finished.
        Destroy(this.gameObject);
    }

    public virtual System.Collections.IEnumerator Damage(int dmg)
    {
        // Flashes the sprite grey for half a second and then sets it to black. The dmg argument is
        // not read here.
        this.GetComponent<SpriteRenderer>().color = Color.grey;
        yield return new WaitForSeconds(0.5f);
        this.GetComponent<SpriteRenderer>().color = Color.black;
    }

    public virtual GameObject FindRandomGameObjectName(string name)
    {
        int found = 0;
        GameObject[] gameObjs = new GameObject[50];

        GameObject[] gos = GameObject.FindGameObjectsWithTag("Enemy");
        foreach (GameObject go in gos)
            if (go.name == name && go != this.gameObject)
                if (go.gameObject.GetComponent<EnemyScript>().target == null || (go.gameObject.GetComponent<EnemyScript>().target != null && go.gameObject.GetComponent<EnemyScript>().target == this.gameObject))
                {
                    gameObjs[found] = go;
                    found++;
                }

        // The integer Random.Range excludes its upper bound, so the index runs from 0 to found -
        // 1. The method returns null when no candidate exists.
        return found > 0 ? gameObjs[Random.Range(0, found)] : null;
    }
}
