using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Meteor.
/// </summary>
public class Meteor : Base {

	public Meteor ()
	{
		BaseObjType = EObjType.METEOR;
	}

	// instance controll
	public static List<Meteor> Meteors = new List<Meteor> ();
	public static List<Meteor> MeteorsInative = new List<Meteor> ();

	public EObjType type {
		get {
			return EObjType.METEOR;
		}
	}

	public void SetCreateAttributes ()
	{
		// dispõe dentro da área de atividade game objects inativos
		transform.position = Util.OutScreenRandomPosition ();
		// escala randomica
		transform.localScale *= (float)Math.Round (UnityEngine.Random.Range (1.1f, 2.2f), 2);
		scaleOriginal = transform.localScale;
		ScaleCopy = transform.localScale;
		// define direção em direção a nave
		BaseDir = (SpaceShip.Current.transform.position - transform.position).Rotate (UnityEngine.Random.Range (-30, 30));
		BaseDir.Normalize ();
		rotateTax = UnityEngine.Random.Range (-0.8f, 0.8f);
		// velocidade
		velTax = UnityEngine.Random.Range (0.2f, 0.7f);
		Util.SetVisible (this);
		// necessário
		Meteors.Add (this);
	}

	public void ResetAttributes ()
	{
		InScreen = false;
		BaseDir = Vector3.zero;
		ScaleCopy = vDefault;
		// ResetAttributes values are partly overwritten by ReUse below, which sets speed per
		// screen type.
		rotateTax = (float)Math.Round (UnityEngine.Random.Range (-1.8f, 1.8f), 2);
		velTax = UnityEngine.Random.Range (0.01f, 0.07f);
		life = 100;
		count = 0;
		countTax = UnityEngine.Random.Range (10, 20);
		exchanged = false;
	}

	/// <summary>
	/// Reusa um objeto dentro do pool de meteoros inativos
	/// </summary>
	public static void ReUse ()
	{
		// Takes the first pooled meteor; an empty pool means nothing spawns.
		Meteor meteor = MeteorsInative
			.FirstOrDefault ();
		if (meteor != null) {
			meteor.StartCoroutine (ReUse (meteor));
		}
	}

	/// <summary>
	/// Reusa meteor pool
	/// </summary>
	public static IEnumerator ReUse (Meteor meteor)
	{
		// ativa objeto; habilita objeto
		meteor.ResetAttributes ();
		meteor.transform.position = Util.OutScreenRandomPosition ();
		// escala randomica
		if (meteor.gameScreen) {
			meteor.velTax = UnityEngine.Random.Range (0.01f, 0.08f);
			// Scales from scaleOriginal, not the current scale, so repeated reuse does not
			// compound the size.
			meteor.transform.localScale = meteor.scaleOriginal * (float)Math.Round (UnityEngine.Random.Range (1.1f, 2.2f), 2);
			meteor.ScaleCopy = meteor.transform.localScale;
			meteor.BaseDir = (SpaceShip.Current.transform.position - meteor.transform.position).Rotate (UnityEngine.Random.Range (-20, 20));
			// Direction is kept in the 2D plane before normalizing, since movement also clamps z
			// to 0.
			meteor.BaseDir.z = 0;
			meteor.rot.z = meteor.rotateTax;
			meteor.BaseDir.Normalize ();
		} else {
			meteor.transform.localScale = meteor.scaleOriginal * (float)Math.Round (UnityEngine.Random.Range (0.2f, 1.4f), 2);
			meteor.ScaleCopy = meteor.transform.localScale;
			// Outside the game scene meteors drift at a fixed 45-degree heading for a background
			// effect.
			meteor.BaseDir = GamePhysics.NewVectorBySizeAngle2 (1, 45);
			meteor.velTax = UnityEngine.Random.Range (0.09f, 0.18f);
		}
		meteor.BaseDir.Normalize ();
		Util.SetVisible (meteor);
		meteor.BaseIsEnabled = true;
		Meteors.Add (meteor);
		MeteorsInative.Remove (meteor);
		yield return null;
	}

	// escala inicial
	UnityEngine.Vector3 scaleOriginal = new UnityEngine.Vector3 (1, 1, 1);
	// Meteor is inView
	[HideInInspector]
	public bool InScreen;
	// trim rotacao
	UnityEngine.Vector3 rot = new UnityEngine.Vector3 (0, 0, 1);
	// variaveis para otimização do update
	int count, countTax = 30;
	// direcao com otimizão
	UnityEngine.Vector3 aux = UnityEngine.Vector3.zero;
	// vida do meteoro
	int life = 100;
	// controle de velocidade
	float velTax = 1;
	// escala default
	UnityEngine.Vector3 vDefault = new UnityEngine.Vector3 (1, 1, 1);

	void Awake ()
	{
		// Decides once per instance whether the meteor runs game behaviour or menu drift.
		gameScreen = Application.loadedLevelName == "Game";
	}

	// Game Screen (GameScreen sem - gamescreen com)
	bool gameScreen;
	float rotateTax;
	bool exchanged;
	public UnityEngine.Vector3 ScaleCopy = new UnityEngine.Vector3 (1, 1, 1);

