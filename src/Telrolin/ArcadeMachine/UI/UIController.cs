/*
 * Switches the UI panels of the menu and game scenes, treats Escape as Back, and loads scenes from
 * buttons. Showing a panel activates its parent object and waits until the panel reports
 * IsActivated; hiding calls Hide and waits until that clears. _currentPanel and _previousPanel
 * hold a short history that OpenPanel pushes and ActionBackRoutine pops. Application pause freezes
 * Time.timeScale, and resuming shows any push message stored in preferences.
 */
using System.Collections;
using System.Collections.Generic;
using Telrolin.ArcadeMachine.Game;
using Telrolin.Game.Network;
using Telrolin.Game.Utils;
using Telrolin.Plugins.Achievements;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Telrolin.ArcadeMachine.UI
{
    public class UIController : MonoBehaviour
    {
        public bool IsIngame;
        /// <summary>
        /// Indices in use: 0 is the menu root, 1 and 2 are opened by the store and highscore
        /// actions, 3 is pause outside challenges, 4 is game over, and 5 is pause in challenges.
        /// </summary>
        public PanelView[] Panels;
        public DialogController OfferWall;
        public DialogController DialogWall;
        public GameObject LoadingView;
        public Button pauseButton;
        public UnityEvent OnResumeGameCalled;
        public UnityEvent OnPauseGameCalled;
        private PanelView _currentPanel;
        private PanelView _previousPanel;
        /// <summary>
        /// Time scale saved on application pause and restored on resume. Starting at 1 means a
        /// resume with no earlier pause sets normal speed.
        /// </summary>
        private float lastScale = 1.0f;
        private bool m_bApplicationQuitting = false;
        /// <summary>
        /// Awake overwrites this, so it refers to the last UIController to wake.
        /// </summary>
        public static UIController instance;
        void Awake()
        {
            instance = this;
        }

        void Start()
        {
            if (!IsIngame)
            {
                // Only the menu starts with a current panel; in game it stays null until
                // ShowGameOver or OpenPanel sets one.
                _currentPanel = Panels[0];
            }
        }
        /// <summary>
        /// Unlike ActionGameoverCalled, this shows game over at once. It does not hide the current
        /// panel, wait for activation, or touch _previousPanel.
        /// </summary>
        public void ShowGameOver()
        {

            _currentPanel = Panels[4];
            Panels[4].transform.parent.gameObject.SetActive(true);
            _currentPanel.transform.parent.SetAsLastSibling();
        }
        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                OnButtonBack();
            }
        }

        public void ShowLoading()
        {
            LoadingView.SetActive(true);
        }
        public void HideLoading()
        {
            LoadingView.SetActive(false);
        }

        public void ButtonStartGame()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            SceneManager.LoadScene("Game_2");
        }


        public void ButtonStartGameOneChallange(bool isLocal)
        {
            SingletonInstance<AppData>.Instance.ChallangeOneLevel = true;
            SingletonInstance<AppData>.Instance.IsLocalCall = isLocal;
            ButtonStartGame();
        }
        public void ButtonStartGameMovingBasket(bool isLocal)
        {
            SingletonInstance<AppData>.Instance.ChallangeOneLevel = true;
            SingletonInstance<AppData>.Instance.ChallangeMovingBasket = true;
            SingletonInstance<AppData>.Instance.IsLocalCall = isLocal;
            ButtonStartGame();
        }
        public void OnButtonBack()
        {
            // The click plays first. An active loading view then blocks everything, and an open
            // offer or dialog closes before any panel logic runs.
            SingletonInstance<AudioController>.Instance.PlayButtonClick();

            if (LoadingView.activeInHierarchy)
            {
                return;
            }
            if (OfferWall.IsVisible)
            {
                OfferWall.Hide();
                return;
            }
            if (DialogWall.IsVisible)
            {
                DialogWall.Hide();
                return;
            }
            if (IsIngame)
            {
                // In game, with game over and the store both closed, Back toggles pause using
                // panel 5 in challenges and 3 otherwise. With game over open and the store closed,
                // it loads Menu_2. Anything else falls through to the panel history.
                if (!Panels[4].isActiveAndEnabled && !Panels[1].isActiveAndEnabled)
                {
                    if (Panels[SingletonInstance<AppData>.Instance.IsChallenge ? 5 : 3].isActiveAndEnabled)
                    {
                        ButtonResumeGame();
                    }
                    else
                    {
                        ButtonPauseGame();
                    }
                    return;
                }
                else if (Panels[4].isActiveAndEnabled && !Panels[1].isActiveAndEnabled)
                {
                    SceneManager.LoadScene("Menu_2");
                    return;
                }
            }
            StartCoroutine(ActionBackRoutine());
        }
        public void ButtonPauseGame()
        {
            StartCoroutine(PauseGameRoutine());
        }


        /// <summary>
        /// Listeners are notified first. The pause panel for the current mode is then activated,
        /// and the routine waits until that panel reports itself active.
        /// </summary>
        IEnumerator PauseGameRoutine()
        {
            OnPauseGameCalled.Invoke();
            if (SingletonInstance<AppData>.Instance.IsChallenge)
            {
                Panels[5].transform.parent.gameObject.SetActive(true);
                while (!Panels[5].IsActivated)
                {
                    yield return null;
                }
            }
            else
            {
                Panels[3].transform.parent.gameObject.SetActive(true);
                while (!Panels[3].IsActivated)
                {
                    yield return null;
                }
            }



        }
        public void ButtonResumeGame()
        {
            StartCoroutine(ResumeGameRoutine());
        }
        /// <summary>
        /// Runs in the reverse order: the panel hides, its parent is deactivated only once
        /// IsActivated clears, and listeners are notified last.
        /// </summary>
        IEnumerator ResumeGameRoutine()
        {
            if (SingletonInstance<AppData>.Instance.IsChallenge)
            {
                Panels[5].Hide();
                while (Panels[5].IsActivated)
                {
                    yield return null;
                }
                Panels[5].transform.parent.gameObject.SetActive(false);
            }
            else
            {
                Panels[3].Hide();
                while (Panels[3].IsActivated)
                {
                    yield return null;
                }
                Panels[3].transform.parent.gameObject.SetActive(false);
            }
            OnResumeGameCalled.Invoke();
        }
        /// <summary>
        /// Back from the first panel quits the app. Otherwise it hides the current panel and
        /// reopens the previous one, which becomes current; the first panel becomes the previous one.
        /// </summary>
        IEnumerator ActionBackRoutine()
        {
            if (_currentPanel == Panels[0])
            {
                Application.Quit();
                yield break;
            }
            else
            {
                // In game, leaving game over records it as previous, so it is not reopened below
                // and the history is then cleared.
                if (_currentPanel == Panels[4])
                {
                    _previousPanel = Panels[4];
                }

                _currentPanel.Hide();
                while (_currentPanel.IsActivated)
                {
                    yield return null;
                }

                _currentPanel.transform.parent.gameObject.SetActive(false);
                // The first panel in the menu, or game over in game, is not reopened here, nor is
                // a missing one (in game, a panel opened before game over).
                if (_previousPanel != null && ((!IsIngame && _previousPanel != Panels[0]) || (IsIngame && _previousPanel != Panels[4])))
                {
                    _previousPanel.transform.parent.gameObject.SetActive(true);
                    while (!_previousPanel.IsActivated)
                    {
                        yield return null;
                    }
                }

                // Menu example: after opening 1 over 0, Back hides 1 and does not reopen 0 here.
                // Panel 0 becomes current with no previous, so the next Back quits.
                _currentPanel = _previousPanel;
                // if previous equals to first panel, keep it as null
                _previousPanel = (_currentPanel == Panels[0] || _currentPanel == Panels[4]) ? null : (IsIngame ? Panels[4] : Panels[0]);
                if (_currentPanel != null && _currentPanel != Panels[0])
                {
                    _currentPanel.transform.parent.SetAsLastSibling();
                }
            }
        }
        public void ButtonRestartGame()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
        public void ButtonQuitGame()
        {
            SceneManager.LoadScene("Menu_2");
        }

        public void ActionStoreCalled(int index)
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            if (IsIngame)
            {
                // In game, the store's parent is moved last among its siblings before opening, so
                // it draws over them.
                Panels[1].transform.parent.SetAsLastSibling();
            }
            StartCoroutine(OpenPanel(1, index));
        }
        public void ActionHighscoreCalled()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            StartCoroutine(OpenPanel(2));
        }
        public void ActionGameoverCalled()
        {
            StartCoroutine(OpenPanel(4));
        }
        /// <summary>
        /// The old current panel becomes previous and is hidden first; with no current panel, as at
        /// the start of a game, that step is skipped. The tab is chosen before the new panel's
        /// parent is activated, and the panel is raised only once IsActivated is true.
        /// </summary>
        IEnumerator OpenPanel(int index, int tabToActivate = 0)
        {
            _previousPanel = _currentPanel;
            _currentPanel = Panels[index];
            if (_previousPanel != null)
            {
                _previousPanel.Hide();
                while (_previousPanel.IsActivated)
                {
                    yield return null;
                }
            }
            _currentPanel.SetTab(tabToActivate);
            _currentPanel.transform.parent.gameObject.SetActive(true);
            while (!_currentPanel.IsActivated)
            {
                yield return null;
            }
            _currentPanel.transform.parent.SetAsLastSibling();
        }
        public void ShowOffer()
        {
            OfferWall.Show(SingletonInstance<AchievementsController>.Instance.AchievementIsUnlocked(1));
        }
        public void ShowDialog(string content)
        {
            DialogWall.Show(content);
        }
        void ShowReward(int coins)
        {
            ShowDialog("WOW, You have recieved " + coins + " points as reward for Challenge");
        }
        /// <summary>
        /// Saves the running scale, such as GameSpeed 2, so resuming restores 2 rather than 1. On
        /// resume, a message stored under PushTextKey is shown once and then deleted, so later
        /// resumes do not repeat it.
        /// </summary>
        void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                lastScale = Time.timeScale;
                Time.timeScale = 0;
            }
            else
            {
                Time.timeScale = lastScale;
                if (SingletonInstance<PreferenceManager>.Instance.HasKey("PushTextKey"))
                {

                    var content = SingletonInstance<PreferenceManager>.Instance.GetString("PushTextKey") + ". Press HeyPlay button for more details.";
                    ShowDialog(content);
                    SingletonInstance<PreferenceManager>.Instance.Delete("PushTextKey");
                }
            }
        }

    }
}
