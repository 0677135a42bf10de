using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour
{
	public static Game Current;
	public static bool GameOver = false;
	public static bool Paused = false;
	public static bool AudioEnabled = false;
	public static bool SoundEnabled = true;
    public static int Record = 0;
	public static bool AnimationGameOver = false;

	public static int Score {
		get {
            return score;
		}

		set {
            score = value;
			if (score < 0) {
                score = 0;
			}

			if (score > 9999) {
                score = 9999;
			}
		}
	}

	public GameObject btnForward;
	public GameObject btnPlay;
	public GameObject btnRestartPause;

	public GameObject Loading;
	public GameObject GameOverExplosion;
	public GameObject GameOverScapeCapsule;
	public GameObject TalkText;

	public HealthBar HealthBar;

	public Numbers GameScore;
	public GameObject GameOverScoreNew;
	public GameObject GameOverBackground;
	public GameObject GameOverNextButton;
	public GameObject ScoreScreenBackground;
	public Numbers ScoreCurrent;
	public Numbers ScoreRecord;
	public Numbers TimeCurrent;

	[HideInInspector]
	public bool HitRecord = false;

	public List <Star> Stars;
	public List <Meteor> Meteors;
	public List <Shoot> Shoots;
	public List <Missile> Missiles;
	public List <MissileEnemy> MissilesEnemy;
	public List <Explosion> Explosions;

	float timer = 0;

	static int score = 0;
	static int gamesCount = 0;
	EStage stage;
	int countUpdate = 0;
	int turn = 0;
	bool specialTurn = false;
	DateTime dtChangedTurn = DateTime.Now;

	public IEnumerator ResetStaticVariables ()
	{
		GameOver = false;
		Paused = false;
		AudioEnabled = false;
		SoundEnabled = true;
		
		AudioTalk.DtLetsTimePlayAnything = DateTime.Now.AddSeconds (-10);
		
		score = 0;
        Record = 0;

        AnimationGameOver = false;

		Enemy.Enemies = new List <Enemy> ();
		Enemy.EnimiesInative = new List <Enemy> ();
		Explosion.ExplosionInative = new List <Explosion> ();
		Item.ItemsInative = new List <Item> ();
		Item.All = new List <Item> ();
		Meteor.Meteors = new List <Meteor> ();
		Meteor.MeteorsInative = new List <Meteor> ();
		Mine.MinesInative = new List <Mine> ();
		Missile.MissilesInative= new List <Missile> ();
		MissileEnemy.MissilesInative = new List <MissileEnemy> ();
        MissileFighter.MissilesInative = new List<MissileFighter>();
		OutScreenPointer.OutsInative = new List <OutScreenPointer> ();
		Shoot.Shoots = new List <Shoot> ();
		Shoot.ShootsInative = new List <Shoot> ();
		Star.starInactive = new List <Star> ();
		Text.TextsInative = new List <Text> ();
		Fighter.FigthersInative = new List <Fighter> ();
		Fighter.All = new List <Fighter> ();
		Fighter.Current = null;

		FindObjectsOfType <OutScreenPointer> ().ToList ().ForEach (n => n.SetCreateAttributes ());

		FindObjectsOfType <Enemy> ().ToList ().ForEach (n => n.SetCreateAttributes ());
		FindObjectsOfType <Item> ().ToList ().ForEach (n => n.SetCreateAttributes ());

		FindObjectsOfType <Fighter> ().ToList ().ForEach (n => n.SetCreateAttributes ());

		Explosion.ExplosionInative = FindObjectsOfType <Explosion> ().ToList ();
        Explosion.ExplosionInative.ForEach(n => n.SetCreateAttributes());
		
		Meteor.Meteors = new List <Meteor> ();
		Meteor.MeteorsInative = Meteors;
		Meteor.MeteorsInative.ForEach (n => Util.SetInvisible (n));
	
        FindObjectsOfType<Text>().ToList().ForEach(n => n.SetCreateAttributes());
		
		Missiles.ForEach (n => n.SetCreateAttributes ());
		MissilesEnemy.ToList ().ForEach (n => n.SetCreateAttributes ());
		FindObjectsOfType <MissileFighter> ().ToList ().ForEach (n => n.SetCreateAttributes ());

		FindObjectsOfType <Mine> ().ToList ().ForEach (n => n.SetCreateAttributes ());

		Shoot.Shoots = new List <Shoot> ();
		Shoot.ShootsInative = FindObjectsOfType <Shoot> ().ToList ();
        Shoot.ShootsInative.ForEach(n => n.SetCreateAttributes());

		Star.starInactive = Stars;

		SceneElementsGame.StarsInactive = FindObjectsOfType <SceneElementsGame> ().ToList ();

        yield return null;
	}

	void Awake ()
	{
		Item.ResetStatics ();
		Application.targetFrameRate = 30;

		GameSequence.ResetValues ();

		Current = this;

		StartCoroutine (ResetStaticVariables ());

		Record = PlayerPrefs.GetInt ("record");
		
		gamesCount++;
		
		try {
			ScoreCurrent = GameObject.Find ("vlCurrentScore").GetComponent <Numbers> ();
			ScoreCurrent.Reset ();

			ScoreRecord = GameObject.Find ("vlRecord").GetComponent <Numbers> ();
			ScoreRecord.Reset ();
		} catch {
		}

		GameScore.Reset ();
		GameScore.n2.GetComponent <Renderer> ().enabled = true;

		Game.DisableGameOverButtons ();
		GameOverScapeCapsule.SetActive (false);
		GameOverExplosion.SetActive (false);

		for (int n = Star.starInactive.Count, i = 0; i < n; i++) {
			Vector3 pos = Util.ScreenRandomPosition();
			Star.ReUse (pos);
		}

		for (int n = SceneElementsGame.StarsInactive.Count, i = 0; i < n; i++) {
			Vector3 pos = Util.ScreenRandomPosition ();
			SceneElementsGame.ReUse (pos);
		}

        Resume();
	}

	void Start ()
	{
		StartCoroutine (ReUseMeteoroCoroutine (.5f));
		StartCoroutine (ReUseItemCoroutine (2.5f));
		StartCoroutine (ReUseEnimeCoroutine (1.5f));
		StartCoroutine (UpdateScoreCoroutine (.03f));
		StartCoroutine (PlaySoundAfterDelay (.5f));
	}

    public IEnumerator ExplosionScene()
    {
        GameOverExplosion.transform.position = Vector3.zero;
        GameOverExplosion.SetActive(true);
        Util.SetInvisible(SpaceShip.Current);
        GameOverScapeCapsule.SetActive(true);
        AudioEffect.Current.PlayExplosion();
        yield return null;
    }

	void FixedUpdate ()
	{
		if (!Game.GameOver) {
			timer += Time.fixedDeltaTime;
		}

        if (AnimationGameOver) {
            StartCoroutine(ExplosionScene());
            AnimationGameOver = false;
        }

		if (Game.GameOver) {
			return;
		}

        LevelManager();
   	}

    void LevelManager()
    {
        if (countUpdate > 300 && stage == EStage.NEW)
        {
            GameSequence.MaxEnemies++;
            GameSequence.MaxItems = 2;
            stage = EStage.CURRENT;
            countUpdate = 0;
            dtChangedTurn = DateTime.Now;
        }

        switch (stage)
        {
            case EStage.CURRENT:
                if (
                    (GameSequence.MaxEnemies > 0 && GameSequence.DestroyedEnemiesTurn >= GameSequence.MaxEnemies) ||
                    ((DateTime.Now - dtChangedTurn).TotalSeconds > 40 && Enemy.Enemies.Count < 3)
                    )
                {
                    if (!specialTurn)
                    {
                        GameSequence.MaxEnemies++;
                        GameSequence.DestroyedEnemiesTurn = 0;
                        GameSequence.DestroyedMeteorosTurn = 0;
                        GameSequence.CreatedEnemiesTurn = 0;

                        stage = EStage.COMPLETED;

                        if (GameSequence.MaxEnemies > 3)
                        {
                            GameSequence.MaxMeteors = 15;
                        }

                        if (GameSequence.MaxEnemies > 5)
                        {
                            GameSequence.MaxMeteors = 5;
                        }

                        if (GameSequence.MaxEnemies > 8)
                        {
                            GameSequence.MaxMeteors = 0;
                        }

                        if (GameSequence.MaxEnemies > 4 && GameSequence.MaxItems < 6)
                        {
                            GameSequence.MaxItems++;
                        }
                    }
                    else
                    {
                        specialTurn = false;
                        stage = EStage.COMPLETED;
                    }
                }
                break;
            case EStage.COMPLETED:
                if (countUpdate > 300)
                {
                    countUpdate = 0;
                    stage = EStage.CURRENT;
                    turn++;

                    if (turn == 8)
                    {
                        specialTurn = true;
                    }

                    dtChangedTurn = DateTime.Now;
                }
                break;
        }

        countUpdate++;
    }

	public void ForwardButton ()
	{
		ShowScoreScreen ();
	}

	public void AnimateGameOver ()
	{
		StartCoroutine (AnimateGameOverScreen ());
	}

	void ShowScoreScreen ()
	{
		GameOverBackground.GetComponent <SpriteRenderer> ().enabled = false;
		btnForward.GetComponent <SpriteRenderer> ().enabled = false;
		btnForward.GetComponent <Collider2D> ().enabled = false;

		StartCoroutine (AnimateScoreScreen ());
	}

	public IEnumerator AnimateGameOverScreen ()
	{
		AudioMusic.Current.PlayMusicGameOver ();
		GameOverBackground.GetComponent <SpriteRenderer> ().enabled = true;
		yield return new WaitForSeconds (2f);
		btnForward.GetComponent <SpriteRenderer> ().enabled = true;
		btnForward.GetComponent <Collider2D> ().enabled = true;
	}

	public IEnumerator AnimateScoreScreen ()
	{
		ScoreScreenBackground.GetComponent <Renderer> ().enabled = true;

		if (Score > Record) {
			Record = Score;
		}

		ScoreRecord.SetScore ("" + Record);
		if (HitRecord) {
			GameOverScoreNew.GetComponent <Renderer> ().enabled = true;
		}

		TimeCurrent.SetScore ("" + (int) timer);
        ScoreCurrent.SetScore("" + score);
		Game.EnableGameOverButtons ();
		yield break;
	}

	void UpdateScore ()
	{
		GameScore.SetScore ("" + Score);
	}

	IEnumerator UpdateScoreCoroutine (float time)
	{
		while (!Game.GameOver) {
			UpdateScore ();
			yield return new WaitForSeconds (time);
		}
	}

	IEnumerator ReUseSceneElementsGameCoroutine (float time)
	{
		yield return new WaitForSeconds (time);

		while (!Game.GameOver) {
			ReUseSceneElementsGame ();
			yield return new WaitForSeconds (time);
		}
	}

	void ReUseSceneElementsGame ()
	{
		if (!Game.GameOver) {
			Vector3 pos = Util.OutScreenRandomPositionAway ();
			SceneElementsGame.ReUse (pos);
		}
	}

	public void ReUseMeteoro ()
	{
        if (!Game.GameOver && stage != EStage.COMPLETED && Meteor.Meteors.Count < GameSequence.MaxMeteors &&
            Meteor.MeteorsInative.Count > 0)
		{
            Meteor.ReUse();
        }
	}

	IEnumerator ReUseMeteoroCoroutine (float time)
	{
		while (!Game.GameOver) {
            ReUseMeteoro();
            yield return new WaitForSeconds (time);
		}
	}

	IEnumerator ReUseEnimeCoroutine (float time)
	{
		while (!Game.GameOver) {
			if (!Game.GameOver && stage != EStage.COMPLETED && Enemy.Enemies.Count < GameSequence.MaxEnemies && GameSequence.MaxEnemies > 0 && GameSequence.CreatedEnemiesTurn < GameSequence.MaxEnemies) {
				Vector3 pos = Util.OutScreenRandomPosition ();
				pos.z = 10;
				Enemy.ReUse (pos);
			}

			yield return new WaitForSeconds (time);
		}
	}

	IEnumerator ReUseItemCoroutine (float time)
	{
		while (!Game.GameOver) {
            if (Item.Count < GameSequence.MaxItems)
            {
                float posX = UnityEngine.Random.Range(-1f, 2f);
                float posY = UnityEngine.Random.Range(-1f, 2f);
                Vector3 pos = Camera.main.ViewportToWorldPoint(new Vector3 (posX, posY, 10));
				Item.ReUse (pos);
			}

			yield return new WaitForSeconds (time);
		}
	}

	IEnumerator PlaySoundAfterDelay (float delay)
	{
		yield return new WaitForSeconds (delay);

		#if UNITY_IPHONE
        if (Game.SoundEnabled)
            AudioMusic.Current.PlayMusicGame ();
		#endif
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("StartScreen");
        }
    }

	public void Pause ()
	{
		Paused = true;
		Time.timeScale = 0;
		AudioEnabled = false;
		AudioListener.volume = 0;
		Util.SetGOVisible (Game.Current.btnRestartPause);
	}

	public static void Resume ()
	{
		Paused = false;
		Time.timeScale = 1;
		AudioEnabled = true;
		AudioListener.volume = 1;
		Util.SetGOInvisible (Game.Current.btnRestartPause);
	}

	public static void EnableGameOverButtons ()
	{
		Util.SetGOVisible (Game.Current.btnPlay);
	}

	public static void DisableGameOverButtons ()
	{
		Util.SetGOInvisible (Game.Current.btnPlay);
	}

	public IEnumerator LoadProgress ()
	{
		Util.SetGOVisible (Loading);
		SpaceShip.Current.gameObject.SetActive (false);

		Application.LoadLevelAsync ("Game");
        yield return null;
    }
}
