using System.Collections;
using UnityEngine;


public class Marble_Controller : MonoBehaviour
{

	private Vector2 initPosition;
	private Vector2 destinationPosition;
	private Game_Controller game_Controller;
	private float timeForAnimation;
	private bool isMoving = true;

	public void setInitPosition(Vector2 initPosition) {
		this.initPosition = initPosition;
	}

	public void setDestinationPosition(Vector2 destinationPosition) {
		this.destinationPosition = destinationPosition;
	}

	public void setGame_Controller(Game_Controller game_Controller) {
		this.game_Controller = game_Controller;
	}

	public void setTimeForAnimation(float timeForAnimation) {
		this.timeForAnimation = timeForAnimation;
	}

	public void stopMovement() {
		isMoving = false;
	}

	public IEnumerator startMovement() {
		//the init position is set after the start, so it is read from the next frame on
		yield return null;
		float elapsedTime = 0.0f;
		while (isMoving == true) {
			//straight line from the init position to the destination
			elapsedTime += Time.deltaTime;
			transform.position = Vector2.Lerp (initPosition, destinationPosition, elapsedTime / timeForAnimation);
			if (elapsedTime >= timeForAnimation) {
				//passed the circle
				isMoving = false;
				Destroy (gameObject);
				game_Controller.scored (gameObject);
			}
			yield return null;
		}
	}
}
