using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;


/// <summary>
/// Class Fighter.
/// Principal atributos.
/// 
/// </summary>
public class Fighter : Base
{
    /// <summary>
    /// Clips de audio
    /// </summary>
    public AudioClip[] AudioClips;
    private AudioSource audioLaser;
    private bool canLaucheMissil;
    private bool canShoot;
    private byte changeSprite;
    private int count;
    /// <summary>
    /// Atributo constante de velocidad normal
    /// </summary>
    private float constVelocity = 2.0f;
    /// <summary>
    /// objeto que representa el daño de colisión
    /// </summary>
    private DateTime dtCollision = DateTime.Now;
    /// <summary>
    /// Atributo para saber si el fighter esta en pantalla
    /// </summary>
    private bool inScreen;
    /// <summary>
    /// Fighters que hay en pantalla
    /// </summary>
    [HideInInspector]
    public List<Enemy> Followers = new List<Enemy>();
    /// <summary>
    /// Vidas del Fighter
    /// </summary>
    public int life = 100;
    private int lifeBKP = 100;
    /// <summary>
    /// PUntero a objeto fuera de la pantalla
    /// </summary>
    private OutScreenPointer outRef;
    /// <summary>
    /// Tiempo que el objeto está fuera de la pantalla
    /// </summary>
    public DateTime OutTime = DateTime.Now;
    private int playSoundCount;
    private Vector3 pos;
    private Vector3 posBack;
    private Vector3 posVP;
    /// <summary>
    /// Atributo que se activará cuando
    /// muera el SpaceShip y active el estado de emergencia
    /// para salvarse en una esfera de protección
    /// </summary>
    private bool rescueSecureZone;
    /// <summary>
    /// Atributo para saber cuando vuelve para recuperar vida
    /// y el misil rival no acierte
    /// </summary>
    private bool returnToBase;

    public Fighter()
    {
        BaseObjType = EObjType.FIGHTER;
    }

    /// <summary>
    /// Sprites para controlar la vida del fighter
    /// </summary>
    public Sprite[] Sprites = new Sprite[4];

    /// <summary>
    /// Controlar el horario para disparar
    /// </summary>
    private DateTime missilLastLanched = DateTime.Now;
    /// <summary>
    ///  Mínima distancia que va a estar del player
    /// </summary>
    private int randomShipMinDistance = 200;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Objeto que controla el tiempo para el disparo
    /// </summary>
    private DateTime shootTime = DateTime.Now;
    /// <summary>
    /// Objeto que contiene el informe shock cuando perdió
    /// todas las balas
    /// </summary>
    public GameObject Shock;

    /// <summary>
    /// Objeto que contiene el informe smoke.
    /// Cuando la vida del fighter es menor de 50.
    /// </summary>
    public GameObject Smoke;

    /// <summary>
    /// Objeto que distrae al rival y coge el fuego,
    /// activar el disparo
    /// </summary>
    public GameObject SpaceFire;
    /// <summary>
    /// Atributo que controla la aparición de los fighters
    /// </summary>
    public static bool ShouldAppear;

    /// <summary>
    /// Objeto que lleve el control de los fighters que están Inactivos
    /// </summary>
    public static List<Fighter> FigthersInative = new List<Fighter>();

    /// <summary>
    /// Every fighter of the game, in play or not, for fighters to avoid each other.
    /// </summary>
    public static List<Fighter> All = new List<Fighter>();

    /// <summary>
    /// Fighter que esta entrando en la escena,
    /// para no haya solapamientos en las corutinas.
    /// </summary>
    public static Fighter Current;

    public static Vector3 ScaleOriginal = new Vector3(1, 1, 1);

    /// <summary>
    /// El objetivo que quiere atacar
    /// Lo consigue desde un Enemy
    /// </summary>
    [HideInInspector]
    public MoveObj Target;

    /// <summary>
    /// El enemy al que está siguiendo
    /// </summary>
    [HideInInspector]
    public GameObject Following;

