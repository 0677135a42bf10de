/*
 * Music singleton that swaps one AudioSource between three clips: game and armor music loop, and
 * the game-over clip plays once.
 */
using UnityEngine;

public class AudioMusic : MonoBehaviour
{
	public static AudioMusic Current;

	public AudioClip Armor;
	public AudioClip Game;
	public AudioClip GameOver;

	void Awake ()
	{
		Current = this;
	}

	public void PlayMusicGame() {
		PlayMusic (Game, true);
	}
	public void PlayMusicArmor() {
		PlayMusic (Armor, true);
	}
	
	public void PlayMusicGameOver () {
		PlayMusic (GameOver, false);
	}

	/// <summary>
	/// Stops first and then restarts, so calling it with the current clip begins that track again.
	/// </summary>
	void PlayMusic (AudioClip music, bool loop) {
		GetComponent<AudioSource> ().Stop ();
		GetComponent<AudioSource> ().clip = music;
		GetComponent<AudioSource> ().loop = loop;
		GetComponent<AudioSource> ().Play ();
	}
}
