/*
 * Runs scoring and combo logic for the ball game. The same script sits on zone objects and on
 * balls, and the object's own name picks the behaviour. The "drop" trigger scores a ball, plays an
 * impact sound and updates main's combo. The end zones and machine parts end a throw, resetting
 * main.combo if the ball never scored. On a ball, hitting the side walls marks a bank shot that a
 * later score can reward.
 */
using UnityEngine;
using Telrolin.ArcadeMachine;
using Telrolin.Plugins.Achievements;
using Telrolin.Game.Utils;

public class BallScoreColliderScript : MonoBehaviour
{
    private main game;
    private AudioSource currentAudioSource;

    void Start()
    {
        game = Camera.main.GetComponent<main>();
        currentAudioSource = GetComponent<AudioSource>();
    }

    void OnTriggerEnter(Collider ball)
    {
		// A ball passing this zone can't be picked up until it leaves nullCollider again (see
		// OnTriggerExit).
		if (name == "ballpickdenied_collider") {
			ball.gameObject.GetComponent<Ball> ().CanPickUp = false;
			return;
		}

		// Trigger colliders are ignored. The rename to "ball" is what lets
		// BallToBallColliderScript play sounds for this ball.
		if (name == "drop" && !ball.isTrigger)
        {
			ball.name = "ball";

            // Volume is impact speed divided by 20, or 0 with sound off; for example, a ball at 10
            // units/s plays at 0.5.
            currentAudioSource.volume = SingletonInstance<AppData>.Instance.SoundIsOn ? ball.GetComponent<Rigidbody>().velocity.magnitude / 20 : 0;
            currentAudioSource.Play();
			if (!ball.gameObject.GetComponent<Ball>().ShootedInTimer) {
			    game.Scores();
			    ball.gameObject.GetComponent<Ball>().Scored = true;
			    game.UpdateCombo();

				if (ball.gameObject.GetComponent<Ball> ().HitToBank) {
					print ("scored with bankshot");
					ball.gameObject.GetComponent<Ball>().HitToBank = false;

					// The bank-shot flag is cleared on scoring, and this unlock check means the
					// bonus point is added only once.
					if(!SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(27))
					{
						var appData = SingletonInstance<AppData>.Instance;
						SingletonInstance<AchievementsController>.Instance.UnlockAchievement(27);
						appData.BonusPercentage += 1;
					}
				}
			}
		}
		else if (name == "nullCollider")
        {
			// Each throw is settled once: the combo resets if the ball didn't score, then Thrown
			// and Scored are cleared.
			if (ball.gameObject.GetComponent<Ball>().Thrown)
            {
				if (!ball.gameObject.GetComponent<Ball>().Scored) {
					game.combo = 0;
				}
				ball.gameObject.GetComponent<Ball>().Scored = false;
				ball.gameObject.GetComponent<Ball>().Thrown = false;
			}
		}
		else if (name == "nullz")
        {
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
		} else if (ball.gameObject.name == "left" || ball.gameObject.name == "right")
        {
			// Here the script is on the ball itself, so it flags its own bank shot.
			gameObject.GetComponent<Ball> ().HitToBank = true;
		}
	}
	
	void OnTriggerExit (Collider collider) {
		if (collider.name == "nullCollider") {
			gameObject.GetComponent<Ball>().CanPickUp = true;
		}
		if (name == "nullCollider") {
			game.ballsInDock--;
		}
	}
}
