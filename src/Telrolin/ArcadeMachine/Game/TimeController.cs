/*
 * Counts a displayed integer down once per scaled second and raises OnTimeEclipsedEvent at zero.
 * StartCountdown sets the start value and begins the loop.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Telrolin.ArcadeMachine.Game
{
	public class TimeController : MonoBehaviour
	{
		[SerializeField] private int _Time = 0;
		[SerializeField] private Text _TimeLabel;
		private WaitForSeconds _interval = new WaitForSeconds(1);
		public UnityEvent OnTimeEclipsedEvent;
		void Start()
		{
			UpdateTimeView();
		}
		
		public int Time
		{
			set { 
				_Time = value;
				UpdateTimeView();
			}
			get { return _Time; }
		}
		
		public void StartCountdown(int startTime)
		{
			Time = startTime;
			StartCoroutine(Countdown());
		}
		IEnumerator Countdown()
		{
			// Starting from 3, the label shows 2, 1, 0 and the event fires one frame later. A
			// start of zero or less skips the waiting.
			while (_Time > 0)
			{
				yield return _interval;
				--Time;
			}
			yield return null;
			OnTimeEclipsedEvent.Invoke();
		}

		void UpdateTimeView()
		{
			_TimeLabel.text = _Time+"";
		}
	}
}
