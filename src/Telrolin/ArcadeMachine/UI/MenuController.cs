/*
 * Drives the main menu. On start it restores normal time scale, applies the sound setting,
 * requests a banner ad, shows the first button group and clears the challenge and local-call flags
 * in AppData. The play and close-modes buttons swap between two button groups with an animated
 * exit, a 0.75 second wait and an animated entry. The sound toggle flips AppData.SoundIsOn and
 * updates both the switch sprite and the main camera's AudioSource volume. Show and Hide only
 * update the activation flag and set no animator trigger.
 */
using Telrolin.ArcadeMachine;
using Telrolin.Game.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Telrolin.ArcadeMachine.UI
{
    public class MenuController : PanelView
    {
        public Sprite SoundOn;
        public Sprite SoundOff;

        public UnityEngine.UI.Image SoundSwitch;

        public UnityEvent OnPlayCalled;
        public UnityEvent OnStoreCalled;
        public UnityEvent OnHighscoreCalled;

        public Transform EntryPoint;
        public GameObject MenuButton1;
        public GameObject MenuButton2;

        void Start()
        {
            // Time scale is set to 1 so the menu's WaitForSeconds delays, which run on scaled
            // time, finish instead of stalling when the scale was 0.
            Time.timeScale = 1;
            RefreshSoundSwitch();
            AdsManager.requestAndShowBanner();

            MenuButton1.SetActive(true);
            MenuButton2.SetActive(false);

            MenuButton1.GetComponent<Animator>().SetTrigger("Move_in");

            AppData.Instance.IsLocalCall = false;
            AppData.Instance.ChallangeMovingBasket = false;
            AppData.Instance.ChallangeOneLevel = false;
            AppData.Instance.IsChallenge = false;
        }

        public void ButtonPlay()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();

            StartCoroutine(ActionPlay());
        }

        public void ButtonPlayQuickMatch()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
        }

        public void ButtonArcadeMode()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();

            OnPlayCalled.Invoke();
        }

        /// <summary>
        /// Order matters here: the out animation gets 0.75 seconds before the first group is
        /// deactivated, and then the second group's first child plays its in animation. The second
        /// group's animator sits on that child, not on the group itself.
        /// </summary>
        IEnumerator ActionPlay()
        {
            MenuButton1.GetComponent<Animator>().SetTrigger("Move_out");

            yield return new WaitForSeconds(0.75f);

            MenuButton1.SetActive(false);
            MenuButton2.SetActive(true);

            MenuButton2.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Move_in");
        }

        public void ButtonCloseModes()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();

            StartCoroutine(ActionCloseMode());
        }

        /// <summary>
        /// Mirror of ActionPlay: it returns from the mode buttons to the first group after the same
        /// 0.75 second wait.
        /// </summary>
        IEnumerator ActionCloseMode()
        {
            MenuButton2.transform.GetChild(0).GetComponent<Animator>().SetTrigger("Move_out");

            yield return new WaitForSeconds(0.75f);

            MenuButton2.SetActive(false);
            MenuButton1.SetActive(true);

            MenuButton1.GetComponent<Animator>().SetTrigger("Move_in");
        }

        public void ButtonStore()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionStore();
        }

        void ActionStore()
        {
            OnStoreCalled.Invoke();
        }

        public void ButtonHighscore()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionHighscore();
        }

        void ActionHighscore()
        {
            OnHighscoreCalled.Invoke();
        }

        public void ButtonMore()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionMore();
        }

        void ActionMore()
        {
            SingletonInstance<Plugins.ExternalServices.ExternalServiceController>.Instance.OpenMoreApps();
        }

        public void ButtonSoundswitch()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionSoundswitch();
        }

        void ActionSoundswitch()
        {
            AppData.Instance.SoundIsOn = !AppData.Instance.SoundIsOn;
            RefreshSoundSwitch();
        }

        public void TurnOffMusic()
        {
            Camera.main.GetComponent<AudioSource>().volume = 0.0f;
        }

        /// <summary>
        /// Restores the music to 0.7 volume only if sound is on, so it cannot override a muted
        /// setting.
        /// </summary>
        public void TurnOnMusic()
        {
            Camera.main.GetComponent<AudioSource>().volume = AppData.Instance.SoundIsOn ? 0.7f : 0.0f;
        }

        /// <summary>
        /// Keeps the switch sprite and music volume in step with SoundIsOn; volume is 0.7 when on
        /// and 0 when off.
        /// </summary>
        void RefreshSoundSwitch()
        {
            SoundSwitch.sprite = AppData.Instance.SoundIsOn ? SoundOn : SoundOff;
            Camera.main.GetComponent<AudioSource>().volume = AppData.Instance.SoundIsOn ? 0.7f : 0.0f;
        }

        public override void Hide()
        {
            PanelStateChanged(false);
        }

        public override void Show()
        {
            PanelStateChanged(true);
        }
    }
}
