/*
 * Sets up one round of the ball machine and tracks throw results. Start resets AppData's score and
 * time and sets the time scale. It then runs a coroutine that applies the skin, camera, ball,
 * basket and ball count chosen in AppData, spawns the balls, fits the net cloth to them, and plays
 * a countdown before marking the game started. Collider components call the public handlers as
 * balls touch the back, drop and ground triggers. Those handlers read and reset each ball's
 * BallController flags.
 */
using Telrolin.Game.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Telrolin.ArcadeMachine.Game
{
	public class GameController : MonoBehaviour
	{
		/// <summary>
		/// Row start X for SpawnBalls. With -25 and a BallsXpos step of 13, a full row sits at x
		/// -25, -12, 1, 14 and 27.
		/// </summary>
		public int BallStartPosition = -25;
        public int BallsXpos = 13;
        public int BallsYpos = 15;
        public GameObject[] BallsPrefabs;
		/// <summary>
		/// Used both as Time.timeScale and as each countdown step's WaitForSeconds, which runs in
		/// scaled time, so at 2 each count lasts 2 / 2 = 1 real second.
		/// </summary>
		public float GameSpeed = 2;
		/// <summary>
		/// ResetValues reads index 0 as the starting time, so at least one entry is required.
		/// </summary>
		public float[] LevelTimes;
		public Renderer MainTableRenderer;
		public Renderer MainHandlerRenderer;
		public Renderer MainGroundRenderer;
		public Renderer BackOfHandlerRenderer;
		/// <summary>
		/// Indexed by AppData.SelectedTheme; the handler array also skins the ground and the back
		/// of the handler.
		/// </summary>
		public Material[] BasketBallMachineSkins;
		public Material[] BasketBallHandlerSkins;
		public float[] BallsSizes;
		/// <summary>
		/// Added only to the X scale, and only when ball 8 is selected.
		/// </summary>
		public float ExtraScaleForBall;
        public GameObject NormalBasket;
        public GameObject BigBasket;
        public Transform BallsParent;
		public GameObject NumberPrefab;
		public Texture2D[] NumberPrefabs;


		private GameObject _currentBall;
        private float _currentBallSize;
        private float _currentBallExtraSize;
		/// <summary>
		/// Set from SelectedMode as 5, 7, 10 or 15 balls. Any other mode leaves it unchanged, which
		/// is 0 on a fresh component, and SpawnBalls then creates no balls.
		/// </summary>
		private int _currentBallCount;
		private int _scoreCountPerLevel;
		/// <summary>
		/// SpawnBalls sizes these to _currentBallCount; _shadows and _activeBalls are filled at the
		/// same index for each spawned ball.
		/// </summary>
		private GameObject[] _balls;
		private GameObject[] _shadows;
		private Vector2[] _directions;
		private GameObject[] _activeBalls;
		private Vector2[] _ballsStartPositions;
		private Vector2[] _ballsLastPositions;
		private int _currentCombo;
		private int _ballsInDock;
		private bool levelTimeIsUp;
		private bool localScoreGained;
		private bool gameIsStarted;

		void Start()
		{
			StartGame();
		}
		void StartGame()
		{
			ResetValues();
			InitializeObjects();
		}
		void PauseGame()
		{

		}
		void ResumeGame()
		{

		}
		void RestartGame()
		{

		}
		void EndGame()
		{

		}
		void ResetValues()
		{
			SingletonInstance<AppData>.Instance.Score = 0;
			SingletonInstance<AppData>.Instance.Time = LevelTimes[0];
			Time.timeScale = GameSpeed;
			_scoreCountPerLevel = 0;
		}
		void InitializeObjects()
		{
			StartCoroutine(InitializeRoutine());
		}
		/// <summary>
		/// A frame passes between steps. The camera step moves backCollider2 18 units along world
		/// Z, and SetupStartBall then adds 19 more for balls 8 to 10, 37 in all. SpawnBalls is
		/// awaited so that SetupNet can find every ball by its tag.
		/// </summary>
		IEnumerator InitializeRoutine()
		{

			SetupTableSkin();
			yield return null;
			SetupCameraPosition();
			yield return null;
			SetupStartBall();
			yield return null;
			SetupBasket();
			yield return null;
      yield return StartCoroutine(SpawnBalls());
			SetupNet();
			yield return StartCoroutine(ShowCounter());
		}
		IEnumerator ShowCounter()
		{
			levelTimeIsUp = true;
			StartCoroutine(ShowLevel());
			GameObject.Find("levelText").GetComponent<HighScoreRunner>().runAnimation(true);
			var counter = Instantiate(NumberPrefab, new Vector3(0, 8, 131), Quaternion.Euler(0, 180, 0));
			counter.transform.parent = GameObject.Find("Scene").transform;
			counter.name = "Counter";
			// Swaps in four number textures, one each for textures 0 to 3, each after GameSpeed
			// scaled seconds.
			for (var i = 1; i <= 4; i++)
			{
				yield return new WaitForSeconds(GameSpeed);
				counter.GetComponent<Renderer>().material.mainTexture = NumberPrefabs[i - 1];
				counter.transform.localScale = new Vector3(10, 10, 10);
			}
			Destroy(counter);
			// Handler starts as soon as the counter is destroyed, but gameIsStarted waits another
			// 2 scaled seconds, which is one real second at GameSpeed 2.
			StartCoroutine(Handler());
			localScoreGained = false;
			yield return new WaitForSeconds(2f);
			if (SingletonInstance<AppData>.Instance.CurrentLevel == 1 && SingletonInstance<AppData>.Instance.ShowTips) StartCoroutine(ShowTipS());
			gameIsStarted = true;
			levelTimeIsUp = false;
		}
		IEnumerator ShowTipS()
		{
			yield break;
		}
		IEnumerator ShowLevel()
		{
			yield break;
		}
		
		IEnumerator Handler()
		{
			yield break;
		}
		
		void SetupNet()
		{
			Transform net = GameObject.Find("Net").transform;
			if (net.gameObject.activeSelf)
			{
				// Balls must already carry the "ball" tag, or the cloth will not collide with them.
				GameObject[] balls = GameObject.FindGameObjectsWithTag("ball");
				ClothSphereColliderPair[] colliders = new ClothSphereColliderPair[balls.Length];
				for (var i = 0; i < balls.Length; i++)
				{
					// Each ball must have a SphereCollider; a pair built from one collider acts as
					// a single sphere, not a capsule.
					colliders[i] = new ClothSphereColliderPair(balls[i].GetComponent<SphereCollider>());
				}				
				net.GetComponent<Cloth>().sphereColliders = colliders;
			}
		}
		void SetupSettings()
		{
		}
		void SetupBasket()
		{
			if (SingletonInstance<AppData>.Instance.SelectedBasket == 1)
			{
				NormalBasket.SetActive(false);
                BigBasket.SetActive(true);
			}
			else
			{
				BigBasket.SetActive(false);
				NormalBasket.SetActive(true);
			}
		}

		void SetupStartBall()
		{
            // SelectedBall must be a valid index into both BallsPrefabs and BallsSizes.
            _currentBall = BallsPrefabs[SingletonInstance<AppData>.Instance.SelectedBall];
            _currentBallSize = BallsSizes[SingletonInstance<AppData>.Instance.SelectedBall];
            _currentBallExtraSize = 0;
			if (SingletonInstance<AppData>.Instance.SelectedBall == 8)
			{
				_currentBallExtraSize = ExtraScaleForBall;
			}
            // For balls 8, 9 and 10, the side colliders each move 6 units outward in local X,
            // widening the gap by 12, and backCollider2 moves 19 units along world Z.
            if (SingletonInstance<AppData>.Instance.SelectedBall == 8 || SingletonInstance<AppData>.Instance.SelectedBall == 9 || SingletonInstance<AppData>.Instance.SelectedBall == 10)
            {
                var backColliderOffset = 19;
                var leftCollider = GameObject.FindGameObjectWithTag("leftCollider");
				var rightCollider = GameObject.FindGameObjectWithTag("rightCollider");
                var backCollider = GameObject.FindGameObjectWithTag("backCollider2");
                rightCollider.transform.localPosition = new Vector3(rightCollider.transform.localPosition.x + 6, rightCollider.transform.localPosition.y, rightCollider.transform.localPosition.z);
                leftCollider.transform.localPosition = new Vector3(leftCollider.transform.localPosition.x - 6, leftCollider.transform.localPosition.y, leftCollider.transform.localPosition.z);
                backCollider.transform.position = new Vector3(backCollider.transform.position.x, backCollider.transform.position.y, backCollider.transform.position.z + backColliderOffset);
            }
			if (SingletonInstance<AppData>.Instance.SelectedMode == 0)
			{
				_currentBallCount = 5;
			}
			else if (SingletonInstance<AppData>.Instance.SelectedMode == 1)
			{
				_currentBallCount = 7;
			}
			else if (SingletonInstance<AppData>.Instance.SelectedMode == 2)
			{
				_currentBallCount = 10;
			}
			else if (SingletonInstance<AppData>.Instance.SelectedMode == 3)
			{
				_currentBallCount = 15;
			}
		}
		/// <summary>
		/// Overwrites the camera with fixed values.
		/// </summary>
		void SetupCameraPosition()
		{
			Camera.main.transform.position = new Vector3(-0.06f, 3.329777f, 65.20628f);
			Camera.main.fieldOfView = 68;
            var backColliderOffset = 18;
            var backCollider = GameObject.FindGameObjectWithTag("backCollider2");
            backCollider.transform.position = new Vector3(backCollider.transform.position.x, backCollider.transform.position.y, backCollider.transform.position.z + backColliderOffset);
        }
		void SetupTableSkin()
		{
			MainTableRenderer.material = BasketBallMachineSkins[SingletonInstance<AppData>.Instance.SelectedTheme];
			MainHandlerRenderer.material = BasketBallHandlerSkins[SingletonInstance<AppData>.Instance.SelectedTheme];
			MainGroundRenderer.material = BasketBallHandlerSkins[SingletonInstance<AppData>.Instance.SelectedTheme];
			BackOfHandlerRenderer.material = BasketBallHandlerSkins[SingletonInstance<AppData>.Instance.SelectedTheme];
		}
		/// <summary>
		/// Lays out full rows of five, then the remainder. The row step is applied once after the
		/// last full row and once more before the remainder. Example with 7 balls: one row sits at
		/// y -12, then y goes to -2 and then 8, so the two extra balls sit at y 8, x -25 and -12.
		/// </summary>
		IEnumerator SpawnBalls()
		{
			_balls = new GameObject[_currentBallCount];
			_shadows = new GameObject[_currentBallCount];
			_directions = new Vector2[_currentBallCount];
			_activeBalls = new GameObject[_currentBallCount];
			_ballsStartPositions = new Vector2[_currentBallCount];
			_ballsLastPositions = new Vector2[_currentBallCount];
			int xPos = BallStartPosition;
			float yPos = -12f;
			float zPos = 175;

            int xDelta = BallsXpos;


            int ballsRowCount = _currentBallCount / 5;
			int ballsLeftCount = _currentBallCount % 5;

			int shadowsCounter = 0;
			int ballsPerRow = 5;
            var ballsRowDeltaY = 10;
            for (var i = 0; i < ballsRowCount; i++)
			{
				for (var j = 0; j < ballsPerRow; j++)
				{
					// Each ball waits 0.05 scaled seconds, so 15 balls take 0.75 scaled seconds,
					// or 0.375 real seconds at GameSpeed 2.
					yield return new WaitForSeconds(0.05f);
					var ball = Instantiate(_currentBall, new Vector3(xPos, yPos, zPos), Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
                    
					ball.transform.localScale = new Vector3(_currentBallSize + _currentBallExtraSize, _currentBallSize, _currentBallSize);
					ball.transform.parent = BallsParent;
					ball.name = "ball";
					ball.tag = "ball";
					xPos += xDelta;

					// The shadow is detached to the scene root so it no longer follows the ball's
					// transform. It is then placed at the spawn point with a 45 degree X tilt.
					var shadow = ball.transform.Find("Shadow").gameObject;
					_shadows[shadowsCounter] = shadow;
					shadow.transform.parent = null;
					_shadows[shadowsCounter].transform.localEulerAngles = new Vector3(45, 0, 0);
					_shadows[shadowsCounter].transform.position = ball.transform.position;
					_activeBalls[shadowsCounter] = ball;
					shadowsCounter++;
				}
				xPos = BallStartPosition;
				yPos += ballsRowDeltaY;
			}
			xPos = BallStartPosition;
			yPos += ballsRowDeltaY;

            for (var i = 0; i < ballsLeftCount; i++)
			{
				yield return new WaitForSeconds(0.05f);
                var ball = Instantiate(_currentBall, new Vector3(xPos, yPos, zPos), Quaternion.Euler(Random.Range(0, 360), Random.Range(0, 360), Random.Range(0, 360)));
                
				ball.transform.localScale = new Vector3(_currentBallSize + _currentBallExtraSize, _currentBallSize, _currentBallSize);
				ball.transform.parent = BallsParent;
				ball.name = "Ball";
				ball.tag = "ball";
				xPos += xDelta;
				_shadows[shadowsCounter] = ball.transform.Find("Shadow").gameObject;
				ball.transform.Find("Shadow").transform.parent = null;
				_shadows[shadowsCounter].transform.localEulerAngles = new Vector3(45, 0, 0);
				_shadows[shadowsCounter].transform.position = ball.transform.position;
				_activeBalls[shadowsCounter] = ball;
				shadowsCounter++;
			}

		}
		/// <summary>
		/// A ball that is not thrown is ignored. A thrown ball that reaches here unscored resets
		/// the combo; either way both flags are cleared so its next throw starts fresh.
		/// GroundColliderBallHit applies the same rule.
		/// </summary>
		public void BackColliderBallHit(GameObject ball)
		{
			
			var ballController = ball.GetComponent<BallController>();
			if (ballController.Thrown)
			{
				if (!ballController.Scored)
				{
					_currentCombo = 0;
				}
				ballController.Scored = false;
				ballController.Thrown = false;
			}
		}
		/// <summary>
		/// Balls with IsTrigger set are ignored. The sound gets the velocity magnitude over 100, so
		/// 250 units per second passes 2.5. Scored is set whether or not the ball is Thrown,
		/// provided ShootedInTimer is false; BackColliderBallExit clears that flag.
		/// </summary>
		public void DropColliderBallHit(GameObject ball)
		{
			
			var ballController = ball.GetComponent<BallController>();
			if (!ballController.IsTrigger)
			{
				var speed = ball.GetComponent<Rigidbody>().velocity.magnitude / 100;
				SingletonInstance<AudioController>.Instance.PlayDropSound(speed);
				if (!ballController.ShootedInTimer)
				{
					ballController.Scored = true;
					if (ballController.HitToBank)
					{
						ballController.HitToBank = false;
					}
				}
			}
		}
		public void PointScored()
		{
		}
		public void ResetCombo()
		{
			_currentCombo = 0;
		}
		public void DecreseBallsInDock()
		{
			_ballsInDock--;
		}
		void PlayDropSound()
		{

		}
		/// <summary>
		/// Each tagged exit lowers the dock count by one, and clearing ShootedInTimer lets a later
		/// drop mark the ball scored.
		/// </summary>
		public void BackColliderBallExit(GameObject ball)
		{
			
			_ballsInDock--;
			ball.GetComponent<BallController>().ShootedInTimer = false;
		}

		public void GroundColliderBallHit(GameObject ball)
		{
			
			var ballController = ball.GetComponent<BallController>();
			if (ballController.Thrown)
			{
				if (!ballController.Scored)
				{
					_currentCombo = 0;
				}
				ball.gameObject.GetComponent<BallController>().Scored = false;
				ball.gameObject.GetComponent<BallController>().Thrown = false;
			}
		}
	}
}
