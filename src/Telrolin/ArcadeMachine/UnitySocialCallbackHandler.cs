/*
 * Turns UnitySocialController events into game state. A challenge-start message sets the challenge
 * selections in AppData and raises one of three UnityEvents, and a coin reward adds to Points and
 * shows the reward. Handlers are attached on enable and detached on disable, except during
 * application quit.
 */
using Telrolin.ArcadeMachine;
using Telrolin.Game.Network;
using Telrolin.Game.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Telrolin.ArcadeMachine
{
	public class UnitySocialCallbackHandler : MonoBehaviour
	{
		public UnityEvent StatChallangeCall;
		public UnityEvent StatChallangeOneLevelCall;
		public UnityEvent StatChallangeMovingBasketCall;

		private bool _isAppQuit = false;

		void OnApplicationQuit()
		{
			_isAppQuit = true;
		}

		void OnEnable()
		{
			UnitySocialController.Instance.OnChallangeStartCalled += UnitySocialController_Instance_OnChallangeStartCalled;
			UnitySocialController.Instance.OnRewardCoinsRecieved += UnitySocialController_Instance_OnRewardCoinsRecieved;
		}

		void OnDisable()
		{
			if (_isAppQuit) { return; }

			UnitySocialController.Instance.OnChallangeStartCalled -= UnitySocialController_Instance_OnChallangeStartCalled;
			UnitySocialController.Instance.OnRewardCoinsRecieved -= UnitySocialController_Instance_OnRewardCoinsRecieved;
		}

		/// <summary>
		/// Only the keys Type, Mode, Theme, Ball and Basket are read; a missing key leaves -1, and
		/// for the four selections that falls back to the player's current choice. For example,
		/// Type 2 with Ball 5 keeps the current mode, theme and basket, sets ball 5 and raises
		/// StatChallangeOneLevelCall.
		/// </summary>
		void UnitySocialController_Instance_OnChallangeStartCalled(Dictionary<string, object> data)
		{
			int type = -1;
			int mode = -1;
			int theme = -1;
			int ball = -1;
			int basket = -1;

			foreach (var o in data)
			{
				if (o.Key == "Type")
				{
					// Convert.ToInt32 throws on a value it cannot convert, which stops the handler
					// before AppData is changed.
					type = System.Convert.ToInt32(o.Value);
				}
				if (o.Key == "Mode")
				{
					mode = System.Convert.ToInt32(o.Value);
				}
				if (o.Key == "Theme")
				{
					theme = System.Convert.ToInt32(o.Value);
				}
				if (o.Key == "Ball")
				{
					ball = System.Convert.ToInt32(o.Value);
				}
				if (o.Key == "Basket")
				{
					basket = System.Convert.ToInt32(o.Value);
				}
			}

			AppData.Instance.IsChallenge = false;

			AppData.Instance.SelectedModeChallenge = mode == -1 ? AppData.Instance.SelectedMode : mode;
			AppData.Instance.SelectedThemeChallenge = theme == -1 ? AppData.Instance.SelectedTheme : theme;
			AppData.Instance.SelectedBallChallenge = ball == -1 ? AppData.Instance.SelectedBall : ball;
			AppData.Instance.SelectedBasketChallenge = basket == -1 ? AppData.Instance.SelectedBasket : basket;

			AppData.Instance.IsChallenge = true;

			// A Type outside 1 to 3, or none at all, still leaves IsChallenge true but raises no
			// event.
			if (type == 1)
			{
				StatChallangeCall.Invoke();
			}
			else if (type == 2)
			{
				StatChallangeOneLevelCall.Invoke();
			}
			else if (type == 3)
			{
				StatChallangeMovingBasketCall.Invoke();
			}
		}

		void UnitySocialController_Instance_OnRewardCoinsRecieved(int points)
		{
			AppData.Instance.Points += points;
			AppData.Instance.ShowRewardRecieve(points);
		}
	}
}
