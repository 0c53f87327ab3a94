/*
 * Keeps health for players and enemies and turns 2D contacts into Damage messages. Enemies that
 * touch a player deal 1, bullets deal their BulletScript damage (their own or their parent's), and
 * hearts heal players. Damage filters by the PlayerScript playerid and then calls hit, which
 * lowers hp and places effects under the object named "EmptyEnemy". hit sends Kill once hp crosses
 * zero, and Kill ends the game for a player.
 */
using System;
using UnityEngine;

[Serializable]
public class hpScript : MonoBehaviour
{
    public bool fakeplayer;

    public int hp;

    public int mhp;

    public GameObject deadeffect;

    public GameObject damageeffect;

    private GameObject spawnparent;

    public virtual void Start()
    {
        // hit and Kill parent their effects under spawnparent, so Update repeats this lookup each
        // frame while it is null.
        spawnparent = GameObject.Find("EmptyEnemy").gameObject;
    }

    public virtual void Update()
    {
        if (spawnparent == null)
            spawnparent = GameObject.Find("EmptyEnemy").gameObject;
    }

    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        // Only enemies whose EnemyScript spawning is 0 deal contact damage, and their velocity is
        // then zeroed.
        if (gameObject.tag == "Player" && other.gameObject.tag == "Enemy" && ((EnemyScript)other.gameObject.GetComponent(typeof(EnemyScript))).spawning == 0)
        {
            gameObject.SendMessage("Damage", 1);
            ((Rigidbody2D)other.gameObject.GetComponent(typeof(Rigidbody2D))).velocity = Vector3.zero;
        }
    }

    public virtual void OnTriggerEnter2D(Collider2D other)
    {
        if (gameObject.tag == "Enemy" || gameObject.tag == "Player")
        {
            if (other.gameObject.tag == "Bullet")
            {
                if ((BulletScript)other.gameObject.GetComponent(typeof(BulletScript)) != null)
                {
                    // A bullet with nonzero hitoffset skips its parentobj. With hitoffset 0 it can
                    // hit any object, including that one.
                    if (((BulletScript)other.gameObject.GetComponent(typeof(BulletScript))).hitoffset == 0 ||
                        ((BulletScript)other.gameObject.GetComponent(typeof(BulletScript))).parentobj != gameObject)
                    {
                        // gettagid gives Player 0 and Enemy 1. Enemies are hit by every bullet,
                        // whatever its side, while a player is hit only by bullets whose side is
                        // not 0.
                        if (gettagid(gameObject.tag) != ((BulletScript)other.gameObject.GetComponent(typeof(BulletScript))).side || gettagid(gameObject.tag) == 1)
                        {
                            gameObject.SendMessage("Damage", ((BulletScript)other.gameObject.GetComponent(typeof(BulletScript))).damage);
                            // Hit is passed the target's tag id.
                            other.gameObject.SendMessage("Hit", gettagid(gameObject.tag));
                        }
                    }
                }
                else if (gettagid(gameObject.tag) != ((BulletScript)other.gameObject.transform.parent.GetComponent(typeof(BulletScript))).side || gettagid(gameObject.tag) == 1)
                {
                    // For a Bullet-tagged child without its own BulletScript, the parent's script
                    // supplies side and damage and receives Hit. This branch has no parentobj
                    // test.
                    gameObject.SendMessage("Damage", ((BulletScript)other.gameObject.transform.parent.GetComponent(typeof(BulletScript))).damage);
                    other.gameObject.transform.parent.gameObject.SendMessage("Hit", gettagid(gameObject.tag));
                }
            }
        }
        if (gameObject.tag == "Player" && other.gameObject.tag == "heart")
        {
            // Healing stops at mhp, but the heart is consumed and its effect spawned even at full
            // hp.
            if (hp < mhp)
                hp++;
            Instantiate(((GameScript)Camera.main.GetComponent(typeof(GameScript))).hearteffect, other.transform.position, Quaternion.identity);
            Destroy(other.gameObject);
        }
    }

    public virtual void Damage(int dmg)
    {
        // fakeplayer objects ignore all damage.
        if (!fakeplayer)
        {
            if ((PlayerScript)GetComponent(typeof(PlayerScript)) != null)
            {
                int playerid = ((PlayerScript)GetComponent(typeof(PlayerScript))).playerid;
                // The integer Random.Range(1,100) returns 1 to 99, so playerid 10 avoids the hit
                // and sends Safe on 50 of 99 rolls.
                if (playerid != 10)
                {
                    // playerid 14 takes no damage while timeslowing is nonzero.
                    if (playerid != 14)
                        hit(dmg);
                    else
                        if (((PlayerScript)GetComponent(typeof(PlayerScript))).timeslowing == 0)
                            hit(dmg);
                }
                else
                    if (UnityEngine.Random.Range(1, 100) >= 50)
                        SendMessage("Safe");
                    else
                        hit(dmg);
            }
            else
                hit(dmg);
        }
    }

    public virtual void hit(int dmg)
    {
        // hp is not clamped and can go below zero.
        hp -= dmg;
        if (damageeffect != null)
        {
            GameObject effect = Instantiate(damageeffect, transform.position, transform.rotation);
            // Effects are parented under spawnparent, which Start and Update look up by name.
            effect.transform.parent = spawnparent.transform;
        }
        // Only the hit that takes hp to zero kills; a second hit in the same step would kill twice.
        if (hp <= 0 && hp + dmg > 0)
        {
            // Example: hp 2 and dmg 3 leave hp at -1, and since -1+3 > 0 the kill runs. A later
            // hit of 1 leaves -2, and since -1 is not above zero it does not repeat. An enemy
            // whose target is tagged Player tells that target KilledEnemy first.
            if (gameObject.tag == "Enemy" && ((EnemyScript)gameObject.GetComponent(typeof(EnemyScript))).target != null &&
                ((EnemyScript)gameObject.GetComponent(typeof(EnemyScript))).target.tag == "Player")
            {
                ((EnemyScript)gameObject.GetComponent(typeof(EnemyScript))).target.SendMessage("KilledEnemy");
            }
            // SendMessage reaches every component on the object with a Kill method, not only this
            // one.
            gameObject.SendMessage("Kill");
        }
    }

    public virtual void Kill()
    {
        if (deadeffect != null)
        {
            GameObject effect = Instantiate(deadeffect, transform.position, transform.rotation);
            effect.transform.parent = spawnparent.transform;
        }
        if (gameObject.tag == "Player")
        {
            // A dying player is told SetHp0, then the main camera receives EndGame with 2.
            gameObject.SendMessage("SetHp0");
            Camera.main.gameObject.SendMessage("EndGame", 2);
        }
    }

    public virtual int gettagid(string tag)
    {
        // Unknown tags map to 0 like Player, so the bullet side check treats them as the player's
        // side.
        int result = 0;
        switch (tag)
        {
            default:
                {
                    result = 0;
                    break;
                }
            case "Player":
                {
                    result = 0;
                    break;
                }
            case "Enemy":
                {
                    result = 1;
                    break;
                }
            case "Bullet":
                {
                    result = 2;
                    break;
                }
        }
        return result;
    }
}
