using UnityEngine;

namespace Telrolin.Plugins.GameServices
{
    /// <summary>
    /// Android side of IGameService; only the top-score and achievement calls reach the native
    /// object.
    /// </summary>
    public class AndroidGameService : IGameService
    {
        AndroidJavaObject _nativeGameServiceProvider;
        public void BuildService()
        {
        }

        public void Authenticate(System.Action<bool> ProccesAuthentication)
        {
        }

        public void OpenLeaderboard()
        {

        }

        public void SubmitScore(int score, string leaderboardId, System.Action<bool> ScoreSubmitCallback)
        {
        }

        public void GetTopScores(string leaderboardId, string callbackObject, string callbackMethod)
        {
            // Native results come back through a Unity message to callbackObject.callbackMethod,
            // not as a return value.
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
            // Needs _nativeGameServiceProvider, which nothing here assigns.
            _nativeGameServiceProvider.Call("UnlockAchievement", new object[] { id });
        }
    }
}
