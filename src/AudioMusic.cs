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
	}
	public void PlayMusicArmor() {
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
