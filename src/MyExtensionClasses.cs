/*
 * Vector3 extensions for 2D rotation, heading angle and length limits, all worked in the x-y
 * plane. GamePhysics steering relies on Limit and LimitMin.
 */
using System;
using UnityEngine;

public static class MyExtensionClasses
{
	public static Vector3 Rotate(this Vector3 vector, float ang)
	{
		float cos = (float)Math.Cos(GamePhysics.AngleToRadians(ang));
		float sin = (float)Math.Sin(GamePhysics.AngleToRadians(ang));

		// Counterclockwise rotation by ang degrees, with z set to 0.
		float x = (cos * vector.x) - (sin * vector.y);
		float y = (sin * vector.x) + (cos * vector.y);

		return new Vector3(x, y);
	}

	public static Vector3 RotateTo(this Vector3 vector, float ang)
	{
		ang += 90;	

		float cos = (float)Math.Cos(GamePhysics.AngleToRadians(ang));
		float sin = (float)Math.Sin(GamePhysics.AngleToRadians(ang));

		// The result keeps the input's length but points ang+90 degrees from +x, so ang 0 gives
		// (0, length).
		float x = cos * vector.magnitude;
		float y = sin * vector.magnitude;

		return new Vector3(x, y);
	}

	public static Vector3 Copy(this Vector3 vector)
	{
		return new Vector3(vector.x, vector.y, vector.z);
	}

	public static float Angle(this Vector3 vector)
	{
		float radians = (float)Math.Atan2(vector.y, vector.x);
		double angle = radians * (180 / Math.PI);

		if (angle < 0)
		{
			angle += 360;
		}

		return (float)angle;
	}

	public static Vector3 Limit(this Vector3 vector, float max)
	{
		if (vector.magnitude > 0)
		{
			// The scale m is max over length, clamped to at most 1, so only longer vectors shrink.
			// LimitMin clamps it to at least 1, so only shorter vectors grow. A zero vector is
			// returned unchanged.
			float m = max / vector.magnitude;
			m = m > 1.0f ? 1.0f : m;

			return vector * m;
		}

		return vector;
	}

	public static Vector3 LimitMin(this Vector3 vector, float max)
	{
		if (vector.magnitude > 0)
		{
			float m = max / vector.magnitude;
			m = m < 1.0f ? 1.0f : m;

			return vector * m;
		}

		return vector;
	}

}
