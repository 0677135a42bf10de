using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 5 to 10: a new game, the keyboard, meteors, enemies and the level manager.
/// </summary>
public class GameTests : Play
{
	[Fact]
	public void NewGameShowsScoreZeroReadsTheRecordAndBringsMeteorsThenTheFirstEnemy ()
	{
		PlayerPrefs.SetInt ("record", 42);
		NewGame (paced: false);
		Assert.Equal ("0", Status.Digits (Game.Current.GameScore));
		Assert.Equal (100, SpaceShip.Current.Life);
		Assert.Equal (42, Game.Record);
		Assert.True (Visible<Star> () > 5);
		Assert.Empty (SceneElementsGame.StarsInactive);
		Seconds (5.5f);
		Assert.NotEmpty (Meteor.Meteors);
		Assert.Empty (Enemy.Enemies);
		Seconds (2);
		Assert.Single (Enemy.Enemies);
	}

	[Fact]
	public void ArrowsTurnTheShipSpaceFiresTwoLasersAndKeepsFiringWhileHeld ()
	{
		NewGame ();
		var star = All<Star> ().First (s => s.GetComponent<Renderer> ().isVisible);
		Input.SetKey (KeyCode.RightArrow, true);
		Frames (10);
		Input.SetKey (KeyCode.RightArrow, false);
		Frames (1);
		float right = GamePhysics.Angle (SpaceShip.Dir);
		Assert.InRange (right, 30, 100);
		// The world scrolls against the heading.
		var from = star.transform.position;
		Frames (1);
		Assert.True (GamePhysics.AngleBetween (star.transform.position - from, SpaceShip.Dir) > 179);
		Input.SetKey (KeyCode.LeftArrow, true);
		Frames (5);
		Input.SetKey (KeyCode.LeftArrow, false);
		Frames (1);
		Assert.True (GamePhysics.Angle (SpaceShip.Dir) < right);

		var laser = SpaceShip.Current.AudioClips [0];
		Input.SetKey (KeyCode.Space, true);
		Frames (1);
		Assert.Equal (38, Shoot.ShootsInative.Count (s => s.BaseObjType == EObjType.SHOOT));
		Assert.Equal (1, laser.playCount);
		// Held for a second: a volley every 150 ms.
		Seconds (1);
		Input.SetKey (KeyCode.Space, false);
		Frames (1);
		Assert.InRange (laser.playCount, 6, 8);
		Frames (10);
		Assert.InRange (laser.playCount, 6, 8);
		// A shot that meets two things in one step returns to the pool once.
		var shot = All<Shoot> ().First (s => s.BaseObjType == EObjType.SHOOT && s.GetComponent<Renderer> ().isVisible);
		Hit (shot.transform.position, EObjType.METEOR, EObjType.ENEMY);
		Assert.Single (Shoot.ShootsInative, s => s == shot);
	}

	[Fact]
	public void ShotsBreakMeteorsBySizeMeteorsBounceAndHurtTheShipByTheirScale ()
	{
		NewGame (paced: false);
		Meteor.ReUse ();
		Meteor.ReUse ();
		Frames (2);
		Meteor big = Meteor.Meteors [0], other = Meteor.Meteors [1];
		big.transform.position = new Vector3 (6, 3, 0);
		Frames (2);
		Assert.True (big.InScreen);
		// Each shot takes 100 / (2 x scale), so the meteor lasts ceil(100 / that) shots.
		int damage = (int)(100 / (big.ScaleCopy.x * 2)), shots = (100 + damage - 1) / damage;
		int explosions = Explosion.ExplosionInative.Count;
		for (int i = 1; i < shots; i++)
			Hit (big.transform.position, EObjType.SHOOT);
		Assert.True (big.BaseIsEnabled);
		Hit (big.transform.position, EObjType.SHOOT);
		Assert.False (big.BaseIsEnabled);
		Assert.Equal (explosions - 1, Explosion.ExplosionInative.Count);

		Meteor.ReUse ();
		Frames (2);
		var bouncer = Meteor.Meteors.Last ();
		bouncer.transform.position = new Vector3 (-6, 3, 0);
		other.transform.position = new Vector3 (6, -4, 0);
		Frames (2);
		Vector3 bouncerDir = bouncer.BaseDir, otherDir = other.BaseDir;
		other.transform.position = bouncer.transform.position + new Vector3 (0, 0.5f, 0);
		Frames (2);
		Assert.Equal (otherDir, bouncer.BaseDir);
		Assert.Equal (bouncerDir, other.BaseDir);

		float life = SpaceShip.Current.Life;
		other.transform.position = Vector3.zero;
		Frames (2);
		Assert.Equal (life - other.ScaleCopy.x, SpaceShip.Current.Life, 3);
	}

