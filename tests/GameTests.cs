using System;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

//the game's scripts keep static engine state
[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class GameTests
{

	/// <summary>
	/// Replaces the console for the whole test, so every line written from the constructor on can
	/// be searched here.
	/// </summary>
	private StringWriter console = new StringWriter ();
	private Game_Controller game;

	//each test launches the game as the start does, with a saved highscore of 2
	public GameTests() {
		Console.SetOut (console);
		PlayerPrefs.SetInt ("highscore", 2);
		// Needed because Social's statics outlive a test, and Engine.Reset renews only the local
		// user.
		Social.reportedBoard = null;
		game = Scene.Load ();
		Engine.Frame (0.0f);
	}

	//frames at 60 a second, until the condition holds or the seconds have passed
	private static void wait(float seconds, Func<bool> condition = null) {
		// The condition is checked before each frame; for example wait(0.5f) runs (int)(0.5 * 60)
		// = 30 frames of 1/60 s unless it holds sooner.
		for (int frames = (int) (seconds * 60); frames > 0 && (condition == null || condition () == false); frames--) {
			Engine.Frame (1.0f / 60.0f);
		}
	}

	private bool lost() {
		// A loss is seen only by its sound line, so when nothing prints it, play waits the full 10
		// seconds.
		return console.ToString ().Contains ("play lost");
	}

	private bool shown(GameObject gameObject) {
		return gameObject.GetComponent<Text> () != null ? gameObject.GetComponent<Text> ().enabled : gameObject.GetComponent<SpriteRenderer> ().enabled;
	}

	private object field(string name) {
		return typeof (Game_Controller).GetField (name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue (game);
	}

	//a game with the given points that a marble ends on a square ring with no gap
	private void play(int points) {
		// A closed square leaves no gap, so an incoming marble always crosses a segment;
		// scored(null) adds points with no marble behind them.
		game.circle.GetComponent<EdgeCollider2D> ().points = new Vector2[] { new Vector2 (-1.5f, -1.5f), new Vector2 (1.5f, -1.5f), new Vector2 (1.5f, 1.5f), new Vector2 (-1.5f, 1.5f), new Vector2 (-1.5f, -1.5f) };
		Engine.Tap (new Vector2 (3, 5));
		for (int i = 0; i < points; i++) {
			game.scored (null);
		}
		wait (10.0f, lost);
	}

	private GameObject[] marbles() {
		return Engine.scene.Where (o => o.name == "Marble").ToArray ();
	}

	[Fact]
	public void launchLogsLoadsAnAdColorsTheCircleAndShowsTheHighScore() {
		Assert.Contains ("analytics start_new_game", console.ToString ());
		Assert.True (((InterstitialAd) field ("interstitial")).IsLoaded ());
		Assert.Contains (game.circle.GetComponent<SpriteRenderer> ().color, new[] { Color.green, Color.blue, Color.yellow, Color.white, Color.magenta, Color.cyan });
		Assert.Equal ("2", game.highScoreLabel.GetComponent<Text> ().text);
	}

	[Fact]
	public void tapOnTheMenuStartsAGameWithAMarbleFlyingIn() {
		Engine.Tap (new Vector2 (3, 5));
		Assert.False (shown (game.logo) || shown (game.highScoreLabel) || shown (game.audioIcon) || shown (game.leaderboardIcon));
		Assert.True (shown (game.scoreLabel));
		Vector2 from = Assert.Single (marbles ()).transform.position;
		// A marble starts off screen: left of x 0, right of x 6 or above y 10.
		Assert.True (from.x < 0 || from.x > 6 || from.y > 10);
		wait (1.0f);
		// The 0.05 tolerance covers the first frame, which Marble_Controller skips before moving.
		Vector2 expected = Vector2.Lerp (from, new Vector2 (3, 5), 0.2f), now = marbles ()[0].transform.position;
		Assert.InRange (now.x - expected.x, -0.05f, 0.05f);
		Assert.InRange (now.y - expected.y, -0.05f, 0.05f);
	}

	[Fact]
	public void tapInAGameReversesTheCircleEvenOverTheAudioIcon() {
		Engine.Tap (new Vector2 (3, 5));
		wait (0.5f);
		Assert.Equal (39.6f, game.circle.transform.angle, 1);
		// The touch area now lies in front of the audio icon at z -2, so this tap reverses the
		// circle and the same half second brings the angle back to 0.
		Engine.Tap (new Vector2 (1, 1));
		wait (0.5f);
		Assert.Equal (0.0f, game.circle.transform.angle, 1);
		Assert.False (game.audioIcon.GetComponent<AudioIcon_Controller> ().isMuted ());
	}

	[Fact]
	public void marbleThatReachesTheCentreScoresAndSpeedsUp() {
		// With no points the edge has no segments, so touches never holds and the marble reaches
		// the centre.
		game.circle.GetComponent<EdgeCollider2D> ().points = new Vector2[0];
		Engine.Tap (new Vector2 (3, 5));
		wait (5.1f);
		Assert.Equal ("1", game.scoreLabel.GetComponent<Text> ().text);
		Assert.Contains ("play scored", console.ToString ());
		Assert.Equal (4.875f, game.getTimeForAnimation ());
		for (int i = 0; i < 40; i++) {
			game.scored (null);
		}
		Assert.Equal (2.0f, game.getTimeForAnimation ());
	}

	[Fact]
	public void marbleThatTouchesTheRingEndsTheGameAndTheMenuComesBack() {
		Social.localUser.Authenticate ((bool success) => {});
		play (3);
		Assert.Equal (3, PlayerPrefs.GetInt ("highscore"));
		Assert.Equal ("3", game.highScoreLabel.GetComponent<Text> ().text);
		Assert.Equal (("highscores", 3L), (Social.reportedBoard, Social.reportedScore));
		Vector2 frozen = marbles ()[0].transform.position;
		wait (0.7f);
		Assert.Equal<Vector2> (frozen, marbles ()[0].transform.position);
		Assert.Equal (Color.red, game.circle.GetComponent<SpriteRenderer> ().color);
		Assert.True (game.getGameHasStarted ());
		wait (0.2f);
		Assert.False (game.getGameHasStarted ());
		Assert.True (shown (game.logo) && shown (game.highScoreLabel) && shown (game.audioIcon) && !shown (game.scoreLabel));
		Assert.Equal ("0", game.scoreLabel.GetComponent<Text> ().text);
		Assert.Empty (marbles ());
		Assert.NotEqual (Color.red, game.circle.GetComponent<SpriteRenderer> ().color);
	}

	[Fact]
	public void highScoreIsReportedOnlyWhenSignedInAndKeptWhenNotBeaten() {
		play (3);
		Assert.Equal (3, PlayerPrefs.GetInt ("highscore"));
		// Nobody signed in, and Engine.Reset made a fresh unsigned local user, so no score is
		// reported.
		Assert.Null (Social.reportedBoard);
		wait (1.0f);
		// Cleared so the second play's lost check finds only its own line and not the first
		// game's.
		console.GetStringBuilder ().Clear ();
		play (0);
		Assert.Equal (3, PlayerPrefs.GetInt ("highscore"));
		Assert.Equal ("3", game.highScoreLabel.GetComponent<Text> ().text);
	}

	[Fact]
	public void audioIconOnTheMenuMutesAndUnmutes() {
		Engine.Tap (new Vector2 (1, 1));
		Assert.Equal ("Muted", game.audioIcon.GetComponent<SpriteRenderer> ().sprite.name);
		Assert.False (game.getGameHasStarted ());
		play (1);
		// While muted no play line appears, so lost never holds and play runs its full 10 seconds.
		Assert.DoesNotContain ("play", console.ToString ());
		Engine.Tap (new Vector2 (1, 1));
		Assert.Equal ("AudioIcon", game.audioIcon.GetComponent<SpriteRenderer> ().sprite.name);
	}

	[Fact]
	public void interstitialIsShownOnceTheGamesReachTheDrawnNumber() {
		int drawn = (int) field ("nextInterstitialAt");
		Assert.InRange (drawn, 3, 7);
		// Runs drawn + 1 games, checking before each that no interstitial has shown yet.
		for (int games = 0; games <= drawn; games++) {
			Assert.DoesNotContain ("interstitial", console.ToString ());
			Engine.Tap (new Vector2 (3, 5));
			game.finishGame ();
			wait (1.0f);
		}
		Assert.Contains ("interstitial YOUR_INTERSTITIAL_AD_UNIT_ID", console.ToString ());
	}
}