    public void Awake()
    {
        var auxArray = GetComponents<AudioSource>();
        // This expects at least one AudioSource and at least one clip. The first source is the one
        // used for the laser sound.
        audioLaser = auxArray[0];
        audioLaser.clip = AudioClips[0];
        spriteRenderer = GetComponent<SpriteRenderer>();
        // The static appear flag is shared by every fighter, so each Awake resets it and starts
        // its own 10-second timer.
        ShouldAppear = false;

        //Aparición de los fighters
        StartCoroutine(ShouldAppearCoroutine(10));
        BaseObjType = EObjType.FIGHTER;
    }

    public void SetCreateAttributes()
    {
        transform.position = Util.OutScreenRandomPosition();
        transform.position = new Vector3(transform.position.x,transform.position.y,0);


        // This is a static field, so the last fighter created sets the scale for all of them.
        ScaleOriginal = transform.localScale;

        //Referencia a OutScreenPointer
        outRef = OutScreenPointer.ReUse(this, EObjType.FIGHTER);

        //Distancia mínima del Fighter del SpaceShip es aleatoria
        randomShipMinDistance = Random.Range(90, 150);

        Util.SetInvisible(this);
        // The starting life is saved here so ResetAttributes can restore it each time the fighter
        // is reused.
        lifeBKP = life;
        FigthersInative.Add(this);
        All.Add(this);
    }

    public void ResetAttributes()
    {
        BaseDir = Vector3.up;

        //Tiempo para disparar INI
        shootTime = DateTime.Now;

        OutTime = DateTime.Now;
        outRef = OutScreenPointer.ReUse(this, EObjType.FIGHTER);
        inScreen = false;
        BaseIsTarget = false;
        Following = null;
        randomShipMinDistance = Random.Range(90, 150);
        life = lifeBKP;
        rescueSecureZone = false;
        returnToBase = false;
        constVelocity = 2.0f;
        count = 0;

        playSoundCount = 0;

        posBack = transform.position.Copy();

        //cambio de sprite
        changeSprite = 0;
        spriteRenderer.sprite = Sprites[0];

        missilLastLanched = DateTime.Now;

        Shock.SetActive(false);
    }

    /// <summary>
    /// Función estática
    /// Buscar en los objetos pendientes uno activo para resucitarlo
    /// 
    /// </summary>
    /// <param name="pos">Posición donde re-aparece en el escenario</param>
    public static void ReUse(Vector3 pos)
    {
        //Cojo el primer objeto que este desactivado de la lista de objetos
        var firgterToUse = FigthersInative.FirstOrDefault();

        if (firgterToUse != null)
        {
            firgterToUse.StartCoroutine(firgterToUse.ReUseCoroutine(pos));
        }
    }

    private IEnumerator ReUseCoroutine(Vector3 pos)
    {
        //Asegurar que salga un personaje cada 10 seg aprox.
        ShouldAppear = false;

        // Current marks the fighter that is entering, and WaitActionCoroutine clears it.
        Current = this;

        if (outRef != null)
        {
            outRef.WaitAnotherEnime();
            outRef = null;
        }

        //Busco al spaceShip para enviar mis misiles
        Target = new MoveObj(SpaceShip.Dir, SpaceShip.Current.transform, SpaceShip.Current.gameObject,
            SpaceShip.Current.GetComponent<Renderer>(), true);

        // The reset must happen after Target is set and before the position and direction are set,
        // because it overwrites BaseDir and posBack.
        ResetAttributes();

        transform.position = pos;
        BaseDir = Target.Transform.position - transform.position;
        BaseDir.Normalize();

        Util.SetVisible(this);
        //Activo el fuego como destracción
        SpaceFire.GetComponent<Renderer>().enabled = true;

        //Estoy buscando siempre el primer player a seguir
        StartCoroutine(ResetTargetCoroutine());
        // The fighter leaves the pool only after it is set up, and it is enabled last so
        // FixedUpdate does not run on half-set state.
        FigthersInative.Remove(this);

        BaseIsEnabled = true;
        yield return null;
    }

