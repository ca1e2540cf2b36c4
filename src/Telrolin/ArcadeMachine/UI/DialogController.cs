/*
 * Shows and hides a two-choice dialog by toggling its parent GameObject and tracking that in
 * IsVisible. Each button plays the click sound, raises its UnityEvent, then hides the dialog, so
 * listeners run while the dialog is still shown.
 */
using Telrolin.ArcadeMachine;
using Telrolin.Game.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Telrolin.ArcadeMachine.UI
{
	public class DialogController : MonoBehaviour
    {
		public UnityEngine.UI.Text Content;
		public UnityEvent OnFirstChoice;
		public UnityEvent OnSecondChoice;
		public Button SecondButton;
		public bool IsVisible
		{
			get;
			private set;
		}

		public void Show()
        {
			this.transform.parent.gameObject.SetActive(true);
			IsVisible = true;
		}

		public void Hide()
        {
			this.transform.parent.gameObject.SetActive(false);
			IsVisible = false;
		}

		public void Show(string content)
		{
			Content.text = content;
			Show();
		}

		/// <summary>
		/// Only this overload sets the second button's interactable state; the other Show overloads
		/// keep whatever it was last set to.
		/// </summary>
		public void Show(bool disableSecond)
		{
			this.SecondButton.interactable = !disableSecond;
			this.transform.parent.gameObject.SetActive(true);
			IsVisible = true;
		}

		public void ButtonFirst()
        {	
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			OnFirstChoice.Invoke();
			Hide();
		}

		public void ButtonSecond()
        {
			SingletonInstance<AudioController>.Instance.PlayButtonClick();
			OnSecondChoice.Invoke();
			Hide();
		}
	}
}
