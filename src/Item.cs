using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

// classe que armazene dados dos itens que o jogador adquirins
public class Item : Base
{
	/// <summary>
	/// Only one shield pickup may be live at a time; set when a shield is rolled, cleared when that
	/// item leaves play. The fighter flag is only ever cleared in this file.
	/// </summary>
	private static bool itemFighterInGame;
	private static bool itemShieldInGame;
	/// <summary>
	/// While true, ReUse spawns nothing; DisableAllItens sets it and EnableAllItens or ResetStatics
	/// clears it.
	/// </summary>
	private static bool disabled;

	// quantidade do item
	public int ItemCount;
	// tipo de item
	public EItemType itemType;
	// sprite do item
	public SpriteRenderer SpriteRenderer;

	public Item ()
	{
		// Set both here and in Awake so the type is right whichever runs first.
		BaseObjType = EObjType.ITEM;
	}

	// contagem de itens ativos
	public static int Count = 0;
	// instancia geral de controle
	public static List<Item> All = new List<Item> ();
	// itens disponíveis para upar
	public static List<Item> ItemsInative = new List<Item> ();
	// imagens dos itens
	public static Sprite SMine = null;
	public static Sprite SMissile = null;
	public static Sprite SVital = null;
	public static Sprite SShield = null;
	public static Sprite SFighter = null;
	public static Sprite SArmor = null;

	// get/set item com regras diferentes para cada item
	public EItemType ItemType { 
		get {
			return itemType;
		}
		set {
			// SHOOT and any type not listed keep the previous ItemCount; only the assigned type
			// changes.
			switch (value) {
			case EItemType.SHOOT:
				break;
			case EItemType.MISSILE:
				ItemCount = 3;
				break;
			case EItemType.MINE:
				ItemCount = 3;
				break;
			case EItemType.DRONE:
				ItemCount = 1;
				break;
			case EItemType.FIGTHER:
				ItemCount = 1;
				break;
			case EItemType.ARMOR:
				ItemCount = 1;
				break;
			}
			itemType = value;
		}
	}

	void Awake ()
	{
		BaseObjType = EObjType.ITEM;
		// Sprites are taken from the current ship first; SetCreateAttributes loads from Resources
		// only those still null.
		FindSprites ();
	}

	/// <summary>
	/// Itens encontra sprites de itens do game (para Individuais)
	/// </summary>
	void FindSprites ()
	{
		if (SpaceShip.Current != null) {
			// armor
			if (SArmor == null) {
				SArmor = SpaceShip.Current.spriteItemArmor;
			}
			//shield
			if (SShield == null) {
				SShield = SpaceShip.Current.spriteItemShield;
			}
			// fighter
			if (SFighter == null) {
				SFighter = SpaceShip.Current.spriteItemFighter;
			}
			// mine
			if (SMine == null) {
				SMine = SpaceShip.Current.spriteItemMine;
			}
			// missile
			if (SMissile == null) {
				SMissile = SpaceShip.Current.spriteItemMissile;
			}
			// vital
			if (SVital == null) {
				SVital = SpaceShip.Current.spriteItemVital;
			}
		}
	}

	/// <summary>
	/// Reseta os statics (chamado pelo game quando novo game é iniciado)
	/// </summary>
	public static void ResetStatics ()
	{
		// Called at the start of a new game so a leftover disabled flag or stale single-instance
		// flags do not block drops.
		EnableAllItens ();
		itemFighterInGame = false;
		itemShieldInGame = false;
	}

	// chamado 1 uma vez ao instanciar
	public void SetCreateAttributes ()
	{
		Util.SetInvisible (this);
		// Every item is created inactive and invisible, and stays in All for its whole life,
		// active or not.
		ItemsInative.Add (this);
		All.Add (this);
		SpriteRenderer = GetComponent<SpriteRenderer> ();
		if (SMine == null) {
			SMine = Resources.Load<Sprite> ("sprites/sCapsulaMine");
		}
		if (SMissile == null) {
			SMissile = Resources.Load<Sprite> ("sprites/sCapsulaMissel");
		}
		if (SVital == null) {
			SVital = Resources.Load<Sprite> ("sprites/sCapsulaVital");
		}
		if (SShield == null) {
			SShield = Resources.Load<Sprite> ("sprites/sCapsulaShield");
		}
		if (SFighter == null) {
			SFighter = Resources.Load<Sprite> ("sprites/sCapsulaMonkey");
		}
		if (SArmor == null) {
			SArmor = Resources.Load<Sprite> ("sprites/sCapsulaArmor");
		}
	}

