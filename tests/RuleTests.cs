/*
 * Fixes the damage and score rules that the other tests lean on. Damage is probed with Hit, which
 * puts a small collider of one object type at a point for two frames, and life or score is
 * compared before and after. Edge arrows are checked by calling Util.SetArrow with viewport-space
 * targets and comparing the arrow with the expected clamped viewport point at depth 20.
 */
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the jobs rest on: what each kind of hit costs the ship and an enemy, the rival rule,
/// and how edge arrows are clamped.
/// </summary>
public class RuleTests : Play
{
	[Fact]
	public void TheShipLosesLifeByWhatHitsIt ()
	{
		NewGame (paced: false);
		var ship = SpaceShip.Current;
		// Each row pairs a hit type with the life it costs the ship; NULL and SHIELD cost nothing.
		var table = new[] {
			(EObjType.ENEMY_SHOOT, 0.3f), (EObjType.RIVAL_SHOOT, 0.3f), (EObjType.SHOOT, 0.25f), (EObjType.MISSILE_BOSS, 3f),
			(EObjType.MISSILE, 5f), (EObjType.MISSILE_ARMOR, 5f), (EObjType.MINE, 5f), (EObjType.MISSILE_ENEMY, 5f),
			(EObjType.MISSILE_FIGHTER, 5f), (EObjType.MISSIL_RIVAL, 5f), (EObjType.NULL, 0f), (EObjType.SHIELD, 0f),
		};
		foreach (var (type, cost) in table) {
			float life = ship.Life;
			Hit (Vector3.zero, type);
			Assert.Equal (life - cost, ship.Life, 3);
		}
		// The ship's own missiles and mines hurt only once away from it.
		var launched = new GameObject ("Launched");
		launched.AddComponent<CircleCollider2D> ().radius = 0.2f;
		launched.AddComponent<Base> ().BaseObjType = EObjType.MISSILE;
		launched.GetComponent<Base> ().AwayFromSpaceShip = false;
		float before = ship.Life;
		Frames (2);
		Assert.Equal (before, ship.Life);
		launched.SetActive (false);
		// Ramming costs 4, at most once per 500 ms, whoever rams.
		foreach (var type in new[] { EObjType.ENEMY, EObjType.FIGHTER, EObjType.RIVAL, EObjType.BOSS }) {
			// Unpaced frames take little wall time, so a real 900 ms sleep clears the 500 ms ram
			// limit; the second ram that follows then costs nothing, and each pass loses exactly
			// 4.
			Thread.Sleep (900);
			before = ship.Life;
			Hit (Vector3.zero, type);
			Hit (Vector3.zero, EObjType.ENEMY);
			Assert.Equal (before - 4, ship.Life, 3);
		}
	}

	[Fact]
	public void AnEnemyLosesLifeByWhatHitsItAndRivalKillsScoreNothing ()
	{
		NewGame (paced: false);
		var table = new[] {
			(EObjType.SHOOT, 10), (EObjType.ARMOR_SHOOT, 10), (EObjType.ENEMY_SHOOT, 0), (EObjType.MISSILE_ENEMY, 100),
			(EObjType.MISSILE_FIGHTER, 60), (EObjType.MISSILE_BOSS, 40), (EObjType.MISSILE_ARMOR, 40), (EObjType.RIVAL_SHOOT, 25),
			(EObjType.RIVAL, 60), (EObjType.MISSIL_RIVAL, 100), (EObjType.ENEMY, 100), (EObjType.MISSILE, 100),
			(EObjType.MINE, 100), (EObjType.SPACESHIP, 100), (EObjType.FIGHTER, 60), (EObjType.BOSS, 60), (EObjType.NULL, 0),
		};
		foreach (var (type, cost) in table) {
			// A fresh enemy starts each row at 100 life; MISSILE_BOSS, for example, leaves 60.
			var enemy = SpawnEnemy (new Vector3 (6, 3, 0));
			int score = Game.Score;
			Hit (enemy.transform.position, type);
			Assert.Equal (100 - cost, enemy.life);
			bool rival = type == EObjType.RIVAL || type == EObjType.RIVAL_SHOOT || type == EObjType.MISSIL_RIVAL;
			// A kill scores a point and recycles the enemy, unless a rival made it.
			bool killed = cost >= 100 && !rival;
			Assert.Equal (killed ? score + 1 : score, Game.Score);
			Assert.Equal (!killed, enemy.BaseIsEnabled);
			// An enemy that survives is handed to WaitAction before the next row.
			if (enemy.BaseIsEnabled)
				enemy.WaitAction ();
			Frames (2);
		}

		var worn = SpawnEnemy (new Vector3 (6, 3, 0));
		var sprite = worn.GetComponent<SpriteRenderer> ();
		// Each boss missile costs 40: 100 to 60 shows "enemy70", and 60 to 20 shows "enemy40" with
		// smoke.
		Hit (worn.transform.position, EObjType.MISSILE_BOSS);
		Assert.Equal ("enemy70", sprite.sprite.name);
		Hit (worn.transform.position, EObjType.MISSILE_BOSS);
		Assert.Equal ("enemy40", sprite.sprite.name);
		Assert.True (worn.Smoke.activeSelf);
	}

	[Fact]
	public void AnArrowSitsAtTheEdgeNearestItsTargetAndHidesOnScreen ()
	{
		NewGame (paced: false);
		var arrow = OutScreenPointer.OutsInative.First ();
		var renderer = arrow.GetComponent<Renderer> ();
		// Targets in viewport space with x and y clamped into 0.03 to 0.97. (1.5, 1.2) lands in
		// the corner (0.97, 0.97), and (-0.005, 0.3), only just off the left edge, still moves in
		// to 0.03.
		var cases = new[] {
			(new Vector3 (-0.5f, 0.5f, 9), new Vector3 (0.03f, 0.5f, 20)),
			(new Vector3 (1.5f, 1.2f, 9), new Vector3 (0.97f, 0.97f, 20)),
			(new Vector3 (-0.005f, 0.3f, 9), new Vector3 (0.03f, 0.3f, 20)),
			(new Vector3 (1.2f, 0.995f, 9), new Vector3 (0.97f, 0.97f, 20)),
			(new Vector3 (0.4f, -3f, 9), new Vector3 (0.4f, 0.03f, 20)),
		};
		foreach (var (target, edge) in cases) {
			Util.SetArrow (false, target, arrow);
			Assert.True (renderer.enabled);
			Assert.Equal (Camera.main.ViewportToWorldPoint (edge), arrow.transform.position);
		}
		// A target on screen hides the arrow, and so does a true first argument even when the
		// target is off screen.
		Util.SetArrow (false, new Vector3 (0.5f, 0.5f, 9), arrow);
		Assert.False (renderer.enabled);
		Util.SetArrow (true, new Vector3 (-0.5f, 0.5f, 9), arrow);
		Assert.False (renderer.enabled);
	}
}
