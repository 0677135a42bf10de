/*
 * Drives item capsules and each item's effect through a running game. A test starts a game through
 * the shared Play base, drops a capsule of a chosen kind onto the ship with Pickup, uses the held
 * item with Right Control, and then steps frames or seconds. It then reads the ship's life,
 * sprites and held item, the object pools and the play counts of the sounds. The Desk helper turns
 * the ship's item-count display into a sprite name, so one assertion covers both the item held and
 * its remaining uses.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Jobs 11 to 16: item capsules and what each item does when used.
/// </summary>
public class ItemTests : Play
{
	/// <summary>
	/// An expression-bodied property, so it is read afresh on every use and follows the ship that
	/// the latest NewGame created.
	/// </summary>
	static SpaceShip Ship => SpaceShip.Current;

	/// <summary>
	/// Gives the name of the sprite on the item-count display, such as "MineDesk3" for three mines,
	/// or "-" while that renderer is switched off.
	/// </summary>
	static string Desk {
		get {
			var desk = Ship.ItensCountDesk.GetComponent<SpriteRenderer> ();
			return desk.enabled ? desk.sprite.name : "-";
		}
	}

	[Fact]
	public void CapsulesComeUpToTheCapWithArrowsAndFlyingIntoOneSetsTheItem ()
	{
		NewGame (paced: false);
		var away = new Item[0];
		bool full = false;
		// Over 400 frames the live capsule count must stay between zero and the level's cap on
		// every frame, and it must reach 2 at least once.
		for (int i = 0; i < 400; i++) {
			Frames (1);
			Assert.InRange (Item.Count, 0, GameSequence.MaxItems);
			// An item off screen since the last frame has its arrow at the edge.
			foreach (var item in away.Where (n => n.BaseIsEnabled && !n.GetComponent<Renderer> ().isVisible))
				Assert.Contains (All<OutScreenPointer> (), p => p.Enemy == item && Shown (p.gameObject));
			// Collected after the check, so the next frame tests only capsules that were already
			// off screen one frame earlier and still are, which gives each arrow a frame to reach
			// its place.
			away = Item.All.Where (n => n.BaseIsEnabled && n.enabled && !n.GetComponent<Renderer> ().isVisible).ToArray ();
			full |= Item.Count == 2;
		}
		Assert.True (full);

		int sounds = AudioEffect.Current.GetItem.playCount;
		// Three mines: the held item, the display count and a single GetItem sound are all
		// checked.
		Pickup (EItemType.MINE, 3);
		Assert.Equal (EItemType.MINE, Ship.itemType);
		Assert.Equal ("MineDesk3", Desk);
		Assert.Equal (sounds + 1, AudioEffect.Current.GetItem.playCount);

		// Vital heals 20, up to 100, and puts back the wear sprite of the new life.
		var sprite = Ship.GetComponent<SpriteRenderer> ();
		// Dane adds its argument, so 45 minus the current life brings the life to exactly 45
		// whatever the earlier frames did to it. From 100 this passes -55, which gives the
		// "ship50" sprite and the smoke.
		Ship.Dane (45 - Ship.Life, EObjType.METEOR);
		Assert.Equal ("ship50", sprite.sprite.name);
		Assert.True (Ship.Smoke.activeSelf);
		// 45 + 20 = 65 moves the sprite up to "ship75" and clears the smoke, while the held mines
		// stay: Vital is used on pickup and does not replace the item.
		Pickup (EItemType.VITAL, 1);
		Assert.Equal (65, Ship.Life);
		Assert.Equal ("ship75", sprite.sprite.name);
		Assert.False (Ship.Smoke.activeSelf);
		Assert.Equal (EItemType.MINE, Ship.itemType);
		// 65 + 20 = 85 shows the undamaged "ship" sprite, and the next Vital stops at 100 rather
		// than 105.
		Pickup (EItemType.VITAL, 1);
		Assert.Equal ("ship", sprite.sprite.name);
		Pickup (EItemType.VITAL, 1);
		Assert.Equal (100, Ship.Life);
	}

	[Fact]
	public void AMissileSeeksTheNearestVisibleEnemyAndExplodesOnIt ()
	{
		NewGame ();
		Pickup (EItemType.MISSILE, 3);
		var far = SpawnEnemy (new Vector3 (-11, 5, 0));
		var near = SpawnEnemy (new Vector3 (3, 3, 0));
		int launches = AudioEffect.Current.MissileLauncher.playCount, score = Game.Score;
		// One launch uses one of the three missiles, so the display drops to "MisselDesk2".
		Press (KeyCode.RightControl);
		Assert.Equal ("MisselDesk2", Desk);
		Assert.Equal (launches + 1, AudioEffect.Current.MissileLauncher.playCount);
		var missile = All<Missile> ().Single (m => m.BaseIsEnabled);
		// The missile may need several frames to pick a target, so this waits up to 30 of them.
		for (int i = 0; i < 30 && missile.Target == null; i++)
			Frames (1);
		// Of the enemies at (3, 3) and (-11, 5), the nearer one is chosen and the farther one is
		// left alive.
		Assert.Equal (near, missile.Target);
		Assert.True (far.BaseIsEnabled);
		var target = near;
		int explosions = AudioEffect.Current.MissileExplosion.playCount;
		// Up to 150 frames for the missile to reach its target; it must then be disabled and back
		// in its pool.
		for (int i = 0; i < 150 && missile.BaseIsEnabled; i++)
			Frames (1);
		Assert.False (missile.BaseIsEnabled);
		Assert.False (target.BaseIsEnabled);
		Assert.Equal (score + 1, Game.Score);
		Assert.True (AudioEffect.Current.MissileExplosion.playCount > explosions);
		Assert.Contains (missile, Missile.MissilesInative);
	}

	[Fact]
	public void ADroppedMineExplodesWhenAnEnemyOrAMissileTouchesIt ()
	{
		NewGame (paced: false);
		Pickup (EItemType.MINE, 3);
		Press (KeyCode.RightControl);
		Frames (2);
		var mine = All<Mine> ().Single (m => m.BaseIsEnabled);
		Assert.True (mine.GetComponent<Renderer> ().isVisible);
		Assert.Equal ("MineDesk2", Desk);
		// The ship it was dropped from does not set it off.
		Frames (10);
		Assert.True (mine.BaseIsEnabled);

		// Two enemies touching it in one step set it off once.
		int score = Game.Score, free = Explosion.ExplosionInative.Count;
		// The two enemies are brought in apart and then both moved onto the mine in the same
		// frame; the score rises by 2 while the mine returns to its pool only once.
		var enemy = SpawnEnemy (new Vector3 (10, 0, 0));
		var other = SpawnEnemy (new Vector3 (10, 2, 0));
		enemy.transform.position = other.transform.position = mine.transform.position;
		Frames (2);
		Assert.False (mine.BaseIsEnabled);
		Assert.Single (Mine.MinesInative, m => m == mine);
		Assert.False (enemy.BaseIsEnabled);
		Assert.Equal (score + 2, Game.Score);
		Assert.True (Explosion.ExplosionInative.Count < free);

		Press (KeyCode.RightControl);
		// The frames move the ship away before the second mine is set off.
		Frames (15);
		var second = All<Mine> ().Single (m => m.BaseIsEnabled);
		// Its blast is twice the normal size, whatever size the explosion's last use left.
		while (Explosion.ExplosionInative.Count > 0)
			Explosion.ReUse (Vector3.zero, new Vector3 (0.2f, 0.2f, 0.2f));
		// Lets the shrunken explosions play out, so the first pooled explosion is the one whose
		// scale is read after the blast.
		Seconds (1);
		var blast = Explosion.ExplosionInative.First ();
		// An enemy missile touching the mine sets it off, the other trigger named in the test.
		Hit (second.transform.position, EObjType.MISSILE_ENEMY);
		Assert.False (second.BaseIsEnabled);
		Assert.Equal (new Vector3 (2, 2, 2), blast.transform.localScale);
	}

	[Fact]
	public void AShieldGrowsBlocksDamageStillTakesItemsAndCloses ()
	{
		NewGame (paced: false);
		Pickup (EItemType.SHIELD, 1);
		Assert.Equal ("ShieldDesk1", Desk);
		Press (KeyCode.RightControl);
		// Two seconds let the shield grow to the checked scale.
		Seconds (2);
		Assert.True (Ship.Shield.activeSelf);
		Assert.True (Ship.Shield.transform.localScale.x >= 0.72f);
		// While the shield is up, neither an enemy shot nor an enemy missile costs life.
		Hit (Vector3.zero, EObjType.ENEMY_SHOOT);
		Hit (Vector3.zero, EObjType.MISSILE_ENEMY);
		Assert.Equal (100, Ship.Life);
		// The shield does not stop pickups: the new capsule replaces the held item.
		Pickup (EItemType.MISSILE, 3);
		Assert.Equal (EItemType.MISSILE, Ship.itemType);
		// 2 + 13 = 15 s after use the shield is still up, and by 18 s it has closed; an enemy
		// missile then costs its usual 5.
		Seconds (13);
		Assert.True (Ship.Shield.activeSelf);
		Seconds (3);
		Assert.False (Ship.Shield.activeSelf);
		float life = Ship.Life;
		Hit (Vector3.zero, EObjType.MISSILE_ENEMY);
		Assert.Equal (life - 5, Ship.Life);
	}

	[Fact]
	public void ArmorSlowsTimeMountsFiresFourLasersAndArmorMissilesThenUnmounts ()
	{
		NewGame (paced: false);
		Pickup (EItemType.ARMOR, 1);
		Assert.Equal ("ArmorDesk1", Desk);
		// Using armor slows time to 0.6 at once, and the timescale returns to 1 once the mount has
		// played out.
		Press (KeyCode.RightControl);
		Assert.Equal (0.6f, Time.timeScale);
		Assert.True (Ship.Armor.activeSelf);
		// The mount clip's events: the arm and joint sounds, then EnableArmor.
		Seconds (3);
		Assert.Equal (1, AudioEffect.Current.ArmorArm.playCount);
		Assert.Equal (2, AudioEffect.Current.ArmorJoint.playCount);
		Assert.Equal (1, Time.timeScale);
		Assert.Equal (EItemType.MISSILEARMOR, Ship.itemType);
		Assert.Equal ("MissilArmorDesk1", Desk);

		// While the armor is mounted, enemy shots and ramming do no harm, and a capsule placed at
		// (3, 3) does not count as live.
		Hit (Vector3.zero, EObjType.ENEMY_SHOOT);
		Hit (Vector3.zero, EObjType.ENEMY);
		Assert.Equal (100, Ship.Life);
		Item.ReUse (new Vector3 (3, 3, 0));
		Assert.Equal (0, Item.Count);

		int lasers = Shoot.ShootsInative.Count (s => s.BaseObjType == EObjType.ARMOR_SHOOT);
		// One press of Space takes four armor lasers from the pool.
		Press (KeyCode.Space);
		Assert.Equal (lasers - 4, Shoot.ShootsInative.Count (s => s.BaseObjType == EObjType.ARMOR_SHOOT));
		// Each use launches two armor missiles, so the count of live ones goes 2, then 4.
		for (int use = 1; use <= 2; use++) {
			Press (KeyCode.RightControl);
			Assert.Equal (2 * use, All<Missile> ().Count (m => m.BaseIsEnabled && m.BaseObjType == EObjType.MISSILE_ARMOR));
		}

		// 3 + 27 = 30 s after use the armor is still on; by 34 s it is off, the held item is
		// cleared, capsules count again and enemy missiles hurt again.
		Seconds (27);
		Assert.True (Ship.Armor.activeSelf);
		Seconds (4);
		Assert.False (Ship.Armor.activeSelf);
		Assert.Equal (EItemType.NULL, Ship.itemType);
		Item.ReUse (new Vector3 (3, 3, 0));
		Assert.Equal (1, Item.Count);
		float life = Ship.Life;
		Hit (Vector3.zero, EObjType.MISSILE_ENEMY);
		Assert.Equal (life - 5, Ship.Life);
	}

	[Fact]
	public void AnAllyFighterFliesInTalksTargetsShootsFiresMissilesAndReturnsToBase ()
	{
		NewGame ();
		Pickup (EItemType.FIGTHER, 1);
		Assert.Equal ("MonkeyDesk1", Desk);
		// An enemy is placed first so the fighter has something to target once it arrives.
		SpawnEnemy (new Vector3 (8, 4, 0));
		Press (KeyCode.RightControl);
		var fighter = Fighter.Current;
		Assert.NotNull (fighter);
		var talk = AudioTalk.Current;
		string firstLine = null, secondLine = null;
		bool targeted = false, shot = false;
		// Up to 600 frames, until both voice lines have been seen, an enemy and the fighter are
		// locked on each other, and a fighter shot is in flight.
		for (int i = 0; i < 600 && !(secondLine != null && targeted && shot); i++) {
			Frames (1);
			// The first line is taken while the monkey portrait shows; the second needs the first
			// and the captain portrait.
			if (talk.gui.enabled && firstLine == null && Shown (talk.talkMonkey))
				firstLine = talk.gui.text;
			if (talk.gui.enabled && firstLine != null && Shown (talk.talkCaptain))
				secondLine = talk.gui.text;
			targeted |= Enemy.Enemies.Any (e => e.FollowingFighter == fighter && fighter.Target.GameObject == e.gameObject);
			shot |= All<Shoot> ().Any (s => s.enabled && s.Owner == fighter.gameObject);
		}
		Assert.Equal ("Uuu aa!", firstLine);
		Assert.Equal ("Hello Monkey!", secondLine);
		Assert.True (targeted);
		Assert.True (shot);

		// Seven seconds after it came, a fighter missile at the enemy it follows, with an enemy
		// kept in sight.
		var launcher = AudioEffect.Current.MissileLauncher;
		int launches = launcher.playCount;
		// Keeps an enemy alive and on screen until the launcher sound plays again, which marks the
		// fighter's missile.
		for (int i = 0; i < 400 && launcher.playCount == launches; i++) {
			if (!Enemy.Enemies.Any ())
				SpawnEnemy (new Vector3 (8, 4, 0));
			if (!Enemy.Enemies [0].GetComponent<Renderer> ().isVisible)
				Enemy.Enemies [0].transform.position = fighter.transform.position + new Vector3 (3, 3, 0);
			Frames (1);
		}
		var missile = All<MissileFighter> ().Single (m => m.BaseIsEnabled);
		Assert.False (fighter.Target.IsSpaceShip);
		// The missile is still enabled three frames after launch.
		Frames (3);
		Assert.True (missile.BaseIsEnabled);

		Frames (60);
		// Dane adds its argument, so this leaves the fighter at 1 life before the enemy shot hits
		// it; the captain then calls it back.
		fighter.Dane (-fighter.life + 1);
		Hit (fighter.transform.position, EObjType.ENEMY_SHOOT);
		Frames (2);
		Assert.Equal ("Monkey! Return to base!", talk.gui.text);
		Assert.True (Shown (talk.talkCaptain));
		Seconds (2.5f);
		Assert.Equal ("Uu! Aa!", talk.gui.text);
		Assert.True (Shown (talk.talkMonkey));
		// Waits until the fighter is back in its pool; by then it has flown above y = 20 and no
		// fighter is current.
		for (int i = 0; i < 600 && !Fighter.FigthersInative.Contains (fighter); i++)
			Frames (1);
		Assert.True (fighter.transform.position.y > 20);
		Assert.Null (Fighter.Current);
	}
}
