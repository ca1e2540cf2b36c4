/*
 * Implements the build, sign-in, leaderboard and score calls with empty bodies, so the callbacks
 * given to Authenticate and SubmitScore are never called.
 */
using UnityEngine;

namespace Telrolin.Plugins.GameServices
{
    public class EditorGameService : IGameService
    {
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
    }
}
