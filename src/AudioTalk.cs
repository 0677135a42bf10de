/*
 * Shows spoken lines from the captain or the monkey. Each line method writes its text into gui,
 * then starts Playing. After a short delay, Playing checks sound settings and a shared 5-second
 * cooldown, plays the clip, and shows the text and the speaker's renderer for the clip's length.
 * The playing flag holds back new lines, and passing enabledTime as false skips both the flag and
 * the cooldown.
 */
using UnityEngine;
using System.Collections;
using System;

public class AudioTalk : MonoBehaviour
	
{
	#region variables

	private const string sOkLetsRock 			= "OK, Let's Rock!";
	private const string sYeehaa 				= "Yeehaa!";			
	private const string sDoYouLikeThat 		= "Do you like that?";
	private const string sBoom 					= "Boom!";
	private const string sHahahaaa 				= "HaHahaaa!";
	private const string sEatThat 				= "Eat that!";
	private const string sGotIt 				= "Got it!";
	private const string sEatIt 				= "Eat it!";
	private const string sImJustKidding 		= "I'm just Kidding!";
	private const string sStop 					= "Stop!";
	private const string sHelloMonkey 			= "Hello Monkey!";			
	private const string sMonkeyReturnToBaseNow = "Monkey! Return to base!";
	private const string sWou 					= "Wou...";
	private const string sMonkeyHuhuhaha 		= "Huhuhaha!";
	private const string sMonkeyOK 				= "Uuu aa!";
	private const string sMonkeyLittleAngry 	= "Uu! Aa!";

	
	/// <summary>
	/// The line methods take the AudioSource and clips from Current rather than from this instance.
	/// </summary>
	public static AudioTalk Current;

	public AudioClip Captain_Boom;
	public AudioClip Captain_DoYouLikeThat;
	public AudioClip Captain_EatIt;
	public AudioClip Captain_EatThat;
	public AudioClip Captain_GotIt;
	public AudioClip Captain_Growl;
	public AudioClip Captain_HaHaHaaa;
	public AudioClip Captain_HelloMonkey;
	public AudioClip Captain_Help;
	public AudioClip Captain_ILoveIt;
	public AudioClip Captain_ImJustKidding;
	public AudioClip Captain_MonkeyReturnToBaseNow;
	public AudioClip Captain_OkLetsRock;
	public AudioClip Captain_Stop;
	public AudioClip Captain_Wou;
	public AudioClip Captain_Yeehaa;

	public AudioClip Monkey_Huhuhaha;
	public AudioClip Monkey_LittleAngry;
	public AudioClip Monkey_OK;


	public GameObject talkCaptain;
	public GameObject talkMonkey;

	/// <summary>
	/// True from the moment a clip starts until its length has passed; the line methods refuse to
	/// start while it is set, unless enabledTime is false.
	/// </summary>
	private bool playing = false;
	
	public GUIText gui;
	
	/// <summary>
	/// Start time of the last line that played. It is static, so the cooldown carries across
	/// instances, and its default value lets the first line through.
	/// </summary>
	public static DateTime DtLetsTimePlayAnything = new DateTime();

	#endregion

	#region events
	
	void Awake ()
	{
		Current = this;
	}
	#endregion
	
	#region functions
	public void OkLetsRock() {
		StartCoroutine (OkLetsRockC ());
	}
	/// <summary>
	/// StartCoroutine runs this body up to the yield at once, so these wrappers act like the direct
	/// methods such as Boom.
	/// </summary>
	IEnumerator OkLetsRockC()
	{
		if (!playing)
		{
			gui.text = sOkLetsRock;
			StartCoroutine (Playing (Current.GetComponent<AudioSource> (), Current.Captain_OkLetsRock, gui, Current.talkCaptain, true));
		}
		yield return null;
	}

	public void Yeehaa() {
		StartCoroutine (YeehaaC ());
	}
	IEnumerator YeehaaC()
	{
		if (!playing)
		{
			gui.text = sYeehaa;
			StartCoroutine (Playing (Current.GetComponent<AudioSource> (), Current.Captain_Yeehaa, gui, Current.talkCaptain, true));
		}
		yield return null;
	}
	public void DoYouLikeThat() {
		StartCoroutine (DoYouLikeThatC ());
	}
	IEnumerator DoYouLikeThatC()
	{
		if (!playing)
		{
			gui.text = sDoYouLikeThat;
			StartCoroutine (Playing (Current.GetComponent<AudioSource> (), Current.Captain_DoYouLikeThat, gui, Current.talkCaptain, true));
		}
		yield return null;
	}
	
