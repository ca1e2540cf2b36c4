/*
 * Pause menu whose buttons play the click sound and raise resume, restart or exit events; Awake
 * stores the latest instance in a static field. Exit requests an interstitial with no delay, and
 * in challenge mode it zeroes the score before raising the exit event, so listeners see 0.
 */
using Telrolin.ArcadeMachine;
using Telrolin.Game.Utils;
using UnityEngine;
using UnityEngine.Events;

namespace Telrolin.ArcadeMachine.UI
{
	public class PauseController : PanelView
	{
		public UnityEvent OnResumeCalled;
		public UnityEvent OnRestartCalled;
		public UnityEvent OnExitCalled;
		public static PauseController instance;

		private void Awake()
		{
			instance = this;
		}

		public void ButtonResume()
		{
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			this.ActionResume();
		}

		void ActionResume()
		{
			OnResumeCalled.Invoke();
		}

		public void ButtonRestart()
		{
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			this.ActionRestart();
		}

		public void ActionRestart()
		{
			OnRestartCalled.Invoke();
		}

		public void ButtonExit()
		{
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			AdsManager.ShowInterstial(0);
			this.ActionExit();
		}

		void ActionExit()
		{
			if (AppData.Instance.IsChallenge)
			{
				AppData.Instance.Score = 0;
			}
			OnExitCalled.Invoke();
		}
	}
}
