/*
 * Steering and angle helpers for movement in the x-y plane. Pursuit and Evader project the target
 * along its heading for the time needed to cover the current distance at maxSpeed. They then pass
 * that point to Seek or Flee, which turn the current heading by at most maxForce and return a
 * velocity of length maxSpeed.
 */
using System;
using UnityEngine;

public class GamePhysics
{
	public GamePhysics ()
	{
	}

    #region Seek, Flee, Pursuit, Evader

    public static Vector3 Pursuit(Vector3 target_pos, Vector3 target_dir, Vector3 pos, Vector3 dir, float maxSpeed, float maxForce)
    {
        float t;
        float distance = (target_pos - pos).magnitude;
        if (distance > 0)
        {
            // Example: a target 10 units away, maxSpeed 2 and target_dir (1,0) give t of 5, so the
            // aim point is 5 units past the target along x.
            t = distance / maxSpeed;
            Vector3 future_target = target_pos + target_dir * t;

            dir = Seek(future_target, pos, dir, maxSpeed, maxForce);
        }
        else
        {
            dir = Seek(target_pos, pos, dir, maxSpeed, maxForce);
        }

        return dir;
    }

	public static Vector3 Evader (Vector3 target_pos, Vector3 target_dir, Vector3 pos, Vector3 dir, float maxSpeed, float maxForce)
	{
		float t;
		float distance = (target_pos - pos).magnitude;
		if (distance > 0) {
			t = distance / maxSpeed;
			Vector3 future_target = target_pos + target_dir * t;

			dir = Flee (future_target, pos, dir, maxSpeed, maxForce);
		} else {
			dir = Flee (target_pos, pos, dir, maxSpeed, maxForce);
		}

        return dir;
	}
		
    public static Vector3 Seek(Vector3 target, Vector3 pos, Vector3 dir, float maxSpeed, float maxForce)
    {
        Vector3 desireDir = target - pos;

        desireDir.Normalize();

        // Steer is the desired unit direction minus the current unit heading, capped at maxForce,
        // so a large maxForce turns fully in one call and a small one turns gradually.
        Vector3 steer = desireDir - dir.normalized * 1f;
        steer = steer.Limit(maxForce);

        dir = dir.normalized + steer;

        // LimitMin followed by Limit sets any nonzero result to exactly maxSpeed in length, while
        // a zero vector stays zero.
        dir = dir.LimitMin (maxSpeed);
        dir = dir.Limit(maxSpeed);

        return dir;
    }

    public static Vector3 Flee(Vector3 target, Vector3 pos, Vector3 dir, float maxSpeed, float maxForce)
    {
        Vector3 desireDir = target - pos;

        desireDir.Normalize();

        // Seek's steer toward the opposite of the target's direction turns the heading away from it.
        Vector3 steer = desireDir * -1f - dir.normalized;
		steer = steer.Limit(maxForce);

        dir = dir.normalized + steer;
        dir = dir.LimitMin(maxSpeed);
        dir = dir.Limit(maxSpeed);

        return dir;
    }
    #endregion
 
    public static float AngleToRadians(float angle)
    {
		return (float)(angle * (Math.PI / 180));
	}

	public static float RadiansToAngle(float radians)
	{
		return (float)(radians * (180 / Math.PI));
	}

	public static Vector3 NewVectorBySizeAngle(float size, float angle)
	{
		double cos = Math.Cos(AngleToRadians(angle));
		double sin = Math.Sin(AngleToRadians(angle));

		float cosF = (float)(cos * size);
		// Sine is negated, so growing angles turn clockwise: size 1 at 90 degrees gives about (0,
		// -1).
		float sinF = (float)(-sin * size);

        return new Vector3(cosF, sinF, 2);
	}

    public static Vector3 NewVectorBySizeAngle2(float size, float angle)
    {
        double cos = Math.Cos(AngleToRadians(angle));
        double sin = Math.Sin(AngleToRadians(angle));

        float cosF = (float)(cos * size);
        float sinF = (float)(-sin * size);

        return new Vector3(cosF, sinF, 0);
    }

	public static float Angle(Vector3 vector)
	{
		// Atan2 gets (x, y), so the angle is measured from +y toward +x: (1,0) gives 90, unlike
		// the Vector3 Angle extension, which measures from +x.
		float radians = (float) Math.Atan2(vector.x, vector.y);
		double angle = radians * (180 / Math.PI);

		if (angle < 0) {
			angle += 360;
		}
			
		return (float) angle;
	}

    public static float Dot (Vector3 current, Vector3 other)
    {
        return (current.x * other.x + current.y * other.y);
    }

	public static float AngleBetween (Vector3 current, Vector3 other)
	{
		float dot = GamePhysics.Dot (current.normalized, other.normalized);
		// Clamping stops rounding past ±1 from making Acos return NaN. The result lies from 0 to
		// 180, and a zero vector gives 90.
		dot = dot < -1.0f ? -1.0f : (dot > 1.0f ? 1.0f : dot);
		float angle = RadiansToAngle ((float) Math.Acos (dot));

		return angle;	
	}
}