	public void Boom()
	{
		if (!playing)
		{
			gui.text = sBoom;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Captain_Boom, gui, Current.talkCaptain, true));
		}
	}
	
	public void Hahahaaa() {
		StartCoroutine (HahahaaaC ());
	}
	IEnumerator HahahaaaC()
	{
		if (!playing)
		{
			gui.text = sHahahaaa;
			StartCoroutine (Playing (Current.GetComponent<AudioSource> (), Current.Captain_HaHaHaaa, gui, Current.talkCaptain, true));
		}
		yield return null;
	}
	
	public void EatThat()
	{
		if (!playing)
		{
			gui.text = sEatThat;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Captain_EatThat, gui, Current.talkCaptain, true));
		}
	}
	
	public void GotIt()
	{
		if (!playing)
		{
			gui.text = sGotIt;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Captain_GotIt, gui, Current.talkCaptain, true));
		}
	}
	
	public void EatIt()
	{
		if (!playing)
		{
			gui.text = sEatIt;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Captain_EatIt, gui, Current.talkCaptain, true));
		}
	}
	
	public void ImJustKidding()
	{
		if (!playing)
		{
			gui.text = sImJustKidding;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Captain_ImJustKidding, gui, Current.talkCaptain, true));
		}
	}
	
	public void Stop()
	{
		if (!playing)
		{
			gui.text = sStop;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Captain_Stop, gui, Current.talkCaptain, true));
		}
	}
	
	/// <summary>
	/// With enabledTime false the line starts even while another is playing and ignores the
	/// cooldown; with true it behaves like the other lines.
	/// </summary>
	public void HelloMonkey(bool enabledTime)
	{
		if (!playing || !enabledTime)
		{
			gui.text = sHelloMonkey;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Captain_HelloMonkey, gui, Current.talkCaptain, enabledTime));
		}
	}
	
	public void MonkeyReturnToBaseNow(bool enabledTime)
	{
		if (!playing|| !enabledTime)
		{
			gui.text = sMonkeyReturnToBaseNow;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Captain_MonkeyReturnToBaseNow, gui, Current.talkCaptain, enabledTime));
		}
	}
	
	public void Wou()
	{
		if (!playing)
		{
			gui.text = sWou;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Captain_Wou, gui, Current.talkCaptain, true));
		}
	}
	
	public void MonkeyHuhuhaha()
	{
		if (!playing)
		{
			gui.text = sMonkeyHuhuhaha;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Monkey_Huhuhaha, gui, Current.talkMonkey, true));
		}
	}
	
	public void MonkeyOK(bool enabledTime)
	{
		if (!playing || !enabledTime)
		{
			gui.text = sMonkeyOK;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Monkey_OK, gui, Current.talkMonkey, enabledTime));
		}
	}
	
	public void MonkeyLittleAngry(bool enabledTime)
	{
		if (!playing || !enabledTime)
		{
			gui.text = sMonkeyLittleAngry;
			StartCoroutine(Playing(Current.GetComponent<AudioSource>(), Current.Monkey_LittleAngry, gui, Current.talkMonkey, enabledTime));
		}
	}
	
	public void MonkeyVisible()
	{
		// Only the start of the sequence is gated, because its two lines pass false.
		if (!playing)
			StartCoroutine(CoroutineMonkeyVisible());
	}
	
	public void SequenceMonkeyReturnToBase()
	{
		StartCoroutine(CoroutineMonkeyReturnToBase());
	}

	public IEnumerator Playing(AudioSource audio, AudioClip clip, GUIText gui, GameObject obj, bool enabledTime)
	{
		// The caller tests the flag before this delay, so two timed calls in the same frame both
		// get here; the first sets the timestamp and the cooldown drops the second.
		yield return new WaitForSeconds(0.02f);
		
		if (audio == null)
			yield break;
		
		// A skipped line leaves gui and the renderer hidden, though the caller has already changed
		// the text.
		if (!Game.SoundEnabled)
			yield break;
		
		// Example: a line started 3.5 s ago gives 3500 ms, under 5000, so a timed line is dropped;
		// at 5 s or more it plays.
		if ((DateTime.Now - DtLetsTimePlayAnything).TotalMilliseconds < 5000 && enabledTime)
		{
			yield break;
		}
		
		playing 						= true;
		// Stamped at the start, so the cooldown counts from when a clip begins, not when it ends.
		DtLetsTimePlayAnything 			= DateTime.Now;
		
		audio.PlayOneShot(clip);
		gui.enabled = true;
		obj.GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(clip.length);
		gui.enabled = false;
		obj.GetComponent<Renderer>().enabled = false;
		playing = false;
	}
	
	public IEnumerator CoroutineMonkeyVisible()
	{
		MonkeyOK(false);
		// The reply comes about 0.8 s after the monkey clip ends. It passes false because
		// otherwise the cooldown from the first line would drop it whenever that clip is shorter
		// than about 4.2 s.
		yield return new WaitForSeconds(Current.Monkey_OK.length + 0.8f);
		HelloMonkey(false);
	}
	
	public IEnumerator CoroutineMonkeyReturnToBase()
	{
		MonkeyReturnToBaseNow(false);
		// Same timing as CoroutineMonkeyVisible, but SequenceMonkeyReturnToBase starts it without
		// checking the flag.
		yield return new WaitForSeconds(Current.Captain_MonkeyReturnToBaseNow.length + 0.8f);
		MonkeyLittleAngry(false);
	}

	#endregion
}
