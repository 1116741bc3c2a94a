using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Firebase.Analytics;
using GoogleMobileAds.Api;
using System;

public class Game_Controller : MonoBehaviour
{

	//Marbles
	private ArrayList marbles = new ArrayList();
	private bool marblesCanSpawn = true;
	private float timeForAnimation = 5.0f; //decrease 

	//game
	private bool gameHasStarted = false;
	public Sprite marbleBackground;
	public GameObject background;
	public GameObject circle;
	private int score = 0;
	public GameObject scoreLabel;
	public GameObject logo;
	private bool alreadySpawningMarbles = false; //if the spawning routine is running or not
	public GameObject highScoreLabel;
	public AudioSource audioSource;
	public GameObject audioIcon; //get data from AudioIcon_Controller
	public GameObject touchInput;

	private int gameNr = 0;
	private int nextInterstitialAt = 0;

	//leaderboard
	public string leaderboard; //for android leaderboards
	public GameObject leaderboardIcon;

	//Ads
	private InterstitialAd interstitial;

	public void Start() {
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("start_new_game");
		audioSource.loop = false; //one time play
		circle.GetComponent<Circle_Controller> ().setInitColor (); //first colors of the circle
		highScoreLabel.GetComponent<Text> ().text = "" + PlayerPrefs.GetInt ("highscore"); //saved highscore

		//interstitial
		string adsUnitStringInterstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		interstitial = new InterstitialAd (adsUnitStringInterstitial);
		interstitial.LoadAd (new AdRequest.Builder ().Build ());

		// The first interstitial is due after 4 to 8 finished games (game 3 to 7, counted from 0),
		// since the upper bound of an int Random.Range is excluded.
		nextInterstitialAt = UnityEngine.Random.Range (3, 8);
	}

	public void startGame() {
		touchInput.GetComponent<TouchInput_Controller> ().adjustTouchInput (true); 

		//hide highscore label
		highScoreLabel.GetComponent<Text> ().enabled = false;
		//hide logo, enable game labels
		logo.GetComponent<SpriteRenderer>().enabled = false;
		scoreLabel.GetComponent<Text> ().enabled = true;
		audioIcon.GetComponent<SpriteRenderer>().enabled = false;
		leaderboardIcon.GetComponent<SpriteRenderer> ().enabled = false;

		gameHasStarted = true;

		//call coroutine to start spawinng marbles
		StartCoroutine (spawnMarbles ());
	}

	public void makeScoredSound() {
		if (audioIcon.GetComponent<AudioIcon_Controller> ().isMuted () == false) {
			audioSource.clip = Resources.Load ("Sounds/scored") as AudioClip;
			audioSource.Play ();
		}
	}


	private void updateScoreLabel() {
		scoreLabel.GetComponent<Text> ().text = "" + score;
	}

	public float getTimeForAnimation() {
		return timeForAnimation;
	}

	public bool getMarblesCanSpawn() {
		
		return marblesCanSpawn;
	}

	public void finishGame() {

		//make sound
		if (audioIcon.GetComponent<AudioIcon_Controller> ().isMuted () == false) {
			audioSource.clip = Resources.Load ("Sounds/lost") as AudioClip;
			audioSource.Play ();
		}

		//disable color changing of the circle
		circle.GetComponent<Circle_Controller>().setCanChangeColor(false);

		//check if need to update highscore
		int highScore = PlayerPrefs.GetInt("highscore");
		if (score > highScore) {
			//set new highscore
			PlayerPrefs.SetInt ("highscore", score);
			//save
			PlayerPrefs.Save();

			//check if logged in
			if (Social.localUser.authenticated == true) {
				//report score to leaderboard, do nothing if successfull or not
				Social.ReportScore(score, leaderboard, (bool success) => {});
			}

			//update label
			highScoreLabel.GetComponent<Text> ().text = "" + score;
		}

		//disable marble spawning
		marblesCanSpawn = false;

		//make all spawned stop moving
		foreach (GameObject marble in marbles) {
			// Marbles still in flight are frozen here and stay on screen until loadNewGame
			// destroys them.
			marble.GetComponent<Marble_Controller> ().stopMovement ();
		}

		//wait for all containing marbles to move
		StartCoroutine(loadNewGame ());

		//log event
		Firebase.Analytics.FirebaseAnalytics.LogEvent ("start_new_game");
	}