	// set os atributos antes de liberar (1 toda vez que reutilizar um objeto) no inative pool
	public void ResetAttributes ()
	{
		// reseta os atributos
		frameCount = 0;
		itemMonkey = false;
		itemShield = false;
		outRef = OutScreenPointer.ReUse (this, EObjType.ITEM);
		// define carca com base aleatorio
		switch (UnityEngine.Random.Range (0, 12)) {
		case 0:
		case 1:
		case 2:
			itemType = EItemType.MISSILE;
			ItemCount = 3;
			SpriteRenderer.sprite = SMissile;
			break;
		case 3:
		case 4:
		case 5:
			itemType = EItemType.MINE;
			ItemCount = 3;
			SpriteRenderer.sprite = SMine;
			break;
		case 6:
		case 7:
			// Vital only spawns when the ship has lost health; at 98 or more the slot becomes a
			// missile.
			if (SpaceShip.Current.Life < 98) {
				itemType = EItemType.VITAL;
				ItemCount = 1;
				SpriteRenderer.sprite = SVital;
			} else {
				itemType = EItemType.MISSILE;
				ItemCount = 3;
				SpriteRenderer.sprite = SMissile;
			}
			break;
		case 8:
		case 9:
		case 10:
			// Shield requires no other shield pickup in play, the ship allowing one, and the ship
			// not already holding a shield.
			if (!itemShieldInGame && SpaceShip.Current.ShieldShouldAppear && SpaceShip.Current.itemType != EItemType.SHIELD) {
				itemType = EItemType.SHIELD;
				ItemCount = 1;
				SpriteRenderer.sprite = SShield;
				itemShield = true;
				itemShieldInGame = true;
			} else {
				itemType = EItemType.MISSILE;
				ItemCount = 3;
				SpriteRenderer.sprite = SMissile;
			}
			break;
		case 11:
			itemType = EItemType.ARMOR;
			ItemCount = 1;
			SpriteRenderer.sprite = SArmor;
			break;
		}
	}

	/// <summary>
	/// Reusa um objeto dentro do pool de itens inativos.
	/// </summary>
	public static void ReUse (Vector3 pos)
	{
		if (!disabled) {
			// Takes the first pooled item; if the pool is empty the drop is silently skipped.
			Item item = ItemsInative.FirstOrDefault ();
			if (item != null) {
				item.StartCoroutine (item.ReUseCoroutine (pos));
			}
		}
	}

	IEnumerator ReUseCoroutine (Vector3 pos)
	{
		// ativar item
		BaseIsEnabled = true;
		ResetAttributes ();
		transform.position = pos;
		Util.SetVisible (this);
		// passa objeto de reusable para dentro da área de atividade
		ItemsInative.Remove (this);
		Count++;
		yield return null;
	}

	// aguarda ação desse item ser acionado
	public void WaitAction ()
	{
		// desativa mechanics do item
		BaseIsEnabled = false;
		// Hands the off-screen arrow back so it can track another object; nulled so a second
		// WaitAction does not release it twice.
		if (outRef != null) {
			outRef.WaitAnotherEnime ();
			outRef = null;
		}
		// controle das instancias de monkey unica
		if (itemMonkey) {
			itemFighterInGame = false;
		}
		// controle das instancias de scudo unico
		if (itemShield) {
			itemShieldInGame = false;
		}
		itemMonkey = false;
		itemShield = false;
		// re-agrega na lista de reuso do pool
		Util.SetInvisible (this);
		ItemsInative.Add (this);
		// Count is decremented on every call, so calling WaitAction on an item already in the pool
		// drives Count below the real number and adds a duplicate pool entry.
		Count--;
	}

	// frame count otimizado
	int frameCount;
	bool itemMonkey;
	bool itemShield;
	OutScreenPointer outRef;
	// Position In ViewPort
	Vector3 posVP = Vector3.zero;

	void FixedUpdate ()
	{
		// verifica status de habilitado de mechanics do item
		if (!BaseIsEnabled) {
			return;
		}
		// On game over the item returns to the pool once; BaseIsEnabled false stops later frames
		// from repeating it.
		if (Game.GameOver) {
			WaitAction ();
			BaseIsEnabled = false;
			return;
		}
		// faz uma movimento que neutraliza o deslocamento da câmera, tornando o item móvel com a câmera freada
		Util.MoveBySpaceShip (gameObject);
		// vector de posicão no sistema de coordenadas da tela de 0 a 1 (menor que zero e maior que 1 é q está fora da tela)
		posVP = Camera.main.WorldToViewportPoint (transform.position);
		// estava fora da tela, mas agora está em tela?
		Util.SetArrow (false, posVP, outRef);
		// se frameCout for maior que 40 verifica se se deslocou para fora da tela
		if (frameCount > 40) {
			// Viewport bounds are loose: an item may sit up to 1.5 screens past an edge before it
			// is recycled. Checked only every 41 frames to save work.
			if (posVP.x < -1.5f || posVP.x > 2.5f || posVP.y < -1.5f || posVP.y > 2.5f) {
				WaitAction ();
			}
			frameCount = 0;
		}
		frameCount++;
	}
	// trigger que caso disparado aguarda ação do item
	void OnTriggerEnter2D (Collider2D collider)
	{
		// Only the player ship collects an item; other colliders are ignored.
		if (Util.ColliderHasBaseClass (collider) && 
			collider.GetComponent<Base> ().BaseObjType == EObjType.SPACESHIP) {
			WaitAction ();
		}
	}

	/// <summary>
	/// Desabilita coleta / uso de todos os itens, como na morte do personagem
	/// </summary>
	public static void DisableAllItens ()
	{
		disabled = true;
		foreach (Item item in All) {
			// Only active items are returned, so pooled ones are not added to the inactive list
			// twice.
			if (item.BaseIsEnabled) {
				item.WaitAction ();
			}
		}
	}

	/// <summary>
	/// Habilita coleta / uso de itens
	/// </summary>
	public static void EnableAllItens ()
	{
		disabled = false;
	}
}
