/*
 * Spins the circle while the game controller lets marbles spawn, at a speed tied to the
 * controller's animation time. It also fades its colour between random colours, or holds it red
 * while colour changes are turned off. Any object named Marble that enters its trigger ends the
 * game.
 */
using UnityEngine;


public class Circle_Controller : MonoBehaviour
{

	private bool right; //right/left
	public Game_Controller game_Controller;
	private float elapsedTime = 0.0f;
	private Color startColor;
	private Color endColor;
	private float colorChangeTime = 1.5f;
	private bool canChangeColor = true;

	public void setCanChangeColor(bool canChangeColor) {
		this.canChangeColor = canChangeColor;
	}

	public void changeDirection()
	{
		right = !right;
	}

	public void setInitColor() {
		startColor = getRandomColor ();
		endColor = getRandomColor ();
	}

	private Color getRandomColor() {
		// The int upper bound is excluded, so this gives 0 to 5, one value per colour; start and
		// end can be the same.
		int randNr = Random.Range (0, 6);
		if (randNr == 0) {
			return Color.green;
		} else if (randNr == 1) {
			return Color.blue;
		} else if (randNr == 2) {
			return Color.yellow;
		} else if (randNr == 3) {
			return Color.white;
		} else if (randNr == 4) {
			return Color.magenta;
		} else {
			return Color.cyan;
		}
	}


	void Update()
	{
		//animate circle
		if (game_Controller.getMarblesCanSpawn ()) {
			if (right == true) {
				// One turn takes about 0.91 of the animation time: at 5 s that is 79.2 degrees per
				// second, and at the 2 s floor 198.
				transform.Rotate (Vector3.forward * Time.deltaTime * -(360.0f / game_Controller.getTimeForAnimation () * 1.1f));
			} else {
				transform.Rotate (Vector3.forward * Time.deltaTime * (360.0f / game_Controller.getTimeForAnimation () * 1.1f));
			}
		}

		//color
		if (canChangeColor == true) {
			//blend between the two colors
			GetComponent<SpriteRenderer> ().color = Color.Lerp (startColor, endColor, elapsedTime / colorChangeTime);

			elapsedTime += Time.deltaTime;
			// The old end colour becomes the new start, so the fade goes on without a jump.
			if (elapsedTime > colorChangeTime) {
				elapsedTime = 0.0f;
				//endColor become the new startColor
				startColor = endColor;
				//new randomColor
				endColor = getRandomColor ();
			}
		} else {
			GetComponent<SpriteRenderer> ().color = Color.red;
			// Setting start to red means the fade starts from red when colour changes are turned
			// back on.
			startColor = Color.red;
			elapsedTime = 0.0f;
		}
		//end color
	}

	private void OnTriggerEnter2D(Collider2D coll) {
		// Spawned marbles are given this exact name.
		if (coll.gameObject.name == "Marble") {
			//FINISH GAME
			game_Controller.finishGame ();
		}
	}
}
