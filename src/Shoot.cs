/*
 * Manages a pool of reusable projectiles. Idle shots wait in ShootsInative, and the static ReUse
 * takes the first idle shot of the requested type. It then places, aims and shows that shot
 * through a coroutine. FixedUpdate moves the shot each physics step and retires it once it leaves
 * the view. A valid hit also retires it through WaitAction, which hides it, returns it to the pool
 * and spawns an explosion.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class Shoot : Base {

    /// <summary>
    /// Idle shots ready for reuse: WaitAction adds to it and the ReUse coroutine removes from it.
    /// </summary>
    public static List<Shoot> ShootsInative = new List<Shoot>();
    public static List<Shoot> Shoots = new List<Shoot>();

    public GameObject Smoke;

    private int count = 0;
    private ParticleEmitter partEmi;

    private Vector3 newPos;
    private Vector3 vAux;
    /// <summary>
    /// Scale handed to Explosion.ReUse when a shot ends.
    /// </summary>
    private Vector3 vExplosion = new Vector3(0.2f, 0.2f, 0.2f);
    private bool inScreen = false;

    public Shoot() {
        BaseObjType = EObjType.SHOOT;
    }

    /// <summary>
    /// Sets partEmi, which ReUse and WaitAction both dereference, so it has to run before the shot
    /// is first fired.
    /// </summary>
    public void SetCreateAttributes() {
        partEmi = Smoke.GetComponent<ParticleEmitter>();
        Util.SetInvisible(this);
    }

    public void ResetAttributes() {
        count = 0;
        // Until OnBecameVisible fires again, collisions are ignored.
        inScreen = false;
    }

    public static void ReUse(GameObject owner, Vector3 dir, Vector3 pos, Quaternion rotation, EObjType shootType) {

        // If no idle shot of this type exists, the request is silently dropped.
        Shoot shootNow = ShootsInative.FirstOrDefault(n => n.BaseObjType == shootType);
        if (shootNow != null) {
            shootNow.StartCoroutine(ReUse(shootNow, owner, dir, pos, rotation, shootType));
        }
    }

    public static IEnumerator ReUse(Shoot shoot, GameObject owner, Vector3 dir, Vector3 pos, Quaternion rotation, EObjType shootType) {

        ShootsInative.Remove(shoot);
        shoot.ResetAttributes();
        shoot.transform.position = pos;
        shoot.transform.rotation = rotation;
        shoot.BaseDir = dir.Copy();
        shoot.Owner = owner;
        shoot.BaseIsEnabled = true;
        shoot.partEmi.emit = true;
        Util.SetVisible(shoot);
        shoot.Smoke.GetComponent<Renderer>().enabled = true;

        yield return null;
    }

    private void FixedUpdate() {

        if (Game.GameOver && !BaseGameOver) {
            BaseGameOver = true;
            Util.SetInvisible(this);
            Smoke.GetComponent<Renderer>().enabled = false;
            return;
        }

        // Steps 1/3.4, about 0.29 units per physics step, whatever BaseDir's length, flattened
        // onto z = 0.
        newPos = transform.position + (BaseDir.normalized / 3.4f);
        newPos.z = 0.0f;
        transform.position = newPos;

        // The off-screen test runs only about every 42 physics steps rather than every step.
        if (count == 42) {
            vAux = Camera.main.WorldToViewportPoint(transform.position);
            // A shot is retired only once it is 0.1 viewport units beyond any edge.
            if (vAux.x < -0.1f || vAux.x > 1.1f || vAux.y < -0.1f || vAux.y > 1.1f) {
                StartCoroutine(WaitAction());
            }
            count = 0;
        }
        ++count;
    }

    private void OnTriggerEnter2D(Collider2D collider) {
        StartCoroutine(CollisionManager(collider));
    }

    private IEnumerator CollisionManager(Collider2D collider) {

        if (collider == null) {
            yield break;
        }

        // Only hits of a shot in flight and on screen count, and pickups and the shooter itself are
        // ignored.
        if (BaseIsEnabled && inScreen && collider.GetComponent<Item>() == null && Owner != null && collider.gameObject != null && Owner.GetInstanceID() != collider.gameObject.GetInstanceID()) {
            StartCoroutine(WaitAction());
        }

        yield return null;
    }

    private IEnumerator WaitAction() {
        BaseIsEnabled = false;
        partEmi.emit = false;
        Smoke.GetComponent<Renderer>().enabled = false;
        Util.SetInvisible(this);
        ShootsInative.Add(this);
        Explosion.ReUse(transform.position, vExplosion);
        yield return null;
    }

    /// <summary>
    /// Hits only count while the shot is visible.
    /// </summary>
    private void OnBecameVisible() {
        inScreen = true;
    }

    private void OnBecameInvisible() {
        inScreen = false;
    }
}
