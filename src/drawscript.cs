/*
 * Grows or shrinks the object's uniform scale toward targetsize once triggerme is called, easing
 * it a little each frame. init puts the scale back to initsize, stops the easing and restarts any
 * attached particle system.
 */
using System;
using UnityEngine;

[Serializable]
public class drawscript : MonoBehaviour
{
    private int trigger;

    public float targetsize;

    public float initsize;

    private float size;

    public virtual void Start()
    {
        size = initsize;
        trigger = 0;
    }

    public virtual void Update()
    {
        if (trigger == 1)
        {
            transform.localScale = new Vector3(size, size, size);
            // The factor is deltaTime*3, so at 60 fps about 5% of the remaining gap closes each
            // frame. Size nears targetsize but never quite reaches it.
            size = Mathf.Lerp(size, targetsize, Time.deltaTime * 3);
        }
    }

    public virtual void triggerme()
    {
        trigger = 1;
    }

    public virtual void StopParticle()
    {
        ((ParticleSystem)GetComponent(typeof(ParticleSystem))).Stop();
    }

    public virtual void init()
    {
        print("OKK");
        trigger = 0;
        size = initsize;
        transform.localScale = new Vector3(size, size, size);
        if ((ParticleSystem)GetComponent(typeof(ParticleSystem)) != null)
            ((ParticleSystem)GetComponent(typeof(ParticleSystem))).Play();
    }
}