	private IEnumerator showLogo() {
		float initLogoScale = logo.transform.localScale.x;
		logo.transform.localScale = new Vector2 (0.0f, 0.0f);
		logo.GetComponent<SpriteRenderer> ().enabled = true;
		float timeCanUse = 0.2f;
		float elapsedTime = 0.0f;
		Vector2 actualLogoScale = logo.transform.localScale;
		// The loop ends only when the scale equals the target exactly; Lerp clamps its fraction to
		// 1, so that happens about 0.2 seconds in.
		while (actualLogoScale != new Vector2(initLogoScale, initLogoScale)) {
			logo.transform.localScale = Vector2.Lerp (new Vector2 (0.0f, 0.0f), new Vector2 (initLogoScale, initLogoScale), elapsedTime / timeCanUse);

			elapsedTime += Time.deltaTime;
			actualLogoScale = logo.transform.localScale;
			yield return null;
		}
	}

	private IEnumerator loadNewGame() {
		//wait
		yield return new WaitForSeconds(0.8f);

		//hide score
		scoreLabel.GetComponent<Text> ().enabled = false;

		//show logo
		StartCoroutine(showLogo());


		//remove all spawned marbles
		foreach (GameObject marble in marbles) {
			Destroy (marble);
		}
		//make new array
		marbles = new ArrayList ();
	
		//show logo/highscore
		logo.GetComponent<SpriteRenderer>().enabled = true;
		highScoreLabel.GetComponent<Text> ().enabled = true;

		//new values
		score = 0;
		timeForAnimation = 5.0f;
		gameHasStarted = false;
		// marblesCanSpawn becomes true again with gameHasStarted false, so the circle rotates on
		// the menu but no new spawn loop runs until startGame.
		marblesCanSpawn = true;
		updateScoreLabel ();
		//activat circle color change
		circle.GetComponent<Circle_Controller>().setCanChangeColor(true);

		//make sound/leaderboard available again
		audioIcon.GetComponent<SpriteRenderer>().enabled = true;
		leaderboardIcon.GetComponent<SpriteRenderer> ().enabled = true;

		touchInput.GetComponent<TouchInput_Controller> ().adjustTouchInput (false); 

		Debug.Log ("GameNR:" + gameNr);
		Debug.Log ("NextInt" + nextInterstitialAt);
		// gameNr is compared before it is incremented, so the first finished game counts as game
		// 0.
		if (gameNr == nextInterstitialAt) {
			Debug.Log ("SHOULD SHOW INTERSTITIAL");
			//show interstitial
			if (interstitial.IsLoaded ()) {
				interstitial.Show ();

				//reset
				string adsUnitStringInterstitial = "YOUR_INTERSTITIAL_AD_UNIT_ID";
				// A shown interstitial is not reused; a fresh one is created and loaded for the
				// next display.
				interstitial = new InterstitialAd (adsUnitStringInterstitial);
				interstitial.LoadAd (new AdRequest.Builder ().Build ());

				//next display
				nextInterstitialAt += UnityEngine.Random.Range (3, 8);
			} else {
				// If no ad has loaded yet, the check moves to the next game instead of skipping a
				// whole interval.
				nextInterstitialAt++; //try in next round
			}
		}

		gameNr++;
	}

	public void scored(GameObject marble) {
		score += 1;
		makeScoredSound ();
		updateScoreLabel ();
		// Each point makes the cycle 2.5% shorter, 5.0 then 4.875 then about 4.753, and it stops
		// at 2 seconds after 37 points.
		timeForAnimation = timeForAnimation * 0.975f;
		if (timeForAnimation < 2.0f) {
			timeForAnimation = 2.0f;
		}

		// The marble is only dropped from the list here; it stays out of the stop and destroy
		// loops in finishGame and loadNewGame.
		marbles.Remove (marble); //reomve marble (already destroyed)
	}

	public bool getGameHasStarted() {
		return gameHasStarted;
	}

