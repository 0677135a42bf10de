using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Missile.
/// </summary>
public class Missile : Base
{

	// instances controll
	public static List<Missile> MissilesInative = new List<Missile> ();

	public void ResetAttributes ()
	{
		// Target is cleared so a reused missile does not chase its previous target.
		Target = null;
		Dir = Vector3.zero;
		// tempo inicial da busca de alvo
		dtInterval = DateTime.Now;
		AwayFromSpaceShip = false;
		life = 100;
		inScreen = true;
		frameCount = 0;
	}

	public void SetCreateAttributes ()
	{
		partEmi = Smoke.GetComponent<ParticleEmitter> ();
		// missile não está na câmera
		Util.SetInvisible (this);
		// loa missile no grupo do pool
		MissilesInative.Add (this);
	}

	/// <summary>
	/// Reusa um objeto dentro do pool de misseis inativos
	/// </summary>
	public static void ReUse (Vector3 pos, Vector3 dir, Quaternion rotation, EObjType typeAux)
	{
		Missile missile = MissilesInative
			.FirstOrDefault (n => n.BaseObjType == typeAux);
		if (missile != null) {
			missile.StartCoroutine (missile.ReUseCoroutine (pos, dir, rotation, typeAux));
		}
	}

	IEnumerator ReUseCoroutine (Vector3 pos, Vector3 dir, Quaternion rotation, EObjType typeAux)
	{
		// reset em atributos do objeto reusavel
		ResetAttributes ();
		// dispõe dentro da área de atividade game objects inativos
		posBack = pos.Copy ();
		transform.position = pos;
		transform.rotation = rotation;
		Dir = dir;
		// coloca o missile em campo para a camera
		Active ();
		AudioEffect.Current.PlayMissileLauncher ();
		// passa objeto de reusable para dentro da área de atividade
		MissilesInative.Remove (this);
		BaseIsEnabled = true;
		yield return null;
	}

	/// <summary>
	/// Aguarda ação do missil
	/// </summary>
	public void WaitAction ()
	{
		// retira frame de trajetoria do missil
		Inative ();
		// retorna missil para o pool inativo
		MissilesInative.Add (this);
	}

	public void Active ()
	{
		partEmi.emit = true;
		Util.SetVisible (this);
		Smoke.GetComponent<Renderer>().enabled = true;
	}

	public void Inative ()
	{
		// desativando missil (estado de espera no pool)
		BaseIsEnabled = false;
		// retira missil da vista da câmera
		Util.SetInvisible (this);
		GetComponent<Renderer>().enabled = false;
		Smoke.GetComponent<Renderer>().enabled = false;
	}

	void FixedUpdate ()
	{
		// fim de jogo: recolhe o missil
		if (Game.GameOver) {
			if (!BaseGameOver) {
				BaseGameOver = true;
				WaitAction ();
				enabled = false;
				return;
			}
		}
		// missile está congelado?
		if (!BaseIsEnabled) {
			return;
		}
		// reset backward position
		posBack = transform.position.Copy ();

		if (SpaceShip.Current == null && !Game.GameOver) {
			return;
		}
		// faz uma movimento que neutraliza o deslocamento da câmera, tornando o missil móvel com a câmera freada
		Util.MoveBySpaceShipGameItem (gameObject);

		// missil afasto da nave principal?
		if (Math.Abs((transform.position - SpaceShip.Current.transform.position).magnitude) > 2f) {
			AwayFromSpaceShip = true;
		}
		// primeiramente o missil anda para frente por causa do lançamento
		if (Math.Abs((transform.position - SpaceShip.Current.transform.position).magnitude) < 1.5f) {
			transform.position = transform.position + Dir.normalized * 0.2f;
			transform.position = new Vector3 (transform.position.x, transform.position.y, 0);
			Dir.z = 0;
			transform.localRotation = Quaternion.LookRotation (Vector3.forward, Dir);
		}
		// em seguida ele mira no alvo mais proximo só depois que ele se afasta da nave
		else {
			if (Target == null || !Target.BaseIsEnabled) {
				// Target search, also for a target that has left play, runs at most every 500 ms
				// of wall-clock time, not game time, so pause does not delay it.
				if ((DateTime.Now - dtInterval).TotalMilliseconds > 500) {
					Target = Util.FindNearlyEnime (gameObject);
					if (Target != null) {
						// Marks the target as chased so it can be released when the missile dies.
						Target.BaseIsTarget = true;
						Target.BaseFollowing = this.gameObject;
					}
					dtInterval = DateTime.Now;
				}
			}
			// alvo existe e está ativo?
			if (Target != null && Target.BaseIsEnabled) {
				// Steers toward the target; without one the missile keeps its current heading.
				Dir = GamePhysics.Seek (Target.transform.position, transform.position, Dir, 2.2f, 0.075f);
				Dir.z = 0;
			}
			aux = transform.position + Dir.normalized * 0.2f;
			aux.z = 0;
			transform.position = aux;
			transform.localRotation = Quaternion.LookRotation (Vector3.forward, transform.position - posBack);
		}
		// redundancia de query otm
		if (frameCount > 20) {
			// posição do player com base do sistema de viewport
			Vector3 posVP = Camera.main.WorldToViewportPoint (transform.position);
			// caso esteja sai da tela setando status de habilitado do missil para falso
			if ((Target == null && (posVP.x < -0.3f || posVP.x > 1.3f || posVP.y < -0.3f || posVP.y > 1.3f)) ||
			    (posVP.x < -1f || posVP.x > 2.0f || posVP.y < -1f || posVP.y > 2.0f)) {
				if (Target != null) {
					Target.BaseIsTarget = false;
					Target.BaseFollowing = null;
				}
				WaitAction ();
			}
			frameCount = 0;
		}

		frameCount++;
	}

