/*
 * Runs one pooled enemy ship, from its spawn through chasing, shooting and taking damage to its
 * return to the pool. SetCreateAttributes puts a new instance in the static EnimiesInative pool,
 * off screen and invisible. The static ReUse takes the first pooled enemy and moves it into the
 * Enemies list through ReUseCoroutine. Each FixedUpdate then steers it toward its Target (the
 * player ship, or the current Fighter), fires shots and missiles on timers, and may send it back
 * to the pool through WaitAction. Collisions lower life through Dane, swap the damage sprites, and
 * at zero life score a point and pool the enemy.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Enemy : Base
{
    public EEnemyType Type;
    [HideInInspector]
    public GameObject Shock;
    public GameObject Smoke;
    public GameObject SpaceFire;

    /// <summary>
    /// Enemies holds the active instances and EnimiesInative the pooled ones. ReUseCoroutine moves
    /// an enemy from the second list to the first, and WainActionCoroutine moves it back.
    /// </summary>
    public static List<Enemy> Enemies = new List<Enemy>();
    public static List<Enemy> EnimiesInative = new List<Enemy>();

    /// <summary>
    /// Static, so every SetCreateAttributes call overwrites it and it holds the scale of the most
    /// recently created enemy.
    /// </summary>
    public static Vector3 ScaleOriginal = new Vector3(1, 1, 1);
    private float constVelocity = 2;
    public int life = 100;
    /// <summary>
    /// Copied from life at creation, so ResetAttributes can restore full health on each reuse.
    /// </summary>
    private int lifeBKP = 100;

    public MoveObj Target;
    [HideInInspector]
    public Fighter FollowingFighter;
    private Missile followerMissil;

    private bool canShoot;


    private byte changeSprite;

    public Sprite[] Sprites = new Sprite[3];
    private int count;
    private bool inScreen;

    private DateTime misselTime = DateTime.Now;
    private OutScreenPointer outRef;

    private DateTime outTime = DateTime.Now;

    private Vector3 pos;
    private Vector3 posBack;
    private Vector3 posVP;
    /// <summary>
    /// FixedUpdate clears rescueSecureZone once distanceShip reaches this value plus 50.
    /// </summary>
    private int randomShipMinDistance = 200;
    private bool rescueSecureZone;

    private DateTime shootTime = DateTime.Now;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Milliseconds between missile launches. ResetAttributes redraws it from 4000 to 9999.
    /// </summary>
    private int useMissilTax = 4000;

    public Enemy()
    {
        BaseObjType = EObjType.ENEMY;
    }

    #region Funcoes Default

    private void Awake()
    {
        BaseObjType = EObjType.ENEMY;
    }

    /// <summary>
    /// Pools a new instance: it is placed at a random off-screen point with z forced to 0, hidden,
    /// and added to EnimiesInative so that ReUse can pick it.
    /// </summary>
    public void SetCreateAttributes()
    {
        transform.position = Util.OutScreenRandomPosition();
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        ScaleOriginal = transform.localScale;

        outRef = OutScreenPointer.ReUse(this, EObjType.ENEMY);
        randomShipMinDistance = UnityEngine.Random.Range(90, 150);

        Util.SetInvisible(this);

        EnimiesInative.Add(this);
        lifeBKP = life;
    }

    /// <summary>
    /// Needs spriteRenderer to be assigned already, which ReUseCoroutine does before it calls this
    /// method.
    /// </summary>
    public void ResetAttributes()
    {
        BaseIsEnabled = false;
        BaseDir = Vector3.up;
        shootTime = DateTime.Now;
        misselTime = DateTime.Now;
        outTime = DateTime.Now;

        outRef = OutScreenPointer.ReUse(this, EObjType.ENEMY);
        inScreen = false;

        BaseIsTarget = false;
        BaseFollowing = null;
        FollowingFighter = null;
        followerMissil = null;
        // Drawn again from 90 to 149 on every reuse.
        randomShipMinDistance = UnityEngine.Random.Range(90, 150);
        life = lifeBKP;
        rescueSecureZone = false;
        constVelocity = 2;
        count = 0;
        // Seeds posBack so the first rotation in FixedUpdate starts from the current position.
        posBack = transform.position.Copy();
        changeSprite = 0;
        spriteRenderer.sprite = Sprites[0];

        useMissilTax = UnityEngine.Random.Range(4000, 10000);
    }

    #endregion Funcoes Default

    #region Reuse

    /// <summary>
    /// Nothing spawns if the pool is empty. StartCoroutine runs ReUseCoroutine up to its yield at
    /// once, so the enemy has left EnimiesInative before a second ReUse in the same frame looks at
    /// the list.
    /// </summary>
    public static void ReUse(Vector3 pos)
    {
        var inative = EnimiesInative.FirstOrDefault();
        if(inative != null)
        {
            inative.StartCoroutine(inative.ReUseCoroutine(pos));
        }
    }

    public IEnumerator ReUseCoroutine(Vector3 pos)
    {        
        spriteRenderer = GetComponent<SpriteRenderer>();

        // The player ship is the default target. It switches to the current Fighter when one
        // exists, is not already the target, and has fewer than 2 followers.
        Target = new MoveObj(SpaceShip.Dir, SpaceShip.Current.transform, SpaceShip.Current.gameObject, SpaceShip.Current.GetComponent<Renderer>(), false);

        if(Fighter.Current != null && Target.GameObject.GetInstanceID() != Fighter.Current.gameObject.GetInstanceID() && Fighter.Current.Followers.Count < 2)
        {
            Target = new MoveObj(Fighter.Current.BaseDir.normalized, Fighter.Current.transform, Fighter.Current.gameObject, Fighter.Current.GetComponent<Renderer>(), false);
            Fighter.Current.Followers.Add(this);
        }

        // The previous pointer is released before ResetAttributes obtains a new one from
        // OutScreenPointer.ReUse.
        if (outRef != null)
        {
            outRef.WaitAnotherEnime();
            outRef = null;
        }

        ResetAttributes();

        transform.position = pos;
        // Start heading is the unit vector from the spawn point toward the target.
        BaseDir = Target.Transform.position - transform.position;
        BaseDir.Normalize();
        SpaceFire.GetComponent<Renderer>().enabled = true;
        BaseIsEnabled = true;
        Util.SetVisible(this);

        EnimiesInative.Remove(this);
        Enemies.Add(this);

        GameSequence.CreatedEnemiesTurn++;
        yield return null;
    }

    #endregion Reuse

    #region Inative

    public void WaitAction()
    {
        if(Smoke != null)
        {
            Smoke.SetActive(false);
        }

        StartCoroutine(WainActionCoroutine());
    }

    /// <summary>
    /// Returns the enemy to the pool. It takes the enemy out of Enemies, hides it, and clears the
    /// links to the missile chasing it, the Fighter that targets it, and the Fighter's follower
    /// list, so none of them keeps pointing at a pooled object.
    /// </summary>
    private IEnumerator WainActionCoroutine()
    {
        BaseIsEnabled = false;

        if (outRef != null)
        {
            outRef.WaitAnotherEnime();
        } 

        outRef = null;

        Enemies.Remove(this);

        Util.SetInvisible(this);
        EnimiesInative.Add(this);

        SpaceFire.GetComponent<Renderer>().enabled = false;

        if (Smoke != null)
        {
            Smoke.SetActive(false);
        }


        if (followerMissil != null)
        {
            followerMissil.Target = null;
            followerMissil = null;
        }

        if (FollowingFighter != null)
        {
            FollowingFighter.ResetTarget();
        }

        if (Fighter.Current != null && Fighter.Current.Followers.Any())
        {
            Fighter.Current.Followers.Remove(this);
        }

        GameSequence.DestroyedEnemiesTurn++;
        yield return null;
    }

    #endregion Inative

    #region First Call

    private void FixedUpdate()
    {    
        // BaseGameOver makes each enemy run this pooling step once after the game ends.
        if(Game.GameOver && !BaseGameOver)
        {
            BaseGameOver = true;
            WaitAction();
            return;
        }
        
        if (!BaseIsEnabled || Target == null)
        {
            return;
        }
        
        // Viewport coordinates, where 0 to 1 is on screen. The arrow and the far-off-screen check
        // near the end of this method both use them.
        posVP = Camera.main.WorldToViewportPoint(transform.position);
        Util.SetArrow(inScreen, posVP, outRef);
        MoveByShip();

        // An enemy that has been off screen for more than 20 seconds since OnBecameInvisible is
        // pooled, unless a missile is chasing it.
        if (!inScreen && (DateTime.Now - outTime).TotalSeconds > 20 && !BaseIsTarget)
        {
            WaitAction();
            return;
        }


        pos = transform.position;
        posBack = pos.Copy();

        var shipPos = Target.Transform.position;

        #region Evita se Aglomerar de Mosquitos

        // Separation: the first other on-screen enemy closer than 2 units makes this one steer
        // away from it at a slightly higher speed. The loop stops after that first match.
        for (int i = 0; i < Enemies.Count; i++)
        {
            if(Enemies[i] != null)
            {
                if (Enemies[i].inScreen && Enemies[i].gameObject != gameObject)
                {
                    if (Math.Abs((pos - Enemies[i].transform.position).magnitude) < 2)
                    {
                        BaseDir = GamePhysics.Evader(Enemies[i].transform.position, Enemies[i].BaseDir, transform.position, BaseDir, constVelocity + 1.5f, 1f);
                        break;
                    }
                }
            }
            
        }

        #endregion

        #region Segue o Míssel
        // Both values measure the distance to Target at this point, because pos still equals
        // transform.position.
        var distanceShip = Math.Abs((pos - shipPos).magnitude);
        var distanceTarget = Math.Abs((transform.position - Target.Transform.position).magnitude);

        // While a missile chases this enemy, it speeds up to 13. It pursues its target while
        // farther than 5.5 and dodges the missile when closer. It moves only 0.01 of BaseDir and
        // returns early, so it neither shoots nor runs the steering below.
        if(BaseIsTarget && BaseFollowing != null)
        {
            followerMissil = BaseFollowing.GetComponent<Missile>();

            constVelocity = 13;

            if (distanceTarget > 5.5f)
            {
                BaseDir = GamePhysics.Pursuit(shipPos, SpaceShip.Dir, pos, BaseDir, constVelocity, 0.05f);
            }
            else
            {
                BaseDir = GamePhysics.Evader(BaseFollowing.transform.position, followerMissil.Dir, pos, BaseDir, constVelocity, 0.25f);
            }

            pos += BaseDir * 2;
            transform.position += BaseDir * 0.01f; ;

            // pos is posBack plus twice BaseDir, so the sprite turns to face BaseDir.
            transform.localRotation = Quaternion.LookRotation(Vector3.forward, (pos - posBack));


            return;
        }

        #endregion


        #region IA Seguir Fighter

        // The same follower rule as in ReUseCoroutine is checked on each step, so an enemy can
        // switch to a Fighter that appears later.
        if (Fighter.Current != null && Target.GameObject.GetInstanceID() != Fighter.Current.gameObject.GetInstanceID() && Fighter.Current.Followers.Count < 2)
        {
            Target = new MoveObj(Fighter.Current.BaseDir.normalized, Fighter.Current.transform, Fighter.Current.gameObject, Fighter.Current.GetComponent<Renderer>(), false);
            Fighter.Current.Followers.Add(this);

        }
        // Once the Fighter is gone, enemies that were following it go back to the player ship.
        if (!Target.IsSpaceShip && Fighter.Current == null)
        {
            Target = new MoveObj(SpaceShip.Dir, SpaceShip.Current.transform, SpaceShip.Current.gameObject, SpaceShip.Current.GetComponent<Renderer>(), false);
        }

        // Enemies that follow the Fighter dodge the player ship when it comes within 4 units.
        if (!Target.IsSpaceShip && Vector3.Distance(SpaceShip.Current.transform.position, transform.position) < 4)
        {
            BaseDir = GamePhysics.Evader(SpaceShip.Current.transform.position, SpaceShip.Dir, transform.position, BaseDir, constVelocity + 2.5f, 1f);
        }

        #endregion

        #region IA Seguir Nave

        if (distanceShip >= (randomShipMinDistance + 50))
        {
            rescueSecureZone = false;
        }


        // Difference of the two z angles, 0 to 360; near 0 or 360 counts as aligned, and 105 to 245
        // as facing the target.
        var dif = Math.Abs(transform.rotation.eulerAngles.z - Target.Transform.rotation.eulerAngles.z);
        dif = dif > 360 ? dif - 360 : dif;
        // canShoot starts true on each step and only the retreat branch clears it.
        canShoot = true;
        // perto marks that a pursuit branch already set BaseDir on this step, which skips the
        // fallback pursuit below.
        bool perto = false;

        //Rescue
        if(distanceTarget > 8.5f)
        {
            rescueSecureZone = false;
        }


        // In the first two branches the new speed is set after Pursuit has run, so it takes effect
        // on the next step. The aligned branch slows to 13.3 within 7.8 and to 10.3 within 3.8.
        if (!inScreen)
        {
            BaseDir = GamePhysics.Pursuit(shipPos, SpaceShip.Dir, pos, BaseDir, constVelocity, 0.1f);
            constVelocity = 16.5f;
        }
        else if(distanceTarget > 9.5f)
        {
            perto = true;
            rescueSecureZone = false;
            BaseDir = GamePhysics.Pursuit(shipPos, SpaceShip.Dir, pos, BaseDir, constVelocity, 0.1f);
            constVelocity = 14.5f;
        }
        else if (!rescueSecureZone)
        {
            if (dif < 25 || dif > (360 - 25))
            {
                if (distanceTarget < 7.8f)
                {
                    perto = true;
                    rescueSecureZone = false;

                    if (distanceTarget < 3.8f)
                    {
                        constVelocity = 10.3f;
                    }
                    else
                    {
                        constVelocity = 13.3f;
                    }


                    BaseDir = GamePhysics.Pursuit(shipPos, SpaceShip.Dir, pos, BaseDir, constVelocity, 0.1f);
                }
            }
        }
        //Rescue        
        if (dif > 105 && dif < 245 && distanceTarget < 5.8f || (distanceTarget < 5.2f && rescueSecureZone) || (distanceTarget < 4.2f || rescueSecureZone))
        {
            rescueSecureZone = true;

            BaseDir = GamePhysics.Evader(shipPos, SpaceShip.Dir, pos, BaseDir, constVelocity, 0.3f);
            constVelocity = 13.8f;

            // rescueSecureZone is always true here, so speed is 16 whenever distanceTarget is
            // under 5.8.
            if ((rescueSecureZone && distanceTarget < 5.8f) || (distanceTarget < 3 && rescueSecureZone))
            {
                constVelocity = 16f;
            }

            canShoot = false;
        }
        else if(!perto && !rescueSecureZone)
        {
            rescueSecureZone = false;
            if (distanceTarget < 3.6f)
            {
                constVelocity = 8.5f;

                BaseDir = GamePhysics.Pursuit(shipPos, SpaceShip.Dir, pos, BaseDir, constVelocity, 0.1f);
            }
            else
            {
                constVelocity = 12.8f;

                BaseDir = GamePhysics.Pursuit(shipPos, SpaceShip.Dir, pos, BaseDir, constVelocity, 0.1f);
            }
        }

        // pos moves by the full BaseDir only to give a facing direction. The real movement is
        // scaled by camera size, for example 1.2 × 5 × 0.002 = 0.012 of BaseDir at a CameraSize of
        // 5.
        pos += BaseDir;
        transform.position += BaseDir * 1.2f * Util.CameraSize * 0.002f;
        transform.localRotation = Quaternion.LookRotation(Vector3.forward, (pos - posBack));
        transform.position = new Vector3(transform.position.x, transform.position.y, 0);

        //TIRO
        if ((DateTime.Now - shootTime).TotalMilliseconds > 300 && !rescueSecureZone && canShoot)
        {
            if(distanceTarget < 14)
            {
                StartCoroutine(OneShoot());
                shootTime = DateTime.Now;
            }
            
            shootTime = DateTime.Now;
        }

        if(inScreen)
        {
            // The timer resets even when no missile is launched, so an enemy within 6 units of its
            // target waits a full new interval.
            if ((DateTime.Now - misselTime).TotalMilliseconds > useMissilTax && !rescueSecureZone)
            {

                if (distanceShip > 6)
                {
                    MoveObj moveObj = new MoveObj(SpaceShip.Dir, Target.Transform, Target.GameObject, Target.Renderer, true);

                    var dirAux = GamePhysics.NewVectorBySizeAngle2(1, transform.rotation.eulerAngles.z);

                    MissileEnemy.ReUse(moveObj, transform.position, (dirAux).RotateTo(transform.rotation.eulerAngles.z), transform.rotation, gameObject);
                    misselTime = DateTime.Now;
                }

                misselTime = DateTime.Now;
            }
        }
        

        #endregion

        // About every 21 steps, an enemy that is far outside the view (viewport below -1.5 or
        // above 2.5) is pooled.
        if (count > 20)
        {
            if (posVP.x < -1.5f || posVP.x > 2.5f || posVP.y < -1.5f || posVP.y > 2.5f)
            {
                WaitAction();
            }

            count = 0;
        }
        count++;
    }

    #endregion First Call

    #region Collision

    /// <summary>
    /// The coroutine runs synchronously up to its first yield, so the damage is applied within this
    /// same callback.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (!BaseIsEnabled || collider == null)
        {
            return;
        }

        StartCoroutine(CollisionManager(collider));
    }

    private IEnumerator CollisionManager(Collider2D collider)
    {
        if (!BaseIsEnabled || collider == null)
        {
            yield break;
        }

        if (Util.ColliderHasBaseClass(collider))
        {
            if (!BaseIsEnabled)
            {
                yield break;
            }
            var typeAux = collider.GetComponent<Base>().BaseObjType;

            bool rivalPoint = false;

            switch (typeAux)
            {
                case EObjType.SHOOT:
                case EObjType.ARMOR_SHOOT:
                    Dane(-10);

                    break;

                case EObjType.ENEMY_SHOOT:
                    break;

                case EObjType.MISSILE_ENEMY:
                    // Enemy missiles only hurt enemies once they are flagged as away from the
                    // enemy that launched them.
                    if (collider.gameObject.GetComponent<Base>().AwayFromSpaceShip)
                    {
                        Dane(-100);
                    }

                    break;

                case EObjType.MISSILE_FIGHTER:
                    Dane(-60);

                    break;

                case EObjType.MISSILE_BOSS:
                case EObjType.MISSILE_ARMOR:
                    Dane(-40);

                    break;

                case EObjType.MISSIL_RIVAL:
                    Dane(-100);
                    rivalPoint = true;
                    break;

                case EObjType.RIVAL:
                    Dane(-60);
                    rivalPoint = true;
                    break;

                case EObjType.RIVAL_SHOOT:
                    Dane(-25);
                    rivalPoint = true;
                    break;

                case EObjType.ENEMY:
                case EObjType.MISSILE:
                case EObjType.MINE:
                case EObjType.SPACESHIP:
                    // 100 damage, the full starting life.
                    Dane(-10 * 10);
                    break;

                case EObjType.METEOR:
                    var other = collider.GetComponent<Meteor>();

                    // Damage grows with the meteor's scale and is truncated by Dane. For example,
                    // a ScaleCopy.x of 12.7 gives -25.4, which becomes 25 damage.
                    Dane(-2 * other.ScaleCopy.x);
                    break;

                case EObjType.FIGHTER:
                case EObjType.BOSS:
                    Dane(-60);
                    break;
            }

            // changeSprite makes each sprite swap happen once and in order. A single hit that
            // takes life from 100 to 30 passes both checks in the same call.
            if (changeSprite == 0 && life < 70)
            {
                spriteRenderer.sprite = Sprites[1];
                changeSprite = 1;
            }

            if (changeSprite == 1 && life < 40)
            {
                spriteRenderer.sprite = Sprites[2];
                changeSprite = 2;

                if (Smoke != null)
                {
                    Smoke.SetActive(true);
                }
            }

            // Kills from rival sources skip this block, so they give no score, explosion or
            // pooling here.
            if (life <= 0 && !rivalPoint)
            {
                var points = 1;

                Game.Score += points;

                Text.ReUse(transform.position, EText.PLUS1);

                AudioEffect.Current.PlayMissileExplosion();

                WaitAction();

                Explosion.ReUse(transform.position, new Vector3(0.8f, 0.8f, 0.8f));

                if (typeAux == EObjType.SPACESHIP)
                {
                    AudioEffect.Current.PlayMissileExplosion();
                }

                if (typeAux == EObjType.SHOOT)
                {
                    if (collider.GetComponent<Shoot>().Owner == Fighter.Current)
                    {
                        yield break;
                    }
                }
            }
        }
        yield return null;
    }

    #endregion Collision

    #region Funcoes Proprias

    /// <summary>
    /// Adds the value truncated to int. Negative values are damage.
    /// </summary>
    public void Dane(float value)
    {
        life += (int)value;
    }

    /// <summary>
    /// Shifts the enemy against the player ship's direction, scaled by camera size, so the world
    /// scrolls around the player.
    /// </summary>
    public void MoveByShip()
    {
        if (Target != null)
        {
            gameObject.transform.position -= SpaceShip.Dir.normalized * Util.CameraSize * 0.03f;
        }
    }

    private IEnumerator OneShoot()
    {
        // NORMAL, and any enemy on its most damaged sprite, fires a single shot; the rest fire two
        // side by side.
        if(Type == EEnemyType.NORMAL || spriteRenderer.sprite.name == Sprites[2].name)
        {
            // The muzzle point is 24 screen pixels ahead along BaseDir, converted back to world
            // space.
            var temp = Camera.main.WorldToScreenPoint(transform.position.Copy());
            var aux = Camera.main.ScreenToWorldPoint(temp + BaseDir.normalized * 24);

            var dirAux = GamePhysics.NewVectorBySizeAngle2(1, transform.rotation.eulerAngles.z);

            Shoot.ReUse(gameObject, dirAux.RotateTo(transform.rotation.eulerAngles.z), aux, transform.rotation, EObjType.ENEMY_SHOOT);
        }
        else
        {
            // The two offsets (0.24, 0.6) and (0.24, -0.6) are rotated by the facing angle plus
            // 90, which places the two shots on either side of the ship.
            Vector3 v = Vector3.zero;
            Vector3 shootLeft = v;
            shootLeft.x += 0.24f;
            shootLeft.y += 0.6f;

            Vector3 shootRight = v.Copy();
            shootRight.x += 0.24f;
            shootRight.y -= 0.6f;

            var dirAux = GamePhysics.NewVectorBySizeAngle2(1, transform.rotation.eulerAngles.z);

            Shoot.ReUse(gameObject, dirAux.RotateTo(transform.rotation.eulerAngles.z), transform.position + shootLeft.Rotate(transform.rotation.eulerAngles.z + 90), transform.rotation, EObjType.ENEMY_SHOOT);
            Shoot.ReUse(gameObject, dirAux.RotateTo(transform.rotation.eulerAngles.z), transform.position + shootRight.Rotate(transform.rotation.eulerAngles.z + 90), transform.rotation, EObjType.ENEMY_SHOOT);
        }



        AudioEffect.Current.PlayEnemyShoot();
        yield return null;
    }

    #endregion Funcoes Proprias

    #region tela

    /// <summary>
    /// These callbacks feed inScreen. outTime stamps the moment the enemy leaves the view, for the
    /// 20-second rule.
    /// </summary>
    private void OnBecameVisible()
    {
        inScreen = true;
    }

    private void OnBecameInvisible()
    {
        inScreen = false;
        outTime = DateTime.Now;
    }

    #endregion tela
}
