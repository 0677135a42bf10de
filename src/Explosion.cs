/*
 * Pools explosion effects. SetCreateAttributes caches the Animator, which every ReUse path then
 * uses. Each static ReUse overload takes the first instance in ExplosionInative, shows it at a
 * position and scale, removes it from the pool and plays a sound (for the comSom overload, only
 * when comSom is true). Of the three paths, only the (pos, localScale) overload sets
 * BaseIsEnabled, which FixedUpdate needs before it moves the explosion with the player ship.
 * Destroy hides the effect and returns it to the pool.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Explosion : Base
{
    public Explosion() :base()
    {
    }

    public static List<Explosion> ExplosionInative = new List<Explosion>();
    private Animator animator;

    #region Funcoes Default

    public void SetCreateAttributes()
    {
        animator = GetComponent<Animator>();
    }

    #endregion Funcoes Default

    #region ReUse

    public static void ReUse(Vector3 pos)
    {
        // Nothing is shown if the pool is empty.
        var inative = ExplosionInative.FirstOrDefault();
        if(inative != null)
        {
            inative.StartCoroutine(inative.ReUseCoroutine(pos));
        }        
    }

    /// <summary>
    /// Shows the explosion at twice the normal size, whatever size its last use left.
    /// </summary>
    private IEnumerator ReUseCoroutine(Vector3 pos)
    {
        GetComponent<Renderer>().enabled = true;
        animator.enabled = true;

        transform.position = pos;

        transform.localScale = new Vector3(2, 2, 2);

        // FirstOrDefault chose index 0, so this removes this instance. It runs before the yield,
        // so two calls in one frame get different instances.
        ExplosionInative.RemoveAt(0);
        AudioEffect.Current.PlayExplosion();

        yield return null;
    }

    /// <summary>
    /// The sound plays only when comSom is true.
    /// </summary>
    public static void ReUse(Vector3 pos, Vector3 localScale, bool comSom)
    {
        var inative = ExplosionInative.FirstOrDefault();
        if (inative != null)
        {
            inative.StartCoroutine(inative.ReUseCoroutine(pos, localScale, comSom));
        }        
    }

    private IEnumerator ReUseCoroutine(Vector3 pos, Vector3 localScale, bool comSom)
    {
        GetComponent<Renderer>().enabled = true;
        animator.enabled = true;

        transform.position = pos;
        transform.localScale = localScale;

        ExplosionInative.RemoveAt(0);
        if (comSom)
        {
            AudioEffect.Current.PlayExplosion();
        }

        yield return null;
    }

    public static void ReUse(Vector3 pos, Vector3 localScale)
    {
        var inative = ExplosionInative.FirstOrDefault();
        if (inative != null)
        {
            inative.StartCoroutine(inative.ReUseCoroutine(pos, localScale));
        }       
    }

    private IEnumerator ReUseCoroutine(Vector3 pos, Vector3 localScale)
    {
        GetComponent<Renderer>().enabled = true;
        animator.enabled = true;

        transform.position = pos;
        transform.localScale = localScale;

        ExplosionInative.RemoveAt(0);
        AudioEffect.Current.PlayExplosion();

        BaseIsEnabled = true;

        yield return null;
    }

    #endregion ReUse

    #region First Call

    private void FixedUpdate()
    {
        if (!BaseIsEnabled)
        {
            return;
        }

        Util.MoveBySpaceShip(gameObject);
    }

    #endregion First Call

    #region Inative

    public void Destroy()
    {
        StartCoroutine(WaitDisable());
    }

    private IEnumerator WaitDisable()
    {
        GetComponent<Renderer>().enabled = false;
        animator.enabled = false;

        // The instance goes back into the pool only at the end of the frame in which it was
        // hidden.
        yield return new WaitForEndOfFrame();
        ExplosionInative.Add(this);

        BaseIsEnabled = false;
    }

    #endregion Inative
}
