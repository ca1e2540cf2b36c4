/*
 * Handles the drop, end-zone and machine-part contacts for balls: scoring, the drop sound, combo
 * resets and the dock count. The object's name decides which branch runs. Unlike
 * BallScoreColliderScript, it does not update the combo on a score and tracks no bank shots.
 */
using UnityEngine;

public class collider : MonoBehaviour {
	private main game;

	void Start () {
		game = Camera.main.GetComponent<main>();
	}
	
	void OnTriggerEnter (Collider ball) {
		if (name == "drop") {
			ball.name = "ball";
			// The last argument is a random float from 0 to 2.
			game.PlaySound ("drop",ball.gameObject,Random.Range (0f,2f));
			// A ball marked ShootedInTimer drops without scoring.
			if (!ball.gameObject.GetComponent<Ball>().ShootedInTimer) {
			    game.Scores();
			    ball.gameObject.GetComponent<Ball>().Scored = true;
			}
		} else if (name == "nullCollider") {
			// A thrown ball that reaches an end zone unscored resets the combo. Clearing both
			// flags settles the throw once.
			if (ball.gameObject.GetComponent<Ball>().Thrown) {
				if (!ball.gameObject.GetComponent<Ball>().Scored) {
					game.combo = 0;
				}
				ball.gameObject.GetComponent<Ball>().Scored = false;
				ball.gameObject.GetComponent<Ball>().Thrown = false;
			}
		} else if (name == "nullz") {
			if (ball.gameObject.GetComponent<Ball>().Thrown) {
				if (!ball.gameObject.GetComponent<Ball>().Scored) {
					game.combo = 0;
				}
				ball.gameObject.GetComponent<Ball>().Scored = false;
				ball.gameObject.GetComponent<Ball>().Thrown = false;
			}
		}
	}

	void OnCollisionEnter (Collision ball) {
		print ("OnCollisionEnter: " + ball.gameObject.name);
		if (name == "TaroMain") {
			if (ball.gameObject.GetComponent<Ball>().Thrown) {
				if (!ball.gameObject.GetComponent<Ball>().Scored) {
					game.combo = 0;
				}
				ball.gameObject.GetComponent<Ball>().Scored = false;
				ball.gameObject.GetComponent<Ball>().Thrown = false;
			}
		} else if (name == "Handler") {
			if (ball.gameObject.GetComponent<Ball>().Thrown) {
				if (!ball.gameObject.GetComponent<Ball>().Scored) {
					game.combo = 0;
				}
				ball.gameObject.GetComponent<Ball>().Scored = false;
				ball.gameObject.GetComponent<Ball>().Thrown = false;
			}
		}
	}
	
	void OnTriggerExit (Collider ball) {
		// Leaving the dock lowers ballsInDock and clears ShootedInTimer, so the ball's next drop
		// can score.
		if (name == "nullCollider") {
			game.ballsInDock--;
			ball.gameObject.GetComponent<Ball>().ShootedInTimer = false;
		}
	}
}
