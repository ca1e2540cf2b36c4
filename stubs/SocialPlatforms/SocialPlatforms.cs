// Stands in for UnityEngine.SocialPlatforms: the interfaces of the game-service sign-in and
// leaderboard API (local user, user profiles, leaderboards, scores) that GameServiceController uses.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
        string userName { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        string userID { get; }
        long value { get; }
        string formattedValue { get; }
        int rank { get; }
    }

    public interface ILeaderboard
    {
        string id { get; set; }
        /// <summary>Empty until LoadScores has answered.</summary>
        IScore[] scores { get; }
        void LoadScores(Action<bool> callback);
    }
}
