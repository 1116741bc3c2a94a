//The start: it does the Unity player's part for the game's scripts. It lays the scene out in code with
//blank placeholder sprites, runs the frames and turns typed taps into clicks.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{

	//an object with a blank placeholder sprite
	private static GameObject place(string name, float x, float y, float z, float width, float height) {
		GameObject placed = new GameObject ();
		placed.name = name;
		placed.transform.position = new Vector3 (x, y, z);
		placed.AddComponent<SpriteRenderer> ().sprite = new Sprite (name, width, height);
		return placed;
	}

	private static GameObject label(string name, bool enabled) {
		GameObject placed = new GameObject ();
		placed.name = name;
		placed.AddComponent<Text> ().text = "0";
		placed.GetComponent<Text> ().enabled = enabled;
		return placed;
	}

	//the screen runs from (0, 0) to (6, 10)
	public static Game_Controller Load() {
		Engine.Reset ();
		GameObject game = new GameObject ();
		game.name = "Game";
		Game_Controller game_Controller = game.AddComponent<Game_Controller> ();
		game_Controller.audioSource = game.AddComponent<AudioSource> ();
		game_Controller.leaderboard = "highscores";
		game_Controller.marbleBackground = new Sprite ("Marble", 1, 1);
		game_Controller.background = place ("Background", 3, 5, 1, 6, 10);

		//the ring has a gap of 60 degrees that a marble must pass
		GameObject circle = place ("Circle", 3, 5, 0, 3, 3);
		Vector2[] ring = new Vector2[31];
		for (int i = 0; i < ring.Length; i++) {
			float angle = (30 + i * 10) * MathF.PI / 180.0f;
			ring[i] = new Vector2 (1.5f * MathF.Cos (angle), 1.5f * MathF.Sin (angle));
		}
		circle.AddComponent<EdgeCollider2D> ().points = ring;
		circle.AddComponent<Circle_Controller> ().game_Controller = game_Controller;
		game_Controller.circle = circle;

		//full screen, behind the icons at first
		GameObject touchInput = place ("TouchInput", 3, 5, 0, 6, 10);
		touchInput.AddComponent<BoxCollider2D> ();
		touchInput.AddComponent<TouchInput_Controller> ().game_Controller = game_Controller;
		touchInput.GetComponent<TouchInput_Controller> ().circle = circle;
		game_Controller.touchInput = touchInput;

		GameObject audioIcon = place ("AudioIcon", 1, 1, -1, 1, 1);
		audioIcon.AddComponent<BoxCollider2D> ();
		AudioIcon_Controller audioIcon_Controller = audioIcon.AddComponent<AudioIcon_Controller> ();
		audioIcon_Controller.volumeSprite = audioIcon.GetComponent<SpriteRenderer> ().sprite;
		audioIcon_Controller.mutedSprite = new Sprite ("Muted", 1, 1);
		audioIcon_Controller.backgroundSprite = touchInput.GetComponent<SpriteRenderer> ().sprite;
		audioIcon_Controller.touchInput = touchInput;
		game_Controller.audioIcon = audioIcon;
		game_Controller.leaderboardIcon = place ("LeaderboardIcon", 5, 1, -1, 1, 1);

		game_Controller.logo = place ("Logo", 3, 8.5f, 0, 4, 1);
		game_Controller.scoreLabel = label ("Score", false);
		game_Controller.highScoreLabel = label ("HighScore", true);
		return game_Controller;
	}

	//one line of what the screen shows: the shown labels, the circle's angle and each marble's place
	private static string screen(Game_Controller game_Controller) {
		string shown = "";
		foreach (GameObject placed in Engine.scene) {
			if (placed.GetComponent<Text> () != null && placed.GetComponent<Text> ().enabled == true) {
				shown += placed.name + " " + placed.GetComponent<Text> ().text + " | ";
			}
			if (placed.name == "Marble") {
				shown += $"Marble {placed.transform.position.x:F2},{placed.transform.position.y:F2} | ";
			}
		}
		return shown + $"Circle {(game_Controller.circle.transform.angle % 360 + 360) % 360:F0}";
	}

	//reads `tap X Y` and `wait S` (frames at 60 a second) line by line
	public static void Main() {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Game_Controller game_Controller = Load ();
		Engine.Frame (0.0f);
		for (string line = Console.ReadLine (); line != null; line = Console.ReadLine ()) {
			string[] words = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
			float x, y, seconds;
			if (words.Length == 3 && words[0] == "tap" && float.TryParse (words[1], out x) && float.TryParse (words[2], out y)) {
				Engine.Tap (new Vector2 (x, y));
			} else if (words.Length == 2 && words[0] == "wait" && float.TryParse (words[1], out seconds)) {
				for (int frames = (int) (seconds * 60); frames > 0; frames--) {
					Engine.Frame (1.0f / 60.0f);
				}
			} else {
				Console.WriteLine ("skipped: " + line);
				continue;
			}
			Console.WriteLine (screen (game_Controller));
		}
	}
}
