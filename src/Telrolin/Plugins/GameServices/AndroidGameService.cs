/*
 * Implements IGameService on Android through two routes. Sign-in, the leaderboard screen and score
 * reports go through Unity's Social API. Top-score loading and achievement unlocks go to a Java
 * GameServiceProvider built from the current activity, which BuildService creates, or which the
 * two methods using it create on demand.
 */
using UnityEngine;

namespace Telrolin.Plugins.GameServices
{
    public class AndroidGameService : IGameService
    {
        AndroidJavaObject _nativeGameServiceProvider;
        public void BuildService()
        {
            using (var UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                // Each BuildService call makes a new provider and replaces any earlier one.
                _nativeGameServiceProvider = new AndroidJavaObject("com.telrolin.natives.GameServiceProvider", UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"));
            }
        }

        public void Authenticate(System.Action<bool> ProccesAuthentication)
        {
            Social.localUser.Authenticate(ProccesAuthentication);
        }

        public void OpenLeaderboard()
        {
            Social.ShowLeaderboardUI();
        }

        public void SubmitScore(int score, string leaderboardId, System.Action<bool> ScoreSubmitCallback)
        {
            // The callback receives Social's success flag for the score report.
            Social.ReportScore(score, leaderboardId, ScoreSubmitCallback);
        }

        public void GetTopScores(string leaderboardId, string callbackObject, string callbackMethod)
        {
            if (_nativeGameServiceProvider == null)
            {
                BuildService();
            }
            // The callback object and method names go to the Java side as plain strings along with
            // the leaderboard id; nothing is returned here.
            _nativeGameServiceProvider.Call("LoadTopScores", new object[] { leaderboardId, callbackObject, callbackMethod });
        }

        public void AuthenticationCallback(bool success)
        {

        }

        public void ScoreSubmitCallback(bool success)
        {

        }

        public void UnlockAchievement(string id)
        {
            if (_nativeGameServiceProvider == null)
            {
                BuildService();
            }
            _nativeGameServiceProvider.Call("UnlockAchievement", new object[] { id });
        }
    }
}
