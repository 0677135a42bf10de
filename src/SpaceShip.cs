/*
 * Controls the player ship. On touch devices the left half of the screen is a floating joystick
 * and the right half fires or uses an item; on other platforms the arrow keys, Space and
 * RightControl do the same. Update only records input into shared fields (circleMove, moveFinger,
 * dirRotate, rotateDesk, shooting), and FixedUpdate and the endless OneShootCoroutine read those
 * fields to turn the ship and fire. Trigger hits go through CollisionManager into Dane, which
 * changes Life, moves through damage stages and calls GameOver at zero or below. The held item is
 * itemType plus itemCount: pickups replace it, UseItem spends it, and SetSpriteItem redraws its
 * button.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SpaceShip : Base
{
    /// <summary>
    /// Assigned in Awake, so it holds whichever ship woke last.
    /// </summary>
    public static SpaceShip Current;
    /// <summary>
    /// Entry 0 is the laser clip and entry 1 is the looping shock clip. Each is assigned only when
    /// the array and the AudioSource components are long enough.
    /// </summary>
    public AudioClip[] AudioClips;
    public GameObject Armor;
    public GameObject BtnCircle;
    public GameObject BtnInnerCircle;
    public GameObject BtnShoot;
    public GameObject BtnUseItem;
    public GameObject Shock;
    public GameObject Shield;
    public GameObject Smoke;
    /// <summary>
    /// Its renderer shows the held item on non-touch platforms. It is fetched only in the "Game"
    /// scene.
    /// </summary>
    public GameObject ItensCountDesk;

    public Sprite spriteItemArmor;
    public Sprite spriteItemShield;
    public Sprite spriteItemFighter;
    public Sprite spriteItemMine;
    public Sprite spriteItemMissile;
    public Sprite spriteItemVital;

    /// <summary>
    /// Damage stages: entry 0 is used at 75 or more, 1 below 75, 2 below 50 and 3 below 25. Dane
    /// moves forward through these stages and a VITAL pickup moves back.
    /// </summary>
    public Sprite[] sprites = new Sprite[4];
    public Sprite[] spritesArmor = new Sprite[1];
    public Sprite[] spritesArmorDesk = new Sprite[1];
    /// <summary>
    /// For these paired arrays SetSpriteItem uses entry itemCount - 1, so entries 0 to 2 match
    /// counts 1 to 3.
    /// </summary>
    public Sprite[] spritesMine = new Sprite[3];
    public Sprite[] spritesMineDesk = new Sprite[3];
    public Sprite[] spritesMissel = new Sprite[3];
    public Sprite[] spritesMisselDesk = new Sprite[3];
    public Sprite[] spritesMissilArmor = new Sprite[1];
    public Sprite[] spritesMissilArmorDesk = new Sprite[1];
    public Sprite[] spritesMonkey = new Sprite[1];
    public Sprite[] spritesMonkeyDesk = new Sprite[1];
    public Sprite[] spritesShield = new Sprite[1];
    public Sprite[] spritesShieldDesk = new Sprite[1];

    /// <summary>
    /// Uses left of the current itemType. UseItem decrements it, and a pickup overwrites it.
    /// MISSILEARMOR does not check it.
    /// </summary>
    private int itemCount = 0;
    [HideInInspector]
    public EItemType itemType;

    /// <summary>
    /// Set by MoveCircle to the joystick centre minus the finger position. FixedUpdate turns the
    /// ship toward the angle of this vector.
    /// </summary>
    private Vector3 dirRotate = Vector3.zero;
    /// <summary>
    /// Set false when a shield opens and set true again 10 seconds after it closes. Start also sets
    /// it true.
    /// </summary>
    [HideInInspector]
    public bool ShieldShouldAppear = false;

    /// <summary>
    /// Damage reaches Life as a negative value through Dane. Only the VITAL pickup caps it, at 100.
    /// </summary>
    public float Life = 100;

    /// <summary>
    /// The step added or removed on each shield scale tick. Going from 0 to 0.72 takes 36 steps.
    /// </summary>
    private readonly Vector3 Scale = new Vector3(0.02f, 0.02f, 0);
    /// <summary>
    /// While true, CollisionManager ignores every hit and OneShoot fires four ARMOR_SHOOT shots.
    /// </summary>
    private bool armorEnabled = false;
    private AudioSource audioLaser;
    private AudioSource audioShock;
    /// <summary>
    /// Current damage stage, 0 to 3. Dane checks the stage before each threshold, so each stage is
    /// entered once and in order.
    /// </summary>
    private byte changeSprite = 0;
    /// <summary>
    /// True while a touch owns the joystick circle. A second left-half touch then cannot re-centre
    /// it.
    /// </summary>
    private bool circleMove = false;
    /// <summary>
    /// Heading in degrees that Dir is built from. The joystick steps it by 5 per fixed step and the
    /// keyboard steps it by rotateTax.
    /// </summary>
    private float imageAngle = 90f;
    /// <summary>
    /// Read once in Awake; a later change in screen width does not move the split between the
    /// joystick half and the fire half.
    /// </summary>
    private int halfScreen;
    /// <summary>
    /// Set on each joystick move. FixedUpdate clears it when the angle difference falls in the 177
    /// to 183 window, and turning stops until the finger moves again.
    /// </summary>
    private bool moveFinger = false;
    private bool rotateDesk = false;
    /// <summary>
    /// The arrow key pressed last. rotateDesk stays true while an arrow is held.
    /// </summary>
    private KeyCode rotateKey = KeyCode.A;
    /// <summary>
    /// Degrees per fixed step for keyboard turning. With a 0.02 s fixed step this is 4.6 × 50 = 230
    /// degrees per second.
    /// </summary>
    private float rotateTax = 4.6f;
    /// <summary>
    /// Time of the last contact damage. Body hits use it to keep contact damage at least 500 ms
    /// apart, or 800 ms for the boss.
    /// </summary>
    private DateTime dtCollision = DateTime.Now;
    /// <summary>
    /// Time the joystick finger lifted. Update hides the circle once 500 ms have passed.
    /// </summary>
    private DateTime dtTimeCircle = DateTime.Now;
    /// <summary>
    /// Time of the last fire release or item use. Update hides the right-side buttons once 1500 ms
    /// have passed.
    /// </summary>
    private DateTime dtTimeShoot = DateTime.Now;
    /// <summary>
    /// Extra seconds that EnableShield waits after its base delay. ItemShield sets it when a shield
    /// is already up.
    /// </summary>
    private float shieldDelayPlus;
    private bool shieldEnabled = false;
    /// <summary>
    /// Time of the last volley. OneShootCoroutine fires again only after more than 150 ms.
    /// </summary>
    private DateTime shootTime;
    /// <summary>
    /// 0 means not firing. 1 means auto-fire is held: the coroutine fires and the button follows
    /// the finger. 2 means the touch began on the use-item button.
    /// </summary>
    private int shooting = 0;
    private SpriteRenderer spriteRenderer;
    /// <summary>
    /// Unit heading shared through a static field. Each shot and missile receives a copy of it.
    /// </summary>
    public static Vector3 Dir = Vector3.up;
    private SpriteRenderer useItemSpriteDeskRenderer;
    private SpriteRenderer useItemSpriteRenderer;
    /// <summary>
    /// Pending-hide flags. Update checks them each frame against dtTimeShoot and dtTimeCircle.
    /// </summary>
    private bool hideShoot = false;
    private bool hideCircle = false;

    public SpaceShip()
    {
        BaseObjType = EObjType.SPACESHIP;
    }

    #region inicioAplicacao
	
    /// <summary>
    /// Picks up the audio sources, publishes Current, builds the first Dir, and fetches the item
    /// renderers only in the "Game" scene.
    /// </summary>
    private void Awake()
	{
        BaseObjType = EObjType.SPACESHIP;
        halfScreen = Screen.width / 2;
        var audioSources = GetComponents<AudioSource>();
        if (audioSources.Length > 0)
	        audioLaser = audioSources[0];
        if (AudioClips.Length > 0)
	        audioLaser.clip = AudioClips[0];
        // The shock sound needs a second AudioSource and a second clip.
        if (audioSources.Length > 1)	        
	    {
	    	audioShock = audioSources[1];
	    	// Looping keeps the shock sound playing from damage stage 3 until Stop is called.
	    	audioShock.loop = true;
	    }
	    
        if (AudioClips.Length > 1 && audioShock != null)
            audioShock.clip = AudioClips[1];

        // Euler(Vector3.up) has a z angle of 0, so imageAngle below becomes 0 - 90 = -90.
        transform.rotation = Quaternion.Euler(Vector3.up);
        Current = this;
        spriteRenderer = GetComponent<SpriteRenderer>();
        imageAngle = transform.rotation.eulerAngles.z - 90;

        Dir = GamePhysics.NewVectorBySizeAngle2(1, imageAngle);
        if (Application.loadedLevelName == "Game")
        {
            useItemSpriteRenderer = (SpriteRenderer)BtnUseItem.GetComponent<Renderer>();
            useItemSpriteDeskRenderer = (SpriteRenderer)ItensCountDesk.GetComponent<Renderer>();
            useItemSpriteDeskRenderer.enabled = false;
        }
	}

    /// <summary>
    /// Starts the shared fire loop, which runs for the ship's whole life but fires only while
    /// shooting is 1.
    /// </summary>
    private void Start()
    {
        StartCoroutine(OneShootCoroutine());
        ShieldShouldAppear = true;
    }
	
	private void Update()
	{
        // The start screen gets no ship input.
        if (Application.loadedLevelName == "StartScreen")
            return;

        if (hideShoot)
        {
            // The fire and item buttons hide 1.5 s after the last release or item use.
            if ((DateTime.Now - dtTimeShoot).TotalMilliseconds > 1500)
            {
                hideShoot = false;
                // HideShoot hides both right-side buttons at once.
                StartCoroutine(HideShoot(1f));
            }
        }

        if (hideCircle)
        {
            if ((DateTime.Now - dtTimeCircle).TotalMilliseconds > 500)
            {
                hideCircle = false;
                HideCircle();
            }
        }

        if (!Game.GameOver && !Game.Paused)
        {
            // Touch platforms use the on-screen controls. Every other platform falls through to
            // the keyboard branch.
            if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.WP8Player)
            {
                if (Input.touchCount > 0)
                {
                    for (int i = 0; i < Input.touchCount; i++)
                    {
                        Touch touch = Input.touches[i];
                        if (touch.phase == TouchPhase.Began)
                        {
                            // A raycast with a zero direction returns the collider under the touch
                            // point. Only a visible BaseButton counts, and anything else leaves
                            // type as NULL.
                            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero);
                            EButton type = EButton.NULL;
                            if (hit.collider != null)
                                if (hit.collider.GetComponent<Renderer>().enabled && hit.collider.GetComponent<BaseButton>() != null)
                                    type = hit.collider.GetComponent<BaseButton>().ButtonType;

                            // A left-half touch opens the joystick at the finger only if no circle
                            // is active.
                            if (!circleMove && touch.position.x < halfScreen)
                            {
                                if (!hideCircle)
                                {
                                    hideCircle = false;
                                    circleMove = true;
                                    ShowCircle(touch.position);
                                }
                            }
                            else if (touch.position.x >= halfScreen)
                            {
                                // A new right-half touch cancels any pending hide of the fire
                                // button.
                                hideShoot = false;
                                if (type != EButton.NULL)
                                {
                                    switch (type)
                                    {
                                        case EButton.SHOOT:
                                            // Setting shooting to 1 lets the fire loop produce
                                            // volleys every 150 ms until the finger lifts.
                                            StartCoroutine(OneShootCoroutine());
                                            shooting = 1;
                                            break;
                                        case EButton.USE_ITEM:
                                            UseItem();
                                            // Using 2 instead of 1 keeps the Moved branch from
                                            // dragging the fire button. The release still
                                            // schedules the hide because shooting is above 0.
                                            shooting = 2;
                                            break;
                                    }
                                }
                                else
                                {
                                    // A touch on empty right-side space moves the fire button
                                    // under the finger and starts firing there.
                                    ShowShoot(touch.position);
                                    StartCoroutine(OneShootCoroutine());
                                    shooting = 1;
                                }
                            }
                        }
                        else if (touch.phase == TouchPhase.Moved)
                        {
                            if (circleMove)
                            {
                                if (touch.position.x < halfScreen)
                                {
                                    hideCircle = false;
                                    moveFinger = true;
                                    MoveCircle(touch.position);
                                }
                            }
                            // While firing, the button follows the finger, clamped to viewport x
                            // 0.45 to 0.87 and y at most 0.5.
                            if (shooting == 1)
                            {
                                if (touch.position.x > halfScreen)
                                {
                                    Vector3 viewportPoint = Camera.main.ScreenToViewportPoint(touch.position);
                                    if (viewportPoint.x > 0.87f)
                                        viewportPoint.x = 0.87f;
                                    if (viewportPoint.x < 0.45f)
                                        viewportPoint.x = 0.45f;
                                    if (viewportPoint.y > 0.5f)
                                        viewportPoint.y = 0.5f;

                                    // ViewportToWorldPoint uses z as the distance from the camera.
                                    viewportPoint.z = 1;

                                    BtnShoot.transform.position = Camera.main.ViewportToWorldPoint(viewportPoint);
                                }
                            }
                        }
                        else if (touch.phase == TouchPhase.Ended)
                        {
                            // A release is classified by what lies under the finger when it lifts,
                            // not by where the touch began.
                            RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(touch.position), Vector2.zero);
                            EButton type = EButton.NULL;
                            if (hit.collider != null)
                                if (hit.collider.GetComponent<Renderer>().enabled && hit.collider.GetComponent<BaseButton>() != null)
                                    type = hit.collider.GetComponent<BaseButton>().ButtonType;
                            switch (type)
                            {
                                case EButton.MOVE:
                                    if (circleMove)
                                    {
                                        if (touch.position.x < halfScreen)
                                        {
                                            dtTimeCircle = DateTime.Now;
                                            hideCircle = true;
                                        }
                                    }
                                    break;
                                case EButton.SHOOT:
                                    if (shooting > 0)
                                    {
                                        if (touch.position.x >= halfScreen)
                                        {
                                            // Stops firing and starts the 1.5 s hide countdown.
                                            shooting = 0;
                                            dtTimeShoot = DateTime.Now;
                                            hideShoot = true;
                                        }
                                    }
                                    break;
                                default:
                                    // A joystick finger lifted off the circle hides it too.
                                    if (circleMove && touch.position.x < halfScreen)
                                    {
                                        dtTimeCircle = DateTime.Now;
                                        hideCircle = true;
                                    }
                                    // A fire finger lifted away from the button also stops firing,
                                    // but only when it is right of halfScreen.
                                    if (shooting > 0)
                                    {
                                        if (touch.position.x > halfScreen)
                                        {
                                            shooting = 0;
                                            dtTimeShoot = DateTime.Now;
                                            hideShoot = true;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            else
            {
                // FixedUpdate reads rotateDesk and rotateKey. Releasing either arrow stops
                // turning, even while the other arrow is still held.
                if (Input.GetKeyDown(KeyCode.RightArrow))
                {
                    rotateKey = KeyCode.RightArrow;
                    rotateDesk = true;
                }
                if (Input.GetKeyDown(KeyCode.LeftArrow))
                {
                    rotateKey = KeyCode.LeftArrow;
                    rotateDesk = true;
                }
                if (Input.GetKeyUp(KeyCode.RightArrow) || Input.GetKeyUp(KeyCode.LeftArrow))
                    rotateDesk = false;
                if (Input.GetKeyDown(KeyCode.Space))
                {
                    // Fires at once on the key press and resets shootTime, so the loop waits 150
                    // ms before the next volley.
                    OneShoot();
                    shootTime = DateTime.Now;
                    shooting = 1;
                }
                if (Input.GetKeyUp(KeyCode.Space))
                    shooting = 0;
                if (Input.GetKeyDown(KeyCode.RightControl))
                    UseItem();
            }
        }
        else
        {
            // While paused or over, the controls are hidden and firing stops on every frame.
            HideCircle();
            Util.SetGOInvisible(BtnShoot);
            Util.SetGOInvisible(BtnUseItem);
            shooting = 0;
        }
	}
    #endregion

    #region usar_item
    /// <summary>
    /// MISSILEARMOR works at any count. Every other type needs itemCount above 0. Each Item* method
    /// re-checks its own type. After the action the count drops and the button is redrawn: with
    /// MISSILE at 3, one missile is fired, the count becomes 2 and spritesMissel[1] is shown. SHOOT
    /// does nothing but still uses up a count.
    /// </summary>
    public void UseItem()
    {
        if (itemCount > 0 || itemType == EItemType.MISSILEARMOR)
        {
            switch (itemType)
            {
                case EItemType.SHOOT:
                    break;
                case EItemType.MISSILE:
                    ItemMissil();
                    break;
                case EItemType.MINE:
                    ItemMine();
                    break;
                case EItemType.FIGTHER:
                    ItemFighter();
                    break;
                case EItemType.SHIELD:
                    ItemShield();
                    break;
                case EItemType.ARMOR:
                    ItemArmor();
                    break;
                case EItemType.MISSILEARMOR:
                    ItemMissilArmor();
                    break;
            }
            itemCount--;
            SetSpriteItem();
            hideShoot = true;
            dtTimeShoot = DateTime.Now;
        }
    }
    #endregion

    #region itens
    /// <summary>
    /// Joystick turning runs only while the inner circle is rendered. Keyboard turning is checked
    /// on its own below.
    /// </summary>
    private void FixedUpdate()
    {
        if(BtnInnerCircle != null && BtnInnerCircle.GetComponent<Renderer>().enabled)
        {
            if (moveFinger)
            {
                if (dirRotate.magnitude > 0.01f)
                {
                    // The sign of the difference picks the turn direction, and differences past
                    // ±180 reverse it. For example a difference of -340 takes the third branch,
                    // which adds 5.
                    float _angle = dirRotate.normalized.Angle();
                    float _angleAux = _angle - Dir.Angle();
                    // A difference inside the 177 to 183 window stops the turn and clears
                    // moveFinger instead of stepping.
                    if (Math.Abs(_angleAux) < 177 || Math.Abs(_angleAux) > 183)
                    {
                        if (_angleAux >= 180) imageAngle -= 5f;
                        else if (_angleAux >= 0 && _angleAux < 180) imageAngle += 5f;
                        else if (_angleAux <= -180) imageAngle += 5f;
                        else if (_angleAux < 0 && _angleAux > -180) imageAngle -= 5f;

                        Dir = GamePhysics.NewVectorBySizeAngle2(1f, imageAngle);
                        // LookRotation with forward as the view axis points the sprite's up axis
                        // along Dir.
                        transform.rotation = Quaternion.LookRotation(Vector3.forward, Dir);
                    }
                    else
                    {
                        moveFinger = false;
                    }
                }
            }
        }
        if(rotateDesk)
        {
            // Dir is rebuilt before imageAngle is stepped, so the shown heading trails imageAngle
            // by one step of 4.6 degrees.
            Dir = GamePhysics.NewVectorBySizeAngle2(1f, imageAngle);
            transform.rotation = Quaternion.LookRotation(Vector3.forward, Dir);
            if (rotateKey == KeyCode.RightArrow) imageAngle += rotateTax;
            else if (rotateKey == KeyCode.LeftArrow) imageAngle -= rotateTax;
        }
    }

    /// <summary>
    /// Fires one missile from the ship's position along a copy of Dir.
    /// </summary>
    public void ItemMissil()
    {
        if (itemType != EItemType.MISSILE) return;
	    if(itemCount <= 0) return;
        
        Missile.ReUse((transform.position), (Dir).Copy(), transform.rotation, EObjType.MISSILE);
    }

    /// <summary>
    /// Fires two MISSILE_ARMOR missiles from offsets of ±1.4 on y. Each offset goes through Rotate
    /// with the ship's z angle plus 90. It does not check itemCount.
    /// </summary>
    public void ItemMissilArmor()
    {
        if (itemType != EItemType.MISSILEARMOR) return;

        var pos = transform.position.Copy();
        var posLeft = pos;
        posLeft.y += 1.4f;

        var posRight = pos;
        posRight.y += -1.4f;

        Missile.ReUse((posLeft.Rotate(transform.rotation.eulerAngles.z + 90)), (Dir).Copy(),
            transform.rotation, EObjType.MISSILE_ARMOR);
        Missile.ReUse((posRight.Rotate(transform.rotation.eulerAngles.z + 90)), (Dir).Copy(),
            transform.rotation, EObjType.MISSILE_ARMOR);
    }

    /// <summary>
    /// Spawns a Fighter at a random off-screen position with z set to 10.
    /// </summary>
    public void ItemFighter()
    {
        if (itemType != EItemType.FIGTHER)
            return;
        if (itemCount <= 0)
            return;
        Vector3 outScreeRandomPosition = Util.OutScreenRandomPosition();
        outScreeRandomPosition.z = 10;
        Fighter.ReUse(outScreeRandomPosition);
    }

    /// <summary>
    /// If a shield is already up, this sets the extension instead of starting a second
    /// EnableShield. Repeated pickups set it back to 15 rather than adding.
    /// </summary>
    public void ItemShield()
    {
        if (itemType != EItemType.SHIELD) return;
        if (itemCount <= 0) return;

        if(!shieldEnabled)
            StartCoroutine(EnableShield(15));
        else
        {
            shieldDelayPlus = 15;
        }
    }

    /// <summary>
    /// Turns on armor: armor music, the Armor object, the main camera's default animation, and a
    /// time scale of 0.6. The time scale stays at 0.6 until EnableArmor sets it back to 1. A second
    /// use while armor is on does nothing.
    /// </summary>
    public void ItemArmor()
    {
        if (itemType != EItemType.ARMOR) return;
        if (itemCount <= 0) return;
        if (armorEnabled) return;

        armorEnabled = true;
        AudioMusic.Current.PlayMusicArmor();
        Armor.SetActive(true);
        Camera.main.GetComponent<Animation>().Play();

        Time.timeScale = 0.6f;
    }
	
	/// <summary>
	/// Lays a mine at the ship's position and rotation.
	/// </summary>
	public void ItemMine()
	{
		if (itemType != EItemType.MINE) return;
        if (itemCount <= 0) return;
		Mine.ReUse((transform.position), transform.rotation);
	}
    #endregion

    #region lado_esquerdo
    /// <summary>
    /// z = 2 sets the depth used by ScreenToWorldPoint. Both circles start centred on the touch.
    /// </summary>
    public void ShowCircle(Vector3 pos)
    {
        pos.z = 2.0f;
        Vector3 posWorld = Camera.main.ScreenToWorldPoint(pos);
        BtnCircle.transform.position = posWorld;
        Util.SetGOVisible(BtnCircle);
        BtnInnerCircle.transform.position = posWorld;
        Util.SetGOVisible(BtnInnerCircle);
        
    }
    #endregion

    #region lado direito
    /// <summary>
    /// Clamps x to at most 0.87 and y to at most 0.5, with no lower x bound here. The use-item
    /// button appears only when an item can be used.
    /// </summary>
    public void ShowShoot(Vector3 pos)
    {
        pos.z = 2.0f;
        Vector3 vector3 = Camera.main.ScreenToViewportPoint(pos);
        if (vector3.x > 0.87f)
            vector3.x = 0.87f;
        if (vector3.y > 0.5f)
            vector3.y = 0.5f;
        BtnShoot.transform.position = Camera.main.ViewportToWorldPoint(vector3);
        Util.SetGOVisible(BtnShoot);
        if (itemCount > 0 || itemType == EItemType.MISSILEARMOR)
            Util.SetGOVisible(BtnUseItem);
    }
    #endregion

    #region circulo
    /// <summary>
    /// The inner circle follows the finger but stays within 3.4 units of the centre. For a finger 5
    /// units right of the centre, dirRotate is 5 units left, so the inner circle sits 3.4 units
    /// right.
    /// </summary>
    public void MoveCircle(Vector3 pos)
    {
        if (BtnCircle.GetComponent<Renderer>().enabled && BtnInnerCircle.GetComponent<Renderer>().enabled)
        {
            pos.z = 2.0f;
            var posWorld = Camera.main.ScreenToWorldPoint(pos);
            dirRotate = BtnCircle.transform.position - posWorld;
            if (dirRotate.magnitude > 3.4f)
                BtnInnerCircle.transform.position = BtnCircle.transform.position - dirRotate.normalized * 3.4f;
            else
                BtnInnerCircle.transform.position = posWorld;
        }
    }

    /// <summary>
    /// Clearing circleMove lets the next left-half touch open the joystick again.
    /// </summary>
    public void HideCircle()
    {
        circleMove = false;

        Util.SetGOInvisible(BtnCircle);
        Util.SetGOInvisible(BtnInnerCircle);
    }
    #endregion

    #region tiro
    /// <summary>
    /// Checks once per rendered frame. shootTime is a single shared field and each volley resets
    /// it, so volleys stay more than 150 ms apart.
    /// </summary>
    private IEnumerator OneShootCoroutine()
    {
        while (true)
        {
            if (shooting == 1)
            {
                if ((DateTime.Now - shootTime).TotalMilliseconds > 150)
                {
                    OneShoot();
                    shootTime = DateTime.Now;
                }
            }
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Without armor it fires two SHOOT shots from offsets (0.385, ±0.4). With armor it fires four
    /// ARMOR_SHOOT shots from (0.385, ±0.58) and (0.1, ±1.05). Every offset goes through Rotate
    /// with the ship's z angle plus 90.
    /// </summary>
    public void OneShoot()
    {
        var pos = transform.position.Copy();
        if (!armorEnabled)
        {
            var posUp = pos;
            posUp.x += 0.385f;
            posUp.y += 0.4f;
            var posDown = pos;
            posDown.x += 0.385f;
            posDown.y += -0.4f;

            Shoot.ReUse(gameObject, (Dir).Copy(), (posUp).Rotate(transform.rotation.eulerAngles.z + 90),
                            transform.rotation,
                            EObjType.SHOOT);
            Shoot.ReUse(gameObject, (Dir).Copy(), (posDown).Rotate(transform.rotation.eulerAngles.z + 90),
                            transform.rotation,
                            EObjType.SHOOT);
        }
        else
        {
            var posUp = pos;
            posUp.x += 0.385f;
            posUp.y += 0.58f;
            var posDown = pos;
            posDown.x += 0.385f;
            posDown.y += -0.58f;
            var posSmallUp = pos;
            posSmallUp.x += 0.1f;
            posSmallUp.y += 1.05f;
            var posSmallDown = pos;
            posSmallDown.x += 0.1f;
            posSmallDown.y += -1.05f;

            Shoot.ReUse(gameObject, (Dir).Copy(), (posUp).Rotate(transform.rotation.eulerAngles.z + 90),
                            transform.rotation,
                            EObjType.ARMOR_SHOOT);
            Shoot.ReUse(gameObject, (Dir).Copy(), (posDown).Rotate(transform.rotation.eulerAngles.z + 90),
                            transform.rotation,
                            EObjType.ARMOR_SHOOT);
            Shoot.ReUse(gameObject, (Dir).Copy(), (posSmallUp).Rotate(transform.rotation.eulerAngles.z + 90),
                            transform.rotation,
                            EObjType.ARMOR_SHOOT);
            Shoot.ReUse(gameObject, (Dir).Copy(), (posSmallDown).Rotate(transform.rotation.eulerAngles.z + 90),
                            transform.rotation,
                            EObjType.ARMOR_SHOOT);
        }
        // The laser sound plays only when Game.AudioEnabled is set.
        if (Game.AudioEnabled)
            audioLaser.Play();
    }

    /// <summary>
    /// Moves the point into pivot-relative space, applies the rotation and moves it back. Point
    /// (1,0,0) turned 90 degrees about z around the origin gives (0,1,0).
    /// </summary>
    public Vector3 RotateAroundPoint(Vector3 point, Vector3 pivot, Quaternion angle)
    {
        return angle*(point - pivot) + pivot;
    }
    #endregion

    /// <summary>
    /// value is added to Life, so damage is negative. The stage checks run in sequence on the
    /// updated changeSprite, so one big hit can pass several stages. For example, Life 60 hit by
    /// -40 becomes 20 and goes through stages 1, 2 and 3 in one call, ending with Shock shown and
    /// the shock sound playing.
    /// </summary>
    public void Dane(float value, EObjType objType)
    {
        Life += value;
        if (changeSprite == 0 && Life < 75)
        {
            spriteRenderer.sprite = sprites[1];
            changeSprite = 1;
            audioShock.Stop();
        }
        if (changeSprite == 1 && Life < 50)
        {
            spriteRenderer.sprite = sprites[2];
            changeSprite = 2;
            Smoke.SetActive(true);
            audioShock.Stop();
        }
        if (changeSprite == 2 && Life < 25)
        {
            spriteRenderer.sprite = sprites[3];
            changeSprite = 3;
            Smoke.SetActive(true);
            Shock.SetActive(true);
            audioShock.Play();
        }
        if (Life <= 20 && objType == EObjType.ENEMY_SHOOT)
        {
            switch (UnityEngine.Random.Range(0, 4))
            {
                case 0:
                    
                    break;
                    
                case 1:
                    
                    break;
                    
                case 2:
                    
                    break;
                    
                case 3:
                    
                    break;

            }
        }
        // The health bar receives Life truncated to an int, so 74.7 shows as 74.
        Game.Current.HealthBar.SetHealth((int)Life);
        if (Life <= 0)
        {
            audioShock.Stop();
            GameOver();
        }
    }

    /// <summary>
    /// Deactivating the GameObject stops this component's coroutines. The rest of the method hides
    /// the controls and the health bar, records the score and raises the game-over flags.
    /// </summary>
    private void GameOver()
    {
        gameObject.SetActive(false);
        HideCircle();

        Util.SetGOInvisible(BtnShoot);
        Util.SetGOInvisible(BtnUseItem);
        shooting = 0;

        // Clears the bits for the "NoPrint" and "PlayShare" layers so the main camera stops
        // drawing them.
        Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("NoPrint"));
        Camera.main.cullingMask &= ~(1 << LayerMask.NameToLayer("PlayShare"));

        // PlayerPrefs.GetInt returns 0 for a missing key, so the first positive score becomes the
        // record.
        if (Game.Score > PlayerPrefs.GetInt("record"))
        {
            PlayerPrefs.SetInt("record", Game.Score);
            Game.Current.HitRecord = true;
        }

        Game.GameOver = true;
        Game.AnimationGameOver = true;

        AudioMusic.Current.GetComponent<AudioSource>().Stop();

        enabled = false;

        BtnCircle.GetComponent<Renderer>().enabled = false;
        BtnInnerCircle.GetComponent<Renderer>().enabled = false;

        Util.SetGOInvisible(Game.Current.HealthBar.gameObject);
    }

    #region colisao
    /// <summary>
    /// Colliders without a Base component are ignored. Every other collider is handled in
    /// CollisionManager.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collider)
    {
        if (collider == null || collider.GetComponent<Base>() == null) return;
        StartCoroutine(CollisionManager(collider));
    }

    private IEnumerator CollisionManager(Collider2D collider)
    {
        if (collider == null || collider.GetComponent<Base>() == null) yield break;

        var typeAux = collider.GetComponent<Base>().BaseObjType;

	    // Armor blocks every contact, including item pickups. A shield blocks everything except
	    // items.
	    if (armorEnabled)
	        yield break;
	    
	    if(shieldEnabled)
		    if(typeAux != EObjType.ITEM)
		    	yield break;

        switch (typeAux)
	    {
            #region tiro lacabeca
	        // Damage amounts: boss missile -3, enemy or rival shot -0.3, SHOOT -0.25, the three
	        // enemy missile types -5, body contact -4. Each also shakes the camera by its own
	        // amount.
	        case EObjType.MISSILE_BOSS:
                CameraEffects.Current.Shake(0.08f);
                Dane(-3, typeAux);
                break;
            case EObjType.ENEMY_SHOOT:
            case EObjType.RIVAL_SHOOT:
                Dane(-0.3f, typeAux);
                CameraEffects.Current.Shake(0.03f);
                break;
		    case EObjType.SHOOT:
	            Dane(-0.25f, typeAux);
                CameraEffects.Current.Shake(0.03f);
	            break;
		    case EObjType.MISSILE:
	        case EObjType.MISSILE_ARMOR:
	        case EObjType.MINE:
		        if (collider.GetComponent<Base>().AwayFromSpaceShip)
		            Dane(-5, typeAux);
			    break;
		    case EObjType.MISSILE_ENEMY:
		    case EObjType.MISSILE_FIGHTER:
	        case EObjType.MISSIL_RIVAL:
		        Dane(-5, typeAux);
                CameraEffects.Current.Shake(0.08f);
		        break;
		    case EObjType.METEOR:
		        var _meteor = collider.GetComponent<Meteor>();
		        if (_meteor != null)
			    {
		            // A meteor does damage equal to its ScaleCopy.x. A scale of 2.5 becomes
		            // Dane(-2.5).
		            Dane(-1 * _meteor.ScaleCopy.x, typeAux);
                    CameraEffects.Current.Shake(0.02f);
			    }
		        break;
		    case EObjType.ITEM:
			    // An ITEM object must carry an Item component.
			    var itemTypeAux = collider.GetComponent<Item>().ItemType;
			    if(itemTypeAux == EItemType.VITAL)
			    {
					// VITAL heals 20, capped at 100, then sets the damage stage from the new Life.
					// For example, Life 40 becomes 60, which selects stage 1 and turns off smoke,
					// shock and the shock sound.
					Life += 20;
					if(Life > 100)
						Life = 100;
				    
				    Game.Current.HealthBar.SetHealth((int)Life);
					if(Life >= 75)
					{
						spriteRenderer.sprite = sprites[0];
				    	changeSprite = 0;
				    	Smoke.SetActive(false);
				    	Shock.SetActive(false);
				    	audioShock.Stop();
					}
					else if(Life >= 50)
					{
						spriteRenderer.sprite = sprites[1];
				    	changeSprite = 1;
				    	Smoke.SetActive(false);
				    	Shock.SetActive(false);
				    	audioShock.Stop();
					}
					else if(Life >= 25)
					{
						spriteRenderer.sprite = sprites[2];
				    	changeSprite = 2;
				    	Shock.SetActive(false);
				    	audioShock.Stop();
					}
					else if(Life >= 0)
					{
						spriteRenderer.sprite = sprites[3];
				    	changeSprite = 3;
					}
			    }
			    else
			    {
					// Any other item replaces the held type and count instead of adding to them.
					// Holding 2 mines and picking up 3 missiles leaves 3 missiles.
					itemType = itemTypeAux;
					itemCount = collider.GetComponent<Item>().ItemCount;
				    SetSpriteItem();
			    }
			    AudioEffect.Current.PlayGetItem();
			    break;
		    case EObjType.ENEMY:
		    case EObjType.FIGHTER:
		    case EObjType.RIVAL:
			    // Only the enter event counts, and one timestamp covers all bodies. An enter
			    // within 500 ms of the last contact damage does nothing.
			    if ((DateTime.Now - dtCollision).TotalMilliseconds > 500)
			    {
				    Dane(-4, typeAux);
				    dtCollision = DateTime.Now;
                    CameraEffects.Current.Shake(0.08f);
			    }
			    break;
		    case EObjType.BOSS:
				if ((DateTime.Now - dtCollision).TotalMilliseconds > 800)
			    {
		            CameraEffects.Current.Shake(0.08f);
			        Dane(-4, typeAux);
			        dtCollision = DateTime.Now;
			    }
			    break;
            #endregion
	    	}
        yield return null;
    }

    /// <summary>
    /// Hides both right-side buttons at once.
    /// </summary>
    private IEnumerator HideShoot(float delay)
    {
        Util.SetGOInvisible(BtnShoot);
        Util.SetGOInvisible(BtnUseItem);
        yield return null;
    }

    /// <summary>
    /// Hides both joystick circles and clears circleMove.
    /// </summary>
    private IEnumerator HideCircle(float delay)
    {
        Util.SetGOInvisible(BtnCircle);
        Util.SetGOInvisible(BtnInnerCircle);

        circleMove = false;
        yield return null;
    }

    /// <summary>
    /// Builds a 1x1 texture in the given color and draws it stretched over rect. GUI.DrawTexture
    /// only draws during OnGUI.
    /// </summary>
    public static void DrawRectangle(Rect rect, Color color)
    {
        var texture = new Texture2D(1, 1);
        texture.SetPixel(0, 0, color);
        texture.wrapMode = TextureWrapMode.Repeat;
        texture.Apply();
        GUI.DrawTexture(rect, texture);
    }

    /// <summary>
    /// On touch platforms the use-item button follows the fire button's visibility and hides when
    /// no use is left. Its sprite is the entry at itemCount - 1 for counts 1 to 3, and any other
    /// count keeps the previous sprite.
    /// </summary>
    public void SetSpriteItem()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android ||
                Application.platform == RuntimePlatform.WP8Player)
        {
            if (BtnShoot.GetComponent<Renderer>().enabled)
                Util.SetGOVisible(BtnUseItem);
            else
                Util.SetGOInvisible(BtnUseItem);
        
            // MISSILEARMOR passes this check at any count, including negative ones.
            if (itemCount <= 0 && itemType != EItemType.MISSILEARMOR)
            {
	            Util.SetGOInvisible(BtnUseItem);
                return;
            }

	    switch(itemType)
	    {
	        case EItemType.MISSILE:
                switch (itemCount)
                {
                    case 1:
                        useItemSpriteRenderer.sprite = spritesMissel[0];
                        break;
                    case 2:
                        useItemSpriteRenderer.sprite = spritesMissel[1];
                        break;
                    case 3:
                        useItemSpriteRenderer.sprite = spritesMissel[2];
                        break;
                }
		        break;
	        case EItemType.MINE:
                switch (itemCount)
                {
                    case 1:
                        useItemSpriteRenderer.sprite = spritesMine[0];
                        break;
                    case 2:
                        useItemSpriteRenderer.sprite = spritesMine[1];
                        break;
                    case 3:
                        useItemSpriteRenderer.sprite = spritesMine[2];
                        break;
                }
		        break;
	        case EItemType.SHIELD:
                switch (itemCount)
                {
                    case 1:
                        useItemSpriteRenderer.sprite = spritesShield[0];
                        break;
                    case 2:
                        useItemSpriteRenderer.sprite = spritesShield[1];
                        break;
                    case 3:
                        useItemSpriteRenderer.sprite = spritesShield[2];
                        break;
                }
		        break;
	        case EItemType.FIGTHER:
                switch (itemCount)
                {
                    case 1:
                        useItemSpriteRenderer.sprite = spritesMonkey[0];
                        break;
                }
		        break;
	        case EItemType.ARMOR:
                switch (itemCount)
                {
                    case 1:
                        useItemSpriteRenderer.sprite = spritesArmor[0];
                        break;
                }
		        break;
            case EItemType.MISSILEARMOR:
	            useItemSpriteRenderer.sprite = spritesMissilArmor[0];
		        break;
        	}
        }
        else
        {
	        // On other platforms the indicator starts hidden and is shown only for a listed type
	        // with a matching count. MINE at 2 shows spritesMineDesk[1], while MINE at 4 or type
	        // NULL stays hidden.
	        useItemSpriteDeskRenderer.enabled = false;

            switch (itemType)
            {
                case EItemType.MISSILE:
	                useItemSpriteDeskRenderer.enabled = true;

                    switch (itemCount)
                    {
                        case 1:
                            useItemSpriteDeskRenderer.sprite = spritesMisselDesk[0];
                            break;
                        case 2:
                            useItemSpriteDeskRenderer.sprite = spritesMisselDesk[1];
                            break;
                        case 3:
                            useItemSpriteDeskRenderer.sprite = spritesMisselDesk[2];
                            break;
                        default:
	                        useItemSpriteDeskRenderer.enabled = false;
	                        break;
                    }
                    break;
                case EItemType.MINE:
		        	useItemSpriteDeskRenderer.enabled = true;

                    switch (itemCount)
                    {
                        case 1:
                            useItemSpriteDeskRenderer.sprite = spritesMineDesk[0];
                            break;
                        case 2:
                            useItemSpriteDeskRenderer.sprite = spritesMineDesk[1];
                            break;
                        case 3:
                            useItemSpriteDeskRenderer.sprite = spritesMineDesk[2];
                            break;
                        default:
	                        useItemSpriteDeskRenderer.enabled = false;
	                        break;
                    }
                    break;
                case EItemType.SHIELD:
		        	useItemSpriteDeskRenderer.enabled = true;

                    switch (itemCount)
                    {
                        case 1:
                            useItemSpriteDeskRenderer.sprite = spritesShieldDesk[0];
                            break;
                        case 2:
                            useItemSpriteDeskRenderer.sprite = spritesShieldDesk[1];
                            break;
                        case 3:
                            useItemSpriteDeskRenderer.sprite = spritesShieldDesk[2];
                            break;
                        default:
	                        useItemSpriteDeskRenderer.enabled = false;
	                        break;
                    }
                    break;
                case EItemType.FIGTHER:
                    useItemSpriteDeskRenderer.enabled = true;

                    switch (itemCount)
                    {
                        case 1:
                            useItemSpriteDeskRenderer.sprite = spritesMonkeyDesk[0];
                            break;
                        default:
	                        useItemSpriteDeskRenderer.enabled = false;
	                        break;
                    }
                    break;
                case EItemType.ARMOR:
                    useItemSpriteDeskRenderer.enabled = true;

                    switch (itemCount)
                    {
                        case 1:
                            useItemSpriteDeskRenderer.sprite = spritesArmorDesk[0];
                            break;
                        default:
	                        useItemSpriteDeskRenderer.enabled = false;
	                        break;
                    }
                    break;
                case EItemType.MISSILEARMOR:
			        useItemSpriteDeskRenderer.enabled = true;
	                useItemSpriteDeskRenderer.sprite = spritesMissilArmorDesk[0];
                    break;
            }
        }
    }
    #endregion

    #region itens

    /// <summary>
    /// Runs the whole shield life in one coroutine: grow, base delay, extension, then close. A
    /// pickup at t = 0 and another at t = 10 keep the shield up until t = 30.
    /// </summary>
    private IEnumerator EnableShield(float delay)
    {
        ShieldShouldAppear = false;
        StartCoroutine(OpenShield());
        shieldEnabled = true;
        yield return new WaitForSeconds(delay);

        // Runs after the base delay, so a pickup while the shield is up (shieldDelayPlus = 15)
        // extends it by 15 seconds. It is cleared once used, so a later shield lasts 15 seconds.
        yield return new WaitForSeconds(shieldDelayPlus);
        shieldDelayPlus = 0;
        shieldEnabled = false;
        StartCoroutine(CloseShield());
    }
    
    /// <summary>
    /// Grows the scale by 0.02 per tick until x reaches 0.72. Each tick waits at least 0.01 s of
    /// scaled time and at least one frame.
    /// </summary>
    private IEnumerator OpenShield()
    {
        Shield.SetActive(true);
        while (Shield.transform.localScale.x < 0.72f)
        {
            Shield.transform.localScale += Scale;
            yield return new WaitForSeconds(0.01f);
        }
        yield return null;
    }

    /// <summary>
    /// Shrinks until the scale reaches 0, or stops early if a new shield has turned shieldEnabled
    /// on, in which case the object stays active. In both cases ShieldShouldAppear is re-armed 10
    /// seconds later.
    /// </summary>
    private IEnumerator CloseShield()
    {
        while (Shield.transform.localScale.x > 0 && !shieldEnabled)
        {
            Shield.transform.localScale -= Scale;
            yield return new WaitForSeconds(0.01f);
        }
        if (!shieldEnabled)
            Shield.SetActive(false);

        StartCoroutine(ShieldShouldAppearCoroutine(10f));
        yield return null;
    }

    /// <summary>
    /// Clears items through Item.DisableAllItens and sets the slot to MISSILEARMOR, so UseItem
    /// fires twin missiles without using a count. It also restores normal time and starts the 30 s
    /// armor timer.
    /// </summary>
    public void EnableArmor()
    {
        Item.DisableAllItens();
        itemType = EItemType.MISSILEARMOR;
        SetSpriteItem();

        Time.timeScale = 1;
        StartCoroutine(EnableArmorCoroutine(30));
    }

    /// <summary>
    /// After the delay in scaled time, it restores game music, ends armor, empties the item slot
    /// and plays "aArmorUnmont" on Armor.
    /// </summary>
    private IEnumerator EnableArmorCoroutine(float delay)
    {
        yield return new WaitForSeconds(delay);

        AudioMusic.Current.PlayMusicGame();

        armorEnabled = false;
        itemType = EItemType.NULL;
        SetSpriteItem();
        Armor.GetComponent<Animation>().Play("aArmorUnmont");
    }

    /// <summary>
    /// Re-allows the shield to appear once time seconds have passed.
    /// </summary>
    private IEnumerator ShieldShouldAppearCoroutine(float time)
    {
        yield return new WaitForSeconds(time);
        ShieldShouldAppear = true;
    }
    #endregion
}
