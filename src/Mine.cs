using System;
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Mine.
/// </summary>
public class Mine : Base
{
	public Mine ()
	{
		BaseObjType = EObjType.MINE;
	}

	// instances controll
	public static List<Mine> MinesInative = new List<Mine> ();

	// anim
	Animator anim;

	void Awake ()
	{
		BaseObjType = EObjType.MINE;
	}

	/// <summary>
	/// apenas alterações necessárias para a criação
	/// </summary>
	public void SetCreateAttributes ()
	{
		// retira de vista da câmera
		Util.SetInvisible (this);
		// adiciona no pool de minas inativas
		MinesInative.Add (this);
		// Animação do pin em primeiro plano
		anim = GetComponent<Animator> ();
	}

	/// <summary>
	/// apenas reajusta os itens necessários num odjeto recilagem no pool
	/// </summary>
	public void ResetAttributes ()
	{
		// A reused mine must move away from the ship again before it can hit it.
		AwayFromSpaceShip = false;
		countFrame = 0;
	}

	/// <summary>
	/// Reusa um objeto dentro do pool de minas inativas
	/// </summary>
	public static void ReUse (Vector3 pos, Quaternion rotation)
	{
		Mine mine = MinesInative
			.FirstOrDefault ();
		if (mine != null) {
			// rotation is not passed on; the mine keeps its previous rotation.
			mine.StartCoroutine (mine.ReUseCoroutine (pos));
		}
	}

	IEnumerator ReUseCoroutine (Vector3 pos)
	{
		// reset em atributos do objeto reusavel
		ResetAttributes ();
		// dispõe dentro da área de atividade game objects inativos
		transform.position = pos;
		// coloca a mina em campo para a camera
		Util.SetVisible (this);
		// passa objeto de reusable para dentro da área de atividade
		MinesInative.Remove (this);
		// mina animando
		anim.enabled = true;
		GetComponent<AudioSource>().Play();
		BaseIsEnabled = true;
		yield return null;
	}

	/// <summary>
	/// Aguarda ação da mina
	/// </summary>
	public void WaitAction ()
	{
		// desativando mina (estado de espera no pool)
		BaseIsEnabled = false;
		// desliga som da mina
		GetComponent<AudioSource>().Stop();
		// retira mina da vista da câmera
		Util.SetInvisible (this);
		// retorna mina para o pool inativo
		MinesInative.Add (this);
	}

	// otm
	int countFrame;

	void FixedUpdate ()
	{
		if ((Game.GameOver) && !BaseGameOver) {
			BaseGameOver = true;
			// On game over the component and renderer are switched off instead of returning to the
			// pool.
			enabled = false;
			GetComponent<Renderer>().enabled = false;
			return;
		}
		// verifica se mina está habilitada
		if (!BaseIsEnabled) {
			return;
		}
		// nave principal existe?
		if (SpaceShip.Current == null) {
			return;
		}
		// faz uma movimento que neutraliza o deslocamento da câmera, tornando a mina móvel com a câmera freada
		Util.MoveBySpaceShip (gameObject);
		// nave principal está afastada o suficiente para evitar auto-colisão?
		if (Math.Abs((transform.position - SpaceShip.Current.transform.position).magnitude) > 1.2f) {
			AwayFromSpaceShip = true;
		} else {
			transform.rotation = Quaternion.LookRotation (Vector3.forward, transform.rotation.eulerAngles.Rotate (5));
		}
		// nave principal está mesmo destruida?
		if (SpaceShip.Current == null) {
			return;
		}
		// otimização chamada na query de tempo
		if (countFrame > 30) {
			// posição do player com base do sistema de viewport
			Vector3 posVP = Camera.main.WorldToViewportPoint (transform.position);
			// para evitar o bug do eixo zed
			posVP.z = 0;
			// caso esteja fora da tela setando status de habilitado da mina para falso
			if (posVP.x < -0.5f || posVP.x > 1.5f || posVP.y < -0.5f || posVP.y > 1.5f) {
				WaitAction ();
			}
			countFrame = 0;
		}
		countFrame++;
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	void OnTriggerEnter2D (Collider2D collider)
	{
		// mina habilitada e colisão não nula?
		if (!BaseIsEnabled || !Util.ColliderHasBaseClass (collider)) {
			return;
		}
		// base class from collider
		EObjType typeAux = collider.GetComponent<Base> ().BaseObjType;
		// gerenciamento das colisões
		switch (typeAux) {
		// Shields, shots, other ships and untyped objects do not detonate the mine.
		case EObjType.SHIELD:
			// explosion not dane me
			break;
		case EObjType.NULL:
		case EObjType.SHOOT:
		case EObjType.ARMOR_SHOOT:
		case EObjType.ENEMY_SHOOT:
		case EObjType.SHIP: // all Ships
			break;
		case EObjType.ENEMY: // inimigos
		case EObjType.MISSILE:
		case EObjType.MISSILE_ENEMY:
		case EObjType.MISSILE_FIGHTER:
		case EObjType.MISSILE_ARMOR:
		case EObjType.FIGHTER: // drone fighter
		case EObjType.BOSS:
		case EObjType.RIVAL: // all rival enemyes
		case EObjType.MISSIL_RIVAL:
			Explosion.ReUse (transform.position);
			WaitAction ();
			AudioEffect.Current.PlayMissileExplosion ();
			break;
		case EObjType.SPACESHIP: // nave principal
			// nave já está bem afastada e pode colidir (vez por outra ocorria).
			if (AwayFromSpaceShip) {
				Explosion.ReUse (transform.position);
				WaitAction ();
				AudioEffect.Current.PlayMissileExplosion ();
			}
			break;
		}
	}

	/// <summary>
	/// Quando entra no campo de visão
	/// </summary>
	void OnBecameVisible ()
	{
		// Audio is heard only while the mine is on screen.
		gameObject.GetComponent<AudioSource>().mute = false;
	}

	/// <summary>
	/// quando sai do campo de visão
	/// </summary>
	void OnBecameInvisible ()
	{
		gameObject.GetComponent<AudioSource>().mute = true;
	}
}
