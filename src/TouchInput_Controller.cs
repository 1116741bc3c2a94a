using UnityEngine;


public class TouchInput_Controller : MonoBehaviour
{

	public Game_Controller game_Controller;
	public GameObject circle;

	public void OnMouseDown()
	{
		if (game_Controller.getGameHasStarted () == false) {
			//menu: start a game
			game_Controller.startGame ();
		} else {
			//game: reverse the circle's turn
			circle.GetComponent<Circle_Controller> ().changeDirection ();
		}
	}

	public void adjustTouchInput(bool inGame) {
		//in a game the touch area lies in front of the icons (z -2), on the menu behind them (z 0)
		float z = 0.0f;
		if (inGame == true) {
			z = -2.0f;
		}
		transform.position = new Vector3 (transform.position.x, transform.position.y, z);
	}
}