    public void WaitAction()
    {
        //Desabilito en Fixed
        BaseIsEnabled = false;

        StartCoroutine(WaitActionCoroutine());

        StartCoroutine(ShouldAppearCoroutine(Random.Range(10, 20)));
    }

    private IEnumerator WaitActionCoroutine()
    {
        Current = null;

        // StopAllCoroutines runs inside this coroutine, so it stops itself and
        // ResetTargetCoroutine. WaitAction starts ShouldAppearCoroutine only after this one, so
        // the appear timer survives.
        StopAllCoroutines();
        //coger tiempo para que el Player haga el gesto de Visible
        if (outRef != null)
        {
            outRef.WaitAnotherEnime();
        }
        outRef = null;
        Util.SetInvisible(this);
        SpaceFire.GetComponent<Renderer>().enabled = false;
        Shock.SetActive(false);
        Smoke.SetActive(false);
        FigthersInative.Add(this);
        Followers.Clear();

        // Any enemy it was following is released, so that enemy is no longer held as a target.
        if (Following != null)
        {
            Enemy eniAux = Following.GetComponent<Enemy>();
            //Condición para que le Renderer base enemy siga siendo el objetivo
            if (eniAux != null)
            {
                eniAux.FollowingFighter = null;
                eniAux.BaseIsTarget = false;
            }
        }
        yield return null;
    }

