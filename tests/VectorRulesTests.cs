using System;
using UnityEngine;
using Xunit;

/// <summary>
/// GamePhysics steering and the MyExtensionClasses vector rules that ships, enemies and missiles
/// move by.
/// </summary>
public class VectorRulesTests
{
	static void Near (float expected, float actual, float tolerance = 1e-3f)
	{
		Assert.InRange (actual, expected - tolerance, expected + tolerance);
	}

	[Fact]
	public void SeekTurnsTowardTheTargetByAtMostMaxForceAtMaxSpeed ()
	{
		var dir = GamePhysics.Seek (new Vector3 (0, 10, 0), Vector3.zero, new Vector3 (1, 0, 0), 2, 0.1f);
		Near (2, dir.magnitude);
		// The steer (-1, 1) is cut to length 0.1, so the heading turns about 4.35 degrees toward +y.
		Near (4.35f, dir.Angle (), 0.05f);
		var flee = GamePhysics.Flee (new Vector3 (0, 10, 0), Vector3.zero, new Vector3 (1, 0, 0), 2, 0.1f);
		Near (2, flee.magnitude);
		// Fleeing steers toward the opposite of the target's direction, as far away from +y.
		Near (360 - 4.35f, flee.Angle (), 0.05f);
	}

	[Fact]
	public void PursuitAndEvaderAimAtWhereTheTargetWillBe ()
	{
		Vector3 target = new Vector3 (10, 0, 0), targetDir = new Vector3 (0, 1, 0), dir = new Vector3 (0, 1, 0);
		// Distance 10 at speed 2 gives 5 of the target's steps ahead: (10, 5).
		var future = new Vector3 (10, 5, 0);
		Assert.Equal (GamePhysics.Seek (future, Vector3.zero, dir, 2, 0.5f), GamePhysics.Pursuit (target, targetDir, Vector3.zero, dir, 2, 0.5f));
		Assert.Equal (GamePhysics.Flee (future, Vector3.zero, dir, 2, 0.5f), GamePhysics.Evader (target, targetDir, Vector3.zero, dir, 2, 0.5f));
		// At zero distance the current position is used and nothing divides by zero.
		var still = GamePhysics.Pursuit (Vector3.zero, targetDir, Vector3.zero, dir, 2, 0.5f);
		Assert.Equal (GamePhysics.Seek (Vector3.zero, Vector3.zero, dir, 2, 0.5f), still);
		Assert.False (float.IsNaN (GamePhysics.Evader (Vector3.zero, targetDir, Vector3.zero, dir, 2, 0.5f).x));
	}

	[Fact]
	public void AngleBetweenGivesDegreesAndNeverNaN ()
	{
		Near (90, GamePhysics.AngleBetween (new Vector3 (1, 0, 0), new Vector3 (0, 1, 0)));
		Near (180, GamePhysics.AngleBetween (new Vector3 (1, 0, 0), new Vector3 (-3, 0, 0)));
		for (float x = 0.1f; x < 5; x += 0.37f)
			Near (0, GamePhysics.AngleBetween (new Vector3 (x, 0.7f * x, 0), new Vector3 (3 * x, 2.1f * x, 0)), 0.1f);
		// GamePhysics.Angle counts from +y, clockwise; the Angle extension from +x, counter-clockwise.
		Near (90, GamePhysics.Angle (new Vector3 (1, 0, 0)));
		Near (270, new Vector3 (0, -1, 0).Angle ());
	}

	[Fact]
	public void RotateTurnsCounterClockwiseAndRotateToKeepsOnlyTheLength ()
	{
		var turned = new Vector3 (1, 0, 7).Rotate (90);
		Near (0, turned.x);
		Near (1, turned.y);
		Assert.Equal (0, turned.z);
		var pointed = new Vector3 (3, 4, 0).RotateTo (0);
		Near (0, pointed.x);
		Near (5, pointed.y);
		Near (-5, new Vector3 (0, 5, 0).RotateTo (90).x);
	}

	[Fact]
	public void LimitOnlyShortensAndLimitMinOnlyLengthens ()
	{
		Near (2, new Vector3 (3, 4, 0).Limit (2).magnitude);
		Near (0.5f, new Vector3 (0.3f, 0.4f, 0).Limit (2).magnitude);
		Near (2, new Vector3 (0.3f, 0.4f, 0).LimitMin (2).magnitude);
		Near (5, new Vector3 (3, 4, 0).LimitMin (2).magnitude);
		Assert.Equal (Vector3.zero, Vector3.zero.Limit (2));
		Assert.Equal (Vector3.zero, Vector3.zero.LimitMin (2));
	}
}
