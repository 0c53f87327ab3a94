/*
 * Runs a short-lived visual or sound effect that eases its scale toward targetsize and its alpha
 * toward targetalpha, then destroys itself when its lifetime runs out. Start records the starting
 * size and alpha; each FixedUpdate applies the current values and then steps them toward the
 * targets, so each change shows one step late. All rates are divided by timescaleconstant, and
 * that constant also sets the sound pitch and stretches Blife.
 */
using UnityEngine;

[System.Serializable]
public class EffectScript : MonoBehaviour
{
	public AudioSource soundeffect;
	public bool destroyparent;
	public bool makeparent;
	float btimer;
	public float Blife;
	Vector2 size;
	public Vector2 targetsize;
	float alpha;
	public float targetalpha;
	public float speed = 1;
	public bool targetsizebool = true;
	public bool targetalphabool = true;
	int timescalefactor = 0;
	int timescaleconstant = 5;

	public virtual void Start()
	{
		// Detaches to the grandparent, so the effect survives its parent being destroyed.
		if(makeparent == true) transform.parent = transform.parent.transform.parent;
		// A zero speed would freeze the size easing, so it becomes 1.
		if(speed == 0) speed = 1;
		// Lifetime is scaled by timescaleconstant, the normal time scale.
		Blife *= timescaleconstant;
		// For example, a Blife of 2 becomes 10, so the effect lasts 10 s of Time.time.
		btimer = Time.time + Blife;
		size.x = transform.localScale.x;
		size.y = transform.localScale.y;
		if(GetComponent(typeof(SpriteRenderer)) != null) alpha = ((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color.a;
		if(GetComponent(typeof(TextMesh)) != null) alpha = ((TextMesh)GetComponent(typeof(TextMesh))).color.a;
		// Any particle system on the effect is stopped at once.
		if(GetComponent(typeof(ParticleSystem)) != null) ((ParticleSystem)GetComponent(typeof(ParticleSystem))).Stop();
		if(soundeffect != null && ((StartScript)Camera.main.GetComponent(typeof(StartScript))).muteeffect == 0 && ((StartScript)Camera.main.GetComponent(typeof(StartScript))).GUIstate >= 2) soundeffect.Play();
	}

	public virtual void FixedUpdate()
	{
		if(Time.timeScale != 0) timescalefactor = (int)Time.timeScale;
		if(soundeffect != null) soundeffect.pitch = Time.timeScale / timescaleconstant;
		if(Time.time > btimer)
		{
			// With destroyparent set, the parent goes too.
			if(destroyparent == true) Destroy(transform.parent.gameObject);
			Destroy(gameObject);
		} else {
			transform.localScale = new Vector3(size.x,
				size.y,
				1);
			if(GetComponent(typeof(SpriteRenderer)) != null)
			{
				Color spritecolor = ((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color;
				spritecolor.a = alpha;
				((SpriteRenderer)GetComponent(typeof(SpriteRenderer))).color = spritecolor;
			}
			if(GetComponent(typeof(TextMesh)) != null)
			{
				Color textcolor = ((TextMesh)GetComponent(typeof(TextMesh))).color;
				textcolor.a = alpha;
				((TextMesh)GetComponent(typeof(TextMesh))).color = textcolor;
			}
			if(targetsizebool == true) 
			{
				// The step is Time.deltaTime*2/5*speed; alpha below uses *3/5 and ignores speed.
				size.x = Mathf.Lerp(size.x, targetsize.x, Time.deltaTime * 2 / timescaleconstant * speed);
				size.y = Mathf.Lerp(size.y, targetsize.y, Time.deltaTime * 2 / timescaleconstant * speed);
			}
			if(targetalphabool == true) alpha = Mathf.Lerp(alpha, targetalpha, Time.deltaTime * 3 / timescaleconstant);
		}
	}
}
