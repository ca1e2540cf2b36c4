/*
 * Fills the highscore panel when it is enabled: it shows the stored highscore, requests an
 * interstitial ad, asks the game service for top scores and, after a game over, shows and submits
 * the run's score. The top-score request answers through TopScoresCallback, which sorts the rows
 * and hands them to the FillScores coroutine, or else swaps the loading view for the error view.
 * Button handlers play the click sound and forward to UnityEvents or service calls. When
 * IsFromGameOver is set, Hide only marks the panel inactive instead of triggering the hide
 * animation.
 */
using Telrolin.ArcadeMachine;
using Telrolin.Game.Utils;
using Telrolin.Plugins.GameServices;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Telrolin.ArcadeMachine.UI
{
    public class HighscoreController : PanelView
    {
        /// <summary>
        /// Delay in seconds passed to the interstitial request each time the panel is enabled.
        /// </summary>
        public float interstialTime = 1.75f;
        public bool IsFromGameOver;
        public UnityEngine.UI.Text HighscoreLabel;
        public UnityEngine.UI.Text ScoreLabel;
        public UnityEngine.UI.Text PointsLabel;
        public Transform ScoresContainer;
        public GameObject LoadingView;
        public GameObject ErrorView;
        public UnityEvent ActionCloseCalled;
        public UnityEvent ActionRestartCalled;
        public UnityEvent ActionStoreCalled;
        public UnityEvent ActionAddPointsCalled;
        public RectTransform topRect;
        public RectTransform mainRect;

        public override void PanelStateChanged(bool isActive)
        {
            base.PanelStateChanged(isActive);
        }

        void OnEnable()
        {
            HighscoreLabel.text = AppData.Instance.Highscore.ToString();

            AdsManager.ShowInterstial(interstialTime);
            
            LoadTopScores();

            if (IsFromGameOver)
            {
                ScoreLabel.text = AppData.Instance.Score.ToString();
                PointsLabel.text = AppData.Instance.Points.ToString();
                SingletonInstance<GameServiceController>.Instance.SubmitScore(AppData.Instance.Score);
            }

            // With ads removed, the main and top rects are moved and resized to fixed layout
            // values; otherwise they keep their scene layout.
            if (AppData.Instance.AdIsRemoved())
            {
                if (mainRect)
                {
                    mainRect.anchoredPosition = new Vector2(0, 0);
                }
                if (mainRect)
                {
                    mainRect.sizeDelta = new Vector2(0, -417f);
                }
                if (topRect)
                {
                    topRect.anchoredPosition = new Vector2(0, 155f);
                }
                if (topRect)
                {
                    topRect.sizeDelta = new Vector2(0, 395f);
                }
            }
        }

        /// <summary>
        /// Rewrites the points label every physics step after a game over, so any change to Points
        /// shows while the panel is open.
        /// </summary>
        void FixedUpdate()
        {
            if (IsFromGameOver)
            {
                PointsLabel.text = AppData.Instance.Points.ToString();
            }
        }

        void ShowVideo()
        {
            AdsManager.ShowInterstial(0);
        }

        void LoadTopScores()
        {
            ErrorView.SetActive(false);
            LoadingView.SetActive(true);
            SingletonInstance<GameServiceController>.Instance.GetTopScores(TopScoresCallback);
        }

        /// <summary>
        /// Null and empty results both count as failure and show the error view; otherwise rows are
        /// ordered by ascending Rank before being drawn.
        /// </summary>
        void TopScoresCallback(UsersMiniData[] scores)
        {
            if (scores != null && scores.Length > 0)
            {
                scores = scores.OrderBy(a => a.Rank).ToArray();
                StartCoroutine(FillScores(scores));
            }
            else
            {
                LoadingView.SetActive(false);
                ErrorView.SetActive(true);
            }
        }

        /// <summary>
        /// Sizes the container to 255 units per row, so 4 rows give a height of 1020. It then
        /// destroys the old rows from the last child to the first and builds one row per entry from
        /// the LeaderboardRow prefab.
        /// </summary>
        IEnumerator FillScores(UsersMiniData[] data)
        {
            var contentHeight = data.Length * 255;
            var rect = ScoresContainer.GetComponent<RectTransform>().sizeDelta;
            ScoresContainer.GetComponent<RectTransform>().sizeDelta = new Vector2(rect.x, contentHeight);

            var childCount = ScoresContainer.childCount;
            if (childCount > 0)
            {
                for (int i = childCount - 1; i >= 0; i--)
                {
                    Destroy(ScoresContainer.GetChild(i).gameObject);
                }
            }

            // The prefab's first three children must carry Text components for rank, name and
            // score, in that order.
            GameObject leaderboardRow = Resources.Load("Prefabs/LeaderboardRow") as GameObject;
            for (int i = 0; i < data.Length; i++)
            {
                GameObject go = Instantiate(leaderboardRow);
                go.transform.SetParent(ScoresContainer, false);
                go.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = data[i].Rank.ToString();
                go.transform.GetChild(1).GetComponent<UnityEngine.UI.Text>().text = data[i].Name;
                go.transform.GetChild(2).GetComponent<UnityEngine.UI.Text>().text = data[i].Score;
                // Yields a frame after rows 0, 3, 6 and so on, so a long list is built across
                // several frames; with 4 rows it pauses after the first and the fourth.
                if (i % 3 == 0)
                {
                    yield return null;
                }
            }
            // The loading view stays visible until every row is built.
            LoadingView.SetActive(false);
        }

        public void ButtonOpenLeaderboard()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionOpenLeaderboard();
        }

        void ActionOpenLeaderboard()
        {
            SingletonInstance<GameServiceController>.Instance.OpenLeaderboard();
        }

        public void ButtonShare(bool fromMenu)
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionShare(fromMenu);
        }

        void ActionShare(bool fromMenu)
        {
            SingletonInstance<ScreenCapture>.Instance.OpenShareViewNativeWithImage(fromMenu);
        }

        public void ButtonClose()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionClose();
        }

        void ActionClose()
        {
            ActionCloseCalled.Invoke();
        }

        public void ButtonAddPoints()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionAddPoints();
        }

        void ActionAddPoints()
        {
            ActionAddPointsCalled.Invoke();
        }

        public void ButtonOpenStore()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionOpenStore();
        }

        void ActionOpenStore()
        {
            ActionStoreCalled.Invoke();
        }

        public void ButtonRestart()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionRestart();
        }

        void ActionRestart()
        {
            ActionRestartCalled.Invoke();
        }

        public void ButtonExit()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            ActionExit();
        }

        void ActionExit()
        {
            ActionCloseCalled.Invoke();
        }

        /// <summary>
        /// After a game over no Hide trigger reaches the animator; only IsActivated is cleared.
        /// </summary>
        public override void Hide()
        {
            if (IsFromGameOver)
            {
                PanelStateChanged(false);
                return;
            }
            base.Hide();
        }
    }
}
