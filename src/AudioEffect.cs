/*
 * Persistent sound-effect singleton. Awake binds each of nine AudioSource components on this
 * object to one clip, and the Play methods fire them, so Awake must run before any call through
 * Current.
 */
using UnityEngine;

public class AudioEffect : MonoBehaviour 
{
	public static AudioEffect Current;

	private AudioSource AC_ArmorJoint;
	private AudioSource AC_Explosion;
	private AudioSource AC_GetItem;
	private AudioSource AC_Growl;
	private AudioSource AC_Help;
	private AudioSource AC_CrazyMonkey;
	private AudioSource AC_MissileExplosion;
	private AudioSource AC_MissileLauncher;
	private AudioSource AC_EnemyShoot;

	public AudioClip ArmorJoint;
	public AudioClip ArmorArm;
	public AudioClip Explosion;
	public AudioClip GetItem;
	public AudioClip Growl;
	public AudioClip Help;
	public AudioClip CrazyMonkey;
	public AudioClip MissileExplosion;
	public AudioClip MissileLauncher;
	public AudioClip EnemyShoot;

	void Awake () 
	{
		// Survives scene loads; Current points at whichever instance woke last.
		DontDestroyOnLoad (this);
		Current = this;

		// Sources are picked by component order, so reordering them swaps sounds, and fewer than
		// nine AudioSources makes Awake throw.
		AudioSource[] Sources = GetComponents<AudioSource> ();

		AC_Explosion 		= Sources[0];
		AC_Explosion.clip 	= this.Explosion;

		AC_MissileExplosion 	= Sources[1];
		AC_MissileExplosion.clip = MissileExplosion;

		AC_MissileLauncher 		= Sources[2];
		AC_MissileLauncher.clip = MissileLauncher;

		AC_GetItem 		= Sources[3];
		AC_GetItem.clip = GetItem;

		AC_ArmorJoint 		= Sources[4];
		AC_ArmorJoint.clip 	= ArmorJoint;

		AC_Growl 		= Sources[5];
		AC_Growl.clip 	= Growl;

		AC_Help 		= Sources[6];
		AC_Help.clip 	= Help;

		AC_CrazyMonkey 		= Sources[7];
		// The only looping source: PlayCrazyMonkey keeps sounding until StopCrazyMonkey.
		AC_CrazyMonkey.loop = true;
		AC_CrazyMonkey.clip = CrazyMonkey;

		AC_EnemyShoot 		= Sources[8];
		AC_EnemyShoot.clip 	= EnemyShoot;
	}

	#region Functions

	/// <summary>
	/// PlayOneShot lets repeated explosions overlap, while the methods that call Play restart their
	/// source and cut off the previous sound.
	/// </summary>
	public void PlayExplosion() {
		AC_Explosion.PlayOneShot (this.Explosion);		
	}

	public void PlayMissileExplosion() {
		AC_MissileExplosion.PlayOneShot (MissileExplosion);		
	}
	public void PlayMissileLauncher() {
		AC_MissileLauncher.Play ();		
	}
	
	public void PlayGetItem() {
		AC_GetItem.Play ();
	}

	public void PlayGrowl() {
		AC_Growl.Play ();
	}
	public void PlayHelp() {
		AC_Help.Play ();
	}

	/// <summary>
	/// ArmorArm has no source of its own and shares the joint source as a one-shot.
	/// </summary>
	public void PlayArmorArm() {
		AC_ArmorJoint.PlayOneShot (ArmorArm);
	}
	public void PlayArmorJoint() {
		AC_ArmorJoint.PlayOneShot (ArmorJoint);
	}

	public void PlayCrazyMonkey() {
		AC_CrazyMonkey.Play ();
	}
	public void StopCrazyMonkey() {
		AC_CrazyMonkey.Stop ();
	}

	public void PlayEnemyShoot() {
		AC_EnemyShoot.PlayOneShot (EnemyShoot);
	}
	#endregion

}