	private IEnumerator spawnMarbles() {
		while (gameHasStarted && marblesCanSpawn) {
			
			//spawn
			spawnMarble ();
			alreadySpawningMarbles = true;


			//wait for the circle animation before spawning the next marble
			float elapsedTime = 0.0f;
			// The local copy fixes the wait at the time from the moment of spawning, so points
			// scored during the wait take effect from the next marble.
			float timeForAnimation = this.timeForAnimation;
			while (elapsedTime < timeForAnimation) {
				if (marblesCanSpawn == true) {
					elapsedTime += Time.deltaTime;
				} else {
					//if the tim eis to high, the circle moves to far! therefore
					//reset and "ignore" the time
					elapsedTime = this.timeForAnimation * 2;
				}
				yield return null;
			}
		}
	}

	private void spawnMarble() {
		GameObject marble = new GameObject ();
		marble.name = "Marble";
		marble.AddComponent<SpriteRenderer> ();

		//set background
		marble.GetComponent<SpriteRenderer> ().sprite = marbleBackground;
		marble.GetComponent<SpriteRenderer>().sortingLayerName = "Game";
		marble.GetComponent<SpriteRenderer>().sortingOrder = 1; //above the background

		//COLLISION
		marble.AddComponent<CircleCollider2D>();
		marble.GetComponent<CircleCollider2D>().isTrigger = true;

		//movement
		marble.AddComponent<Rigidbody2D>();
		marble.GetComponent<Rigidbody2D>().isKinematic = true;

		marble.AddComponent<Marble_Controller>();
		marble.GetComponent<Marble_Controller> ().setDestinationPosition (background.transform.position);
		marble.GetComponent<Marble_Controller> ().setGame_Controller(this);
		// The marble takes the current cycle time, so later marbles move faster as the score
		// rises.
		marble.GetComponent<Marble_Controller> ().setTimeForAnimation (timeForAnimation);
		//start
		StartCoroutine(	marble.GetComponent<Marble_Controller> ().startMovement ());

		//proper scale
		float marbleScaleX = 1.0f / marble.GetComponent<SpriteRenderer> ().bounds.size.x * circle.GetComponent<SpriteRenderer> ().bounds.size.x;
		marbleScaleX = marbleScaleX * (20.0f / 400.0f);
		marble.transform.localScale = new Vector2 (marbleScaleX, marbleScaleX);
		//location should be outside the bigger circle
		//3 possible sides --> 0/1/2
		int side = UnityEngine.Random.Range(0,3);
		if (side == 0) {
			//left
			float posX = -(marble.GetComponent<SpriteRenderer> ().bounds.size.x / 2);
			float posY = UnityEngine.Random.Range (marble.GetComponent<SpriteRenderer> ().bounds.size.x / 2, background.GetComponent<SpriteRenderer> ().bounds.size.y - (marble.GetComponent<SpriteRenderer> ().bounds.size.y / 2));
			marble.transform.position = new Vector2 (posX, posY);
			marble.GetComponent<Marble_Controller> ().setInitPosition (new Vector2 (posX, posY));
		} else if (side == 1) {
			//top
			float posX = UnityEngine.Random.Range(marble.GetComponent<SpriteRenderer> ().bounds.size.x / 2, background.GetComponent<SpriteRenderer> ().bounds.size.x - (marble.GetComponent<SpriteRenderer> ().bounds.size.x / 2));
			float posY = background.GetComponent<SpriteRenderer> ().bounds.size.y + (marble.GetComponent<SpriteRenderer> ().bounds.size.y / 2);
			marble.transform.position = new Vector2 (posX, posY);
			marble.GetComponent<Marble_Controller> ().setInitPosition (new Vector2 (posX, posY));
		} else {
			//right
			float posX = background.GetComponent<SpriteRenderer> ().bounds.size.x + (marble.GetComponent<SpriteRenderer> ().bounds.size.x / 2);
			float posY = UnityEngine.Random.Range(marble.GetComponent<SpriteRenderer> ().bounds.size.x / 2, background.GetComponent<SpriteRenderer> ().bounds.size.y - (marble.GetComponent<SpriteRenderer> ().bounds.size.y / 2));
			marble.transform.position = new Vector2 (posX, posY);
			marble.GetComponent<Marble_Controller> ().setInitPosition (new Vector2 (posX, posY));
		}

		// Every marble is tracked here so finishGame can stop it and loadNewGame can destroy it.
		marbles.Add (marble);
	}
}
