/*
 * Declares game-service setup, sign-in, leaderboard display and score submission; sign-in and
 * submission report a bool through callbacks, not return values.
 */
using System;

namespace Telrolin.Plugins.GameServices
{
    public interface IGameService
    {
        void BuildService();

        void Authenticate(Action<bool> ProccesAuthentication);

        void OpenLeaderboard();

        void SubmitScore(int score, string leaderboardId, Action<bool> ScoreSubmitCallback);
    }
}