    private void FixedUpdate()
    {
        // On game over the fighter is parked; parking switches this component off at the end of
        // the physics step, so it is parked once.
        if (Game.GameOver)
        {
            //Manejador de Inactividad
            WaitAction();
            return;
        }

        if (!BaseIsEnabled)
        {
            return;
        }

        count++;

        pos = transform.position.Copy();
        posBack = pos.Copy();
        posVP = Camera.main.WorldToViewportPoint(transform.position);

        //Si la esfera está dentro o no para cambiarla flecha
        Util.SetArrow(inScreen, posVP, outRef);


        //Aterrizar despues de que el fighter estuviera sin vida
        if (returnToBase)
        {
            if (Target != null)
            {
                Util.MoveByShipGameFighter(gameObject);
            }

            // When retreating, it flees from a point well below the play area, so it drifts
            // upward. Once y passes 20 it parks itself through WaitAction. returnToBase is cleared
            // first so the next reuse starts in normal mode.
            Vector3 despawn = new Vector3(0, -50, 0);
            BaseDir = GamePhysics.Flee(despawn, pos, BaseDir, 16.0f, 4.0f);
            pos += BaseDir;
            // This step scales with the camera size, so the on-screen speed stays about the same
            // at any zoom. For example, a BaseDir of length 10 with CameraSize 5 moves
            // 10*1.2*5*0.002 = 0.12 units per physics step.
            transform.position = transform.position + BaseDir*1.2f*Util.CameraSize*0.002f;
                        // The facing comes from pos - posBack, which is the unscaled BaseDir step,
                        // not the actual distance moved. Z is then pinned to 0 so the 2D colliders
                        // and the sprite stay on the same plane.
                        transform.localRotation = Quaternion.LookRotation(Vector3.forward, pos - posBack);
                        transform.position  = new Vector3 (transform.position.x, transform.position.y, 0);
            if (transform.position.y > 20)
            {
                returnToBase = false;
                WaitAction();
            }
            return;
        }

        if (Target != null)
        {
            Util.MoveByShipGameFighter(gameObject);
        }

        //llego a puerto
        if (!inScreen)
        {
            // A fighter off screen for more than 30 seconds goes back to the inactive pool, unless
            // something has marked it as a target. OutTime is reset in OnBecameInvisible and
            // ResetAttributes.
            if ((DateTime.Now - OutTime).TotalSeconds > 30
                && !BaseIsTarget)
            {
                WaitAction();
                return;
            }
        }

        // This reads Target without a null check, so a target must already have been set by
        // ReUseCoroutine or by the visibility events.
        var targetPos = Target.Transform.position;

        #region Comportamiento

        //Evita le bicho dorado
        for (var fIndex = 0; fIndex < All.Count; fIndex++)
        {
            // Evasion uses the first neighbour found in range, then stops checking. Other fighters
            // in play are avoided within 2 units, and enemies within 3 units.
            if (All[fIndex].BaseIsEnabled && All[fIndex].gameObject != gameObject)
            {
                if (Math.Abs((pos - All[fIndex].transform.position).magnitude) < 2.0f)
                {
                    BaseDir = GamePhysics.Evader(All[fIndex].transform.position,
                        All[fIndex].BaseDir, pos, BaseDir, constVelocity, 0.3f);
                    break;
                }
            }
        }

        //Evita le bicho dorado
        for (var fIndex = 0; fIndex < Enemy.Enemies.Count; fIndex++)
        {
            if (Enemy.Enemies[fIndex] != null && Enemy.Enemies[fIndex].gameObject != gameObject)
            {
                if (Math.Abs((pos - Enemy.Enemies[fIndex].transform.position).magnitude) < 3.0f)
                {
                    BaseDir = GamePhysics.Evader(Enemy.Enemies[fIndex].transform.position, Enemy.Enemies[fIndex].BaseDir,
                        pos, BaseDir, constVelocity, 0.35f);
                    break;
                }
            }
        }



        //Excape si el player me pilla
        var distShip = Math.Abs((SpaceShip.Current.transform.position - transform.position).magnitude);
        var distTarget = Math.Abs((transform.position - Target.Transform.position).magnitude);

        // Being within 4 units of the player's ship overrides every other behaviour for this step:
        // full flee at speed 17, with no shooting and no missiles.
        if (distShip < 4.0f)
        {
            constVelocity = 17.0f;
            BaseDir = GamePhysics.Flee(SpaceShip.Current.transform.position, pos, BaseDir, constVelocity, 0.3f);
            pos += BaseDir;
            transform.position =transform.position +  BaseDir*1.2f*Util.CameraSize*0.002f;
                        transform.localRotation = Quaternion.LookRotation(Vector3.forward, pos - posBack);
                        transform.position  = new Vector3 (transform.position.x, transform.position.y, 0);
            return;
        }

        // The protection flag is cleared once the ship is at least the random minimum distance
        // plus 50 away. randomShipMinDistance is drawn from 90 to 149 on each reuse.
        if (distShip >= randomShipMinDistance + 50)
        {
            rescueSecureZone = false;
        }

        // The difference of the two headings, 0 to 360. For example, 190 - 10 = 180 (head-on) falls
        // in the 135 to 215 band, which together with distTarget < 2 triggers the evade branch
        // below.
        var angleTarget = Math.Abs(transform.rotation.eulerAngles.z - Target.Transform.rotation.eulerAngles.z);
        angleTarget = angleTarget > 360 ? angleTarget - 360 : angleTarget;

        canShoot = false;
        canLaucheMissil = false;
        //Si el fighter está en pantalla
        if (inScreen)
        {
            if (distTarget > 4.5f)
            {
                rescueSecureZone = false;
            }

            //estoy en zona de protección
            if ((angleTarget > 135 && angleTarget < 215 && distTarget < 2.0f)
                || (distTarget < 1.0f))
            {
                rescueSecureZone = true;
                BaseDir = GamePhysics.Evader(targetPos, Target.Dir.normalized, pos, BaseDir, constVelocity, 0.74f);
                constVelocity = 11.0f;

                // The second half of this condition holds whenever rescueSecureZone is true, and
                // it was set just above. So inside this branch the speed always ends at 13.4, and
                // the 11.0 above is always replaced.
                if ((rescueSecureZone && distTarget < 2.0f)
                    || (distTarget < 0.5f || rescueSecureZone))
                {
                    constVelocity = 13.4f;
                }
            }
            else
            {
                if (distTarget < 3.8f)
                {
                    constVelocity = 7.5f;
                    BaseDir = GamePhysics.Pursuit(targetPos, Target.Dir.normalized, pos, BaseDir, constVelocity, 0.1f);
                }
                else
                {
                    constVelocity = 11.4f;
                    BaseDir = GamePhysics.Pursuit(targetPos, Target.Dir.normalized, pos, BaseDir, constVelocity, 0.1f);
                }
                //permiso para disparar
                canLaucheMissil = true;
                canShoot = true;
            }
        }
        else
        {
            // While off screen it chases the target at speed 18 and never fires.
            rescueSecureZone = false;
            constVelocity = 18.0f;
            BaseDir = GamePhysics.Pursuit(targetPos, Target.Dir.normalized, pos, BaseDir, constVelocity, 0.1f);
        }
        #endregion

        pos += BaseDir;
        transform.position =transform.position +  BaseDir*1.2f*Util.CameraSize*0.002f;
                transform.localRotation = Quaternion.LookRotation(Vector3.forward, pos - posBack);
                transform.position  = new Vector3 (transform.position.x, transform.position.y, 0);

        
        // Missiles are fired only at an enemy target, not at the ship, and at most once every 7
        // seconds. Returning here skips the gun for the frame on which a missile launches.
        if (Target !=null && !Target.IsSpaceShip && canLaucheMissil && inScreen)
        {

            if ((DateTime.Now - missilLastLanched).TotalSeconds > 7)
            {
                LaucheMissil();
                return;
            }
            
        }

        if (canShoot)
        {
            // The gun fires at most every 150 ms, and only at a non-ship target while the ship is
            // within 10 units. Otherwise the timer is still reset, so the next shot waits a full
            // interval.
            if ((DateTime.Now - shootTime).TotalMilliseconds > 150
                && !rescueSecureZone)
            {
                if (distShip < 10.0f && !Target.IsSpaceShip)
                {
                    OneShoot();
                    shootTime = DateTime.Now;
                }
                else
                //Permitir disparar al player u otro objetivo
                {
                    shootTime = DateTime.Now;
                }
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {

        StartCoroutine(CollisionManager(collider));
    }

    private IEnumerator CollisionManager(Collider2D collider)
    {


        //Condición para que se pueda explotar o cuando está fuera de la zona de pantalla no tenga físicas
        if (!BaseIsEnabled 
            || collider == null 
            || life <= 0
            || !inScreen
            || !Util.ColliderHasBaseClass(collider))
        {
            yield break;
        }


        var typeAux = collider.GetComponent<Base>().BaseObjType;

        switch (typeAux)
        {
            case EObjType.NULL:
                break;

            case EObjType.SHOOT:
                //Excluyo shoot destino
                if (collider.GetComponent<Shoot>().Owner == gameObject)
                {
                    yield break;
                }
                Dane(-1.25f);
                break;

            case EObjType.ARMOR_SHOOT:
            case EObjType.ENEMY_SHOOT:
            case EObjType.RIVAL_SHOOT:
                Dane(-1.25f);
                break;

            case EObjType.ENEMY:
                Explosion.ReUse(transform.position, new Vector3(1, 1, 1));
                Dane(-8);
                break;
            case EObjType.MINE:
                Dane(-8);
                break;
            case EObjType.MISSIL_RIVAL:
                Dane(-12);
                break;

            case EObjType.MISSILE:
            case EObjType.MISSILE_ENEMY:
                Dane(-8);
                break;

            case EObjType.MISSILE_FIGHTER:
                // A fighter missile hurts it only once the missile is flagged as away from the
                // fighter that launched it.
                if (collider.gameObject.GetComponent<Base>().AwayFromSpaceShip)
                {
                    Dane(-8);
                }
                break;

            case EObjType.MISSILE_ARMOR:
                Dane(-4);
                break;

            case EObjType.SPACESHIP:
                // Collisions with the ship and with a boss or rival share dtCollision, which sets
                // a 500 ms cooldown. Without it, staying in contact would drain life on every
                // trigger.
                if ((DateTime.Now - dtCollision).TotalMilliseconds > 500)
                {

                    if (collider.gameObject != gameObject)
                    {
                        Dane(-7);
                        Explosion.ReUse(new Vector3(transform.position.x, transform.position.y, transform.position.z));
                        AudioEffect.Current.PlayMissileExplosion(); 
                    }
                    dtCollision = DateTime.Now;
                }
                break;

            case EObjType.METEOR:
                var other = collider.GetComponent<Meteor>();
                Dane(-0.5f * other.ScaleCopy.x);

                break;

            case EObjType.BOSS:
            case EObjType.RIVAL:
                if ((DateTime.Now - dtCollision).TotalMilliseconds > 500)
                {
                    Dane(-15);
                    dtCollision = DateTime.Now;
                    Explosion.ReUse(new Vector3(transform.position.x, transform.position.y, transform.position.z),
                        new Vector3(1.1f, 1.1f, 1.1f));
                }
                break;
        }

        //Control de vida y efectos
        if (changeSprite == 0 && life < 75)
        {
            spriteRenderer.sprite = Sprites[1];
            changeSprite = 1;
        }

        if (changeSprite == 1 && life < 50)
        {
            spriteRenderer.sprite = Sprites[2];
            changeSprite = 2;
            Smoke.SetActive(true);
        }

        if (changeSprite == 2 && life < 25)
        {
            spriteRenderer.sprite = Sprites[3];
            changeSprite = 3;
            Smoke.SetActive(true);
            Shock.SetActive(true);
        }

        // Running out of life does not remove the fighter. It switches to the retreat path in
        // FixedUpdate and plays the voice line once.
        if (life <= 0 && !returnToBase)
        {
            returnToBase = true;
            AudioTalk.Current.SequenceMonkeyReturnToBase();
        }
        yield return null;
    }

    /// <summary>
    /// Calculo de daño
    /// </summary>
    /// <param name="value"></param>
    public void Dane(float value)
    {
        // The damage is cast to int before adding, so fractions are dropped toward zero.
        // Dane(-1.25f) takes off 1 life and Dane(-0.5f) takes off none. A meteor with ScaleCopy.x
        // of 3 gives -1.5, which costs 1.
        life += (int)value;
    }

    /// <summary>
    /// Metodo auxiliar de disparo
    /// Realiza un disparo
    /// </summary>
    private void OneShoot()
    {
        StartCoroutine(OneShootCoroutine());
    }

    private IEnumerator OneShootCoroutine()
    {
        // A shot is fired only when the step vector has a length of at least 1.
        if (BaseDir.magnitude >= 1.0f)
        {
            var dirAux = GamePhysics.NewVectorBySizeAngle2(1.0f,
                transform.rotation.eulerAngles.z);

            //Codigo que hace el fighter
            Shoot.ReUse(gameObject,
                dirAux.RotateTo(transform.rotation.eulerAngles.z),
                transform.position,
                transform.rotation,
                EObjType.SHOOT);

            //Play Audio
            if (Game.AudioEnabled && !audioLaser.isPlaying)
            {
                audioLaser.Play();
            }
        }
        yield return null;
    }

    /// <summary>
    /// Metodo interno para lauchar un misil
    /// </summary>
    private void LaucheMissil()
    {
        var direction = GamePhysics.NewVectorBySizeAngle2(1.0f,
            transform.rotation.eulerAngles.z);
        //Codigo que hace el fighter
        MissileFighter.ReUse(Target, transform.position,
            direction.RotateTo(transform.rotation.eulerAngles.z),
            transform.rotation,
            EObjType.MISSILE_FIGHTER, gameObject);

        missilLastLanched = DateTime.Now;
        canLaucheMissil = false;
    }

    /// <summary>
    /// Función de evento viusible del Unity
    /// Control de si el objeto está dentro de la pantalla
    /// </summary>
    private void OnBecameVisible()
    {
        inScreen = true;

        // The "visible" voice line plays only on the first time the fighter appears. The count
        // keeps rising after that but is reset on reuse.
        if (playSoundCount == 0)
        {
            AudioTalk.Current.MonkeyVisible();
            playSoundCount++;
        }
        else
        {
            playSoundCount++;
        }
        //Enemy más cercano
        var eniAux = Util.FindNearlyEnime(gameObject);
        // Once on screen it switches to the nearest enemy and marks that enemy as taken.
        if (eniAux != null)
        {
            //para el key
            eniAux.FollowingFighter = this;
            eniAux.BaseIsTarget = true;
            Target = new MoveObj(eniAux.BaseDir, eniAux.transform, eniAux.gameObject,
                eniAux.GetComponent<Renderer>(), false);
        }
    }

    /// <summary>
    /// Función de evento IsInvisible del Unity
    /// Control de si el objeto está fuera de la pantalla
    /// </summary>
    private void OnBecameInvisible()
    {
        // Leaving the screen retargets the ship and starts the 30-second timer, but only while a
        // ship exists.
        if (SpaceShip.Current != null)
        {
            inScreen = false;
            //Tiempo que el objeto está fuera de la pantalla
            OutTime = DateTime.Now;

            //Busco al spaceShip para enviar mis misiles
            Target = new MoveObj(SpaceShip.Dir, SpaceShip.Current.transform, SpaceShip.Current.gameObject,
                SpaceShip.Current.GetComponent<Renderer>(), true);
        }
    }

    /// <summary>
    /// Método para resetear en SpaceShip la posición del player.
    /// </summary>
    public void ResetTarget()
    {
        Target = new MoveObj(SpaceShip.Dir, SpaceShip.Current.transform, SpaceShip.Current.gameObject,
            SpaceShip.Current.GetComponent<Renderer>(), true);
    }

    /// <summary>
    /// Corrutiva de uso interno.
    /// Van chequeando cada todo el tiempo mientras esté el fighter
    /// </summary>
    private IEnumerator ResetTargetCoroutine()
    {
        // The loop runs until WaitAction stops the fighter's coroutines and checks every 2
        // seconds. With this if/else the target is always rebuilt as the ship in each pass, and
        // then swapped for the nearest enemy when on screen.
        while (true)
        {
            if (Target == null && inScreen)
            {
                ResetTarget();
            }
            else
            {
                Target = new MoveObj(SpaceShip.Dir, SpaceShip.Current.transform, SpaceShip.Current.gameObject,
                    SpaceShip.Current.GetComponent<Renderer>(), true);
            }


            //Cojo cualquier enemy que este disponible para seguirlo
            if (Target.IsSpaceShip && inScreen)
            {
                Base baseAux = Util.FindNearlyEnime(gameObject);
                if (baseAux != null)
                {
                    switch (baseAux.BaseObjType)
                    {
                        case EObjType.ENEMY:
                            Enemy eniAux = (Enemy) baseAux;
                            eniAux.FollowingFighter = this;
                            baseAux.BaseIsTarget = true;
                            break;
                        default:
                            break;
                    }
                    Target = new MoveObj(baseAux.BaseDir, baseAux.transform, baseAux.gameObject,
                        baseAux.GetComponent<Renderer>(), false);
                }
            }
            if (Target == null)
            {
                Target = new MoveObj(SpaceShip.Dir, SpaceShip.Current.transform, SpaceShip.Current.gameObject,
                    SpaceShip.Current.GetComponent<Renderer>(), true);
            }
            yield return new WaitForSeconds(2);
        }
    }

    /// <summary>
    /// Función para controlar la aparición por segundos
    /// </summary>
    /// <param name="time">Segundos que va a estar parado.</param>
    /// <returns></returns>
    private IEnumerator ShouldAppearCoroutine(float time)
    {
        yield return new WaitForSeconds(time);

        ShouldAppear = true;
    }
}