	void FixedUpdate ()
	{
		// BaseGameOver makes the game-over recycle run only once.
		if (Game.GameOver && !BaseGameOver) {
			BaseGameOver = true;
			WaitAction ();
			return;
		}
		// meteoro habilitado?
		if (!BaseIsEnabled) {
			return;
		}
		// controle da movimentacao, direcao e rotacao para a tela de game
		if (gameScreen) {
			// frame rate dependent!
			MoveByShip ();
			// contabilização da velocidade no update
			aux = BaseDir * velTax;
			aux.z = 0;
			// Position z is reset to 0 after moving so triggers with 2D objects keep working.
			transform.position += aux;
			aux = transform.position;
			aux.z = 0;
			transform.position = aux;
			// rotacionado no vetor z
			transform.Rotate (0, 0, this.rotateTax);
		} else {
			transform.position += BaseDir * velTax;
			aux = transform.position;
			aux.z = 0;
			transform.position = aux;
		}
		// otimizaçao do update (trigger bug), x voltas vezes que roda
		if (count == countTax) {
			// posição do meteor com base do sistema de viewport
			UnityEngine.Vector3 posVP = Camera.main.WorldToViewportPoint (transform.position);
			// caso esteja sai da tela
			if (!InScreen && posVP.x < -0.4f ||
				posVP.x > 1.4f || posVP.y < -0.4f || posVP.y > 1.4f) {
				WaitAction ();
			}
			count = 0;
		}
		count++;
	}

	/// <summary>
	/// Deixa meteoro em espera (recicla)
	/// </summary>
	public void WaitAction ()
	{
		StartCoroutine (WaitActionCoroutine ());
	}

	/// <summary>
	/// Waits the action coroutine.
	/// </summary>
	public IEnumerator WaitActionCoroutine ()
	{
		// desativando meteoro (estado de espera no pool)
		BaseIsEnabled = false;
		// Done in a coroutine, so repeated calls add the meteor to MeteorsInative again.
		Meteors.Remove (this);
		Util.SetInvisible (this);
		MeteorsInative.Add (this);
		yield return null;
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	void OnTriggerEnter2D (Collider2D collider)
	{
		// se a colisão for nula sai do método
		if (!BaseIsEnabled || collider == null) {
			return;
		}
		StartCoroutine (CollisionManager (collider));
	}

	/// <summary>
	/// Collision manager.
	/// </summary>
	/// <returns>The manager.</returns>
	/// <param name="collider">Collider.</param>
	IEnumerator CollisionManager (Collider2D collider)
	{
		// prevenção da execução de destroy
		if (!BaseIsEnabled || collider == null) {
			yield break;
		}
		// no campo de visão da câmera
		if (InScreen && SpaceShip.Current != null && Util.ColliderHasBaseClass (collider)) {
			// route collision
			if (collider.GetComponent<Meteor> () != null) {
				// Looks up the other meteor by instance id among active meteors; an inactive one
				// yields null and no swap.
				Meteor other = Meteors.FirstOrDefault (n => n.gameObject.GetInstanceID () == collider.gameObject.GetInstanceID ());
				// Swapping directions gives a bounce. The other meteor is flagged so its own
				// trigger for the same contact does not swap back; the flag clears only on reuse.
				if (!exchanged && other != null) {
					Vector3 aux = BaseDir * 1;
					BaseDir = other.BaseDir * 1;
					other.BaseDir = aux;
					other.exchanged = true;
				}
				yield break;
			}
			EObjType typeAux = collider.GetComponent<Base> ().BaseObjType;
			switch (typeAux) {
			case EObjType.NULL:
				// dano menor causados por outros Empty
					// no life reduction
					break;
				case EObjType.SHOOT:
				case EObjType.ARMOR_SHOOT: // um tiro concedeu dano
					{
						// shoot reduz a vida do meteor em relacao ao tamanho
						float scale = 100 / (ScaleCopy.x * 2);
						Dane ((-scale));
						break;
					}
			case EObjType.ENEMY_SHOOT:
				{
					// tiro inimigo causa 100 de dano no meteor
					Dane ((-100));
					break;
				}
				// demais objetos causam 100 de dano no meteor
				default:
				// default do switch ~ elses (ships e etc)
				if (typeAux != EObjType.ITEM) {
						Dane (-100);
					}
					break;
			}
			// destruindo o meteor?
			if (life <= 0) {
				GameSequence.DestroyedMeteorosTurn++;
				WaitAction ();
				// Explosion is sized at half the meteor's scale.
				Explosion.ReUse (transform.position, transform.localScale / 2);
			}
		}
		yield return null;
	}

	public void Dane (float value)
	{
		// Fractional damage is truncated toward zero, e.g. -45.45 removes 45.
		life += (int)value;
	}

	/// <summary>
	/// Realiza deslocamento de ações para dar movimento de ação
	/// </summary>
	public void MoveByShip ()
	{
		if (SpaceShip.Current != null) {
			// Shifts opposite the ship's heading, scaled by camera size, to fake camera motion.
			transform.position -= SpaceShip.Dir.normalized * Util.CameraSize * 0.03f;
		}
	}

	/// <summary>
	/// Quando entra no campo de visão
	/// </summary>
	void OnBecameVisible ()
	{
		// em tela
		InScreen = true;
	}

	/// <summary>
	/// quando sai do campo de visão
	/// </summary>
	void OnBecameInvisible ()
	{
		InScreen = false;
	}
}