	[Fact]
	public void EnemiesComeInWithAnArrowChaseShootLaunchMissilesAndDieForAPoint ()
	{
		NewGame ();
		var enemy = SpawnEnemy (new Vector3 (30, 10, 0));
		var arrow = All<OutScreenPointer> ().Single (p => p.Enemy == enemy);
		Assert.True (Shown (arrow.gameObject));
		var edge = Camera.main.WorldToViewportPoint (arrow.transform.position);
		Assert.Equal (0.97f, edge.x, 3);
		Assert.Equal (0.97f, edge.y, 3);
		float distance = enemy.transform.position.magnitude;
		Seconds (1);
		Assert.True (enemy.transform.position.magnitude < distance - 3);

		// Each type fires its own number of shots a volley.
		var shotSound = AudioEffect.Current.EnemyShoot;
		foreach (var type in new[] { EEnemyType.NORMAL, EEnemyType.TWOSHOOTS }) {
			enemy.Type = type;
			int before = shotSound.playCount;
			var flying = All<Shoot> ().Where (s => s.Owner == enemy.gameObject && !Shoot.ShootsInative.Contains (s)).ToList ();
			for (int i = 0; i < 300 && shotSound.playCount == before; i++)
				Frames (1);
			// A worn-out enemy fires one shot whatever its type.
			bool single = type == EEnemyType.NORMAL || enemy.GetComponent<SpriteRenderer> ().sprite.name == "enemy40";
			Assert.Equal (single ? 1 : 2, All<Shoot> ().Count (s => s.Owner == enemy.gameObject && !Shoot.ShootsInative.Contains (s) && !flying.Contains (s)));
		}

		int score = Game.Score, explosions = AudioEffect.Current.MissileExplosion.playCount;
		var target = SpawnEnemy (new Vector3 (5, 3, 0));
		Hit (target.transform.position, EObjType.MISSILE);
		Assert.False (target.BaseIsEnabled);
		Assert.Equal (score + 1, Game.Score);
		Assert.True (AudioEffect.Current.MissileExplosion.playCount > explosions);
		Assert.Contains (All<Text> (), t => t.enabled && Shown (t.gameObject));
		Assert.Contains (All<Explosion> (), e => e.GetComponent<Renderer> ().enabled);
		Frames (2);
		Assert.Equal ("" + Game.Score, Status.Digits (Game.Current.GameScore));

		// Once its 4 to 10 s have passed, an enemy on screen and over 6 away launches a missile
		// that homes on the ship.
		Seconds (9);
		enemy.transform.position = new Vector3 (10, 0, 0);
		for (int i = 0; i < 30 && MissileEnemy.MissilesInative.Count == 10; i++)
			Frames (1);
		var missile = All<MissileEnemy> ().Single (m => m.BaseIsEnabled);
		// The missile leaves its launcher unharmed.
		Frames (3);
		Assert.True (enemy.BaseIsEnabled);
		float closest = missile.transform.position.magnitude;
		for (int i = 0; i < 100 && missile.BaseIsEnabled; i++) {
			Frames (1);
			closest = System.Math.Min (closest, missile.transform.position.magnitude);
		}
		Assert.True (closest < 1.5f);
	}

	[Fact]
	public void LevelsStepFromNewToCurrentAndEachTurnRaisesEnemiesCapsMeteorsAndItems ()
	{
		NewGame (paced: false);
		Frames (150);
		Assert.Equal (0, GameSequence.MaxEnemies);
		Frames (40);
		Assert.Equal (1, GameSequence.MaxEnemies);
		Assert.Equal (2, GameSequence.MaxItems);
		// Enemies go down as fast as they come, so each turn ends at once and the 300 steps
		// between turns set the pace.
		var seen = new System.Collections.Generic.List<string> ();
		var frames = new System.Collections.Generic.List<int> ();
		for (int frame = 0, max = 1; max < 11 && frame < 5000; frame++) {
			if (Enemy.Enemies.Count == 0)
				Enemy.ReUse (new Vector3 (20, 0, 0));
			Enemy.Enemies [0].WaitAction ();
			Frames (1);
			if (GameSequence.MaxEnemies != max) {
				max = GameSequence.MaxEnemies;
				seen.Add (max + "/" + GameSequence.MaxMeteors + "/" + GameSequence.MaxItems);
				frames.Add (frame);
			}
		}
		Assert.Equal (new[] { "2/100/2", "3/100/2", "4/15/2", "5/15/3", "6/5/4", "7/5/5", "8/5/6", "9/0/6", "10/0/6", "11/0/6" }, seen);
		// Turn 8 is special: it ends without raising the enemy count, so 9 enemies last two turns.
		int turn = frames [2] - frames [1], special = frames [8] - frames [7];
		Assert.InRange (turn, 175, 185);
		Assert.InRange (special, 2 * turn - 5, 2 * turn + 5);
	}
}
