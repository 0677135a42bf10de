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
		PlayMusic (Game);
	}
	public void PlayMusicArmor() {
		PlayMusic (Armor);
	}

	/// <summary>
	/// Stops the current track first, then loops the given clip, as game music does.
	/// </summary>
	void PlayMusic (AudioClip music) {
		GetComponent<AudioSource> ().Stop ();
		GetComponent<AudioSource> ().clip = music;
		GetComponent<AudioSource> ().loop = true;
		GetComponent<AudioSource> ().Play ();
	}
	
	/// <summary>
	/// Stops the current track first, then plays the game-over clip once with looping turned off.
	/// </summary>
	public void PlayMusicGameOver () {
		GetComponent<AudioSource> ().Stop ();
		GetComponent<AudioSource> ().clip = GameOver;
		GetComponent<AudioSource> ().loop = false;
		GetComponent<AudioSource> ().Play ();
	}
}
