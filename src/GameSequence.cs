/*
 * Static spawn limits and per-turn counters shared with Game's level logic. ResetValues restores
 * the starting state: MaxMeteors becomes 100, and the other limits, counters and the item, star
 * and scene-element counts become zero.
 */
using UnityEngine;

public class GameSequence : MonoBehaviour
{
	public static int MaxEnemies;
	public static int MaxItems;
    public static int MaxMeteors = 100;

	public static int DestroyedMeteorosTurn;
	public static int DestroyedEnemiesTurn;
    public static int CreatedEnemiesTurn;

	public GameSequence ()
	{
	}

    public static void ResetValues()
    {
        Item.Count = 0;
        Star.Count = 0;
        SceneElementsGame.Count = 0;

        DestroyedEnemiesTurn = 0;
        DestroyedMeteorosTurn = 0;
        CreatedEnemiesTurn = 0;
        MaxItems = 0;
        MaxMeteors = 100;
        MaxEnemies = 0;
    }
}