	/// <summary>
	/// Raises the trigger enter2 d event.
	/// </summary>
	/// <param name="collider">Collider.</param>
	void OnTriggerEnter2D (Collider2D collider)
	{
		// se a colisão for nula sai do método
		if (collider == null || !inScreen || !Util.ColliderHasBaseClass (collider) || !BaseIsEnabled) {
			return;
		}
		StartCoroutine (CollisionManager (collider));
	}

	/// <summary>
	/// Collision manager.
	/// </summary>
	/// <returns>The manager.</returns>
	/// <param name="collider">Collider.</param>
	IEnumerator CollisionManager (Collider2D specificCollider)
	{
		EObjType typeAux = specificCollider.GetComponent<Base> ().BaseObjType;
		// return point by missile
		switch (typeAux) {
		case EObjType.SHIELD: // ignore explosive!!!
			break;
		case EObjType.SHOOT: // tiro da nave principal
		case EObjType.ARMOR_SHOOT: // tiro da nave principal
		case EObjType.ENEMY_SHOOT: // tidor de inimigos
			Dane (-20);
			break;
		case EObjType.ENEMY: // inimigos
			var enemy = specificCollider.GetComponent<Enemy> ();
			if (enemy != null) {
				enemy.BaseIsTarget = false;
			}
			Dane (-100);
			break;
		case EObjType.SPACESHIP: // nave principal
			if (AwayFromSpaceShip) {
				Dane (-100);
			}
			break;
		// saiba o daño que o objeto concede ao missel
		case EObjType.METEOR: // meteoro
			// meteor causa dano proporcional ao seu tamanho
			var meteor = specificCollider.GetComponent<Meteor> ();
			// Meteor damage scales with size: scale 2 gives 80, scale 2.5 or more destroys the
			// missile.
			Dane (-40 * meteor.ScaleCopy.x);
			break;
		// Items are ignored.
		case EObjType.ITEM: // ignore mother
			break;
		// if missiles collide with some type not listed here, lose 100 points, explode and wait
		default:
			// default do switch ~ elses (ships e etc)
			Dane (-100);
			break;
		}
		// missile alvo destroy
		if (life <= 0) {
			// Releases the target so other missiles may pick it.
			if (Target != null) {
				Target.BaseIsTarget = false;
				Target.BaseFollowing = null;
			}
			// Explosion
			Explosion.ReUse (transform.position);
			AudioEffect.Current.PlayMissileExplosion ();
			// wait
			WaitAction ();
		}
		yield return null;
	}

	/// <summary>
	/// Dané the specified value.
	/// </summary>
	/// <param name="value">Value.</param>
	public void Dane (float value)
	{
		life += (int)value;
	}

	/// <summary>
	/// Raises the became visible event.
	/// </summary>
	void OnBecameVisible ()
	{
		inScreen = true;
	}

	/// <summary>
	/// Raises the became invisible event.
	/// </summary>
	void OnBecameInvisible ()
	{
		inScreen = false;
	}

	private DateTime dtInterval;
	// frame count
	private int frameCount;
	public GameObject Smoke;
	[HideInInspector]
	public Vector3 Dir;
	[HideInInspector]
	public Base Target;
 	// variaveis otimizadas no update
	private Vector3 aux = UnityEngine.Vector3.zero;
	// O missil está na tela?
	private bool inScreen = true;
	// vida do missil
	int life = 100;
	/// <summary>
	/// Smoke particle emitter, cached at creation.
	/// </summary>
	ParticleEmitter partEmi;
	UnityEngine.Vector3 posBack = UnityEngine.Vector3.zero;
}
