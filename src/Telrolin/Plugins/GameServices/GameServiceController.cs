/*
 * Singleton front end for the game service. PersonalAwake sets up an AndroidGameService, Start
 * builds it and signs in two seconds later, and the sign-in reply creates the Social leaderboard
 * used for reading scores. Scores are submitted to LeaderboardId. Top scores are cached in
 * _topScores and reach callers either through GetTopScores, which reads the Social leaderboard and
 * user names, or through GetTopScoresCallback, which parses a text reply. Both routes fill the
 * same cache and pass null to the callback when nothing could be loaded.
 */
using Telrolin.Game.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Telrolin.Plugins.GameServices
{
    public class GameServiceController : SingletonInstance<GameServiceController>
    {

        /// <summary>
        /// Only the Google id is read, both for the leaderboard created after sign-in and for score
        /// submission.
        /// </summary>
        string LeaderboardId => GoogleLeaderboardId;

        public string IosLeaderboardId;
        public string GoogleLeaderboardId;
        public string AmazonLeaderBoardId;
        private ILeaderboard leaderboard;
        IGameService gameService;
        /// <summary>
        /// Once non-empty, GetTopScores returns this without reloading; it is replaced only by a
        /// text reply or a fresh user load.
        /// </summary>
        UsersMiniData[] _topScores;
        System.Action<UsersMiniData[]> _topScoresDelegate;
        /// <summary>
        /// Callback saved before a sign-in attempt started from GetTopScores, for
        /// LoadScoresAfterAuthentication to use.
        /// </summary>
        System.Action<UsersMiniData[]> _retryCallback;

        protected override void PersonalAwake()
        {
            // Runs only on the surviving singleton and before Start, so gameService is already set
            // when Start uses it.
            gameService = new AndroidGameService();
        }

        IEnumerator Start()
        {
            gameService.BuildService();
            yield return new WaitForSeconds(2);
            gameService.Authenticate(ProccesAuthentication);
        }

        private void ProccesAuthentication(bool success)
        {
            // Runs whatever the success flag, so after the first sign-in reply the leaderboard
            // exists even if sign-in failed; until then, GetTopScores reports null.
            leaderboard = Social.CreateLeaderboard();
            leaderboard.id = LeaderboardId;
        }

        public void OpenLeaderboard()
        {
            Debug.Log("OPEN LEADERBOARD");
            gameService.OpenLeaderboard();
        }

        public void SubmitScore(int score)
        {
            // ScoreSubmitCallback only logs on success, so a failed report passes silently.
            gameService.SubmitScore(score, LeaderboardId, ScoreSubmitCallback);
        }

        private void ScoreSubmitCallback(bool success)
        {
            if (success)
            {
                Debug.Log("GAME SERVICE: Score submited");
            }
        }

        public void GetTopScoresCallback(string result)
        {
            if (result == null)
            {
                // _topScoresDelegate is the callback GetTopScores was last given.
                _topScoresDelegate(null);
            }
            else
            {
                // Records are split on '%' and fields on '@'; field 1 is the score, field 2 is the
                // name, and rank follows record order. For "x@120@Ann%y@90@Bob%", the trailing '%'
                // leaves an empty last piece, which is dropped. That gives Ann at rank 1 with
                // "120" and Bob at rank 2 with "90". An empty reply yields an empty array.
                var args = result.Split('%');
                if (args[args.Length - 1].Length == 0)
                {
                    _topScores = new UsersMiniData[args.Length - 1];
                }
                else
                {
                    _topScores = new UsersMiniData[args.Length];
                }

                for (int i = 0; i < _topScores.Length; i++)
                {
                    // A record with fewer than three '@'-separated fields throws when its score or
                    // name is read.
                    var rawdata = args[i].Split('@');

                    _topScores[i] = new UsersMiniData()
                    {
                        Rank = i + 1,
                        Score = rawdata[1],
                        Name = rawdata[2],
                    };
                }

                _topScoresDelegate(_topScores);
            }
        }

        public void GetTopScores(System.Action<UsersMiniData[]> callback)
        {
            _topScoresDelegate = callback;
            if (_topScores != null && _topScores.Length > 0)
            {
                callback(_topScores);
            }
            else
            {
                // No leaderboard yet means no sign-in reply has arrived, so the caller gets null
                // straight away.
                if (leaderboard == null || leaderboard.scores == null)
                {
                    Debug.Log("GameServiceController.leaderboard is null == " + (leaderboard == null));
                    Debug.Log("GameServiceController.leaderboard.scores is null == " + (leaderboard == null || leaderboard.scores == null));

                    callback(null);
                    return;
                }

                var scores = leaderboard.scores;

                if (scores != null && scores.Length > 0)
                {
                    string[] ids = new string[scores.Length];
                    for (int i = 0; i < scores.Length; i++)
                    {
                        ids[i] = scores[i].userID;
                    }

                    // User names are loaded for the score ids and paired with the scores by
                    // position, so the i-th user gets the i-th score and rank. An empty or null
                    // user list gives null.
                    Social.LoadUsers(ids, (users) =>
                    {
                        if (users != null && users.Length > 0)
                        {
                            _topScores = new UsersMiniData[users.Length];

                            for (int i = 0; i < users.Length; i++)
                            {
                                _topScores[i] = new UsersMiniData()
                                {
                                    Name = users[i].userName,
                                    Score = scores[i].formattedValue,
                                    Rank = scores[i].rank
                                };
                            }

                            callback(_topScores);
                        }
                        else
                        {
                            callback(null);
                        }
                    });
                }
                else if (!Social.localUser.authenticated)
                {
                    // Callback is stored before Authenticate is called, so a synchronous reply
                    // retries with this callback.
                    _retryCallback = callback;
                    gameService.Authenticate(LoadScoresAfterAuthentication);
                }
                else
                {
                    // The success flag is ignored; whether scores arrived is judged by reading
                    // leaderboard.scores again. That reread also updates the captured scores
                    // variable that the user-name step pairs against.
                    leaderboard.LoadScores((success) =>
                     {
                         scores = leaderboard.scores;
                         if (scores != null && scores.Length > 0)
                         {
                             Debug.Log("Scores Length: " + scores.Length);
                             string[] ids = new string[scores.Length];
                             for (int i = 0; i < scores.Length; i++)
                             {
                                 ids[i] = scores[i].userID;
                             }

                             Social.LoadUsers(ids, (users) =>
                             {
                                 if (users != null && users.Length > 0)
                                 {
                                     _topScores = new UsersMiniData[users.Length];

                                     for (int i = 0; i < users.Length; i++)
                                     {
                                         _topScores[i] = new UsersMiniData()
                                         {
                                             Name = users[i].userName,
                                             Score = scores[i].formattedValue,
                                             Rank = scores[i].rank
                                         };
                                     }

                                     callback(_topScores);
                                 }
                                 else
                                 {
                                     callback(null);
                                 }
                             });
                         }
                         else
                         {
                             // Scores that are still empty after loading give null.
                             callback(null);
                         }
                     });
                }
            }
        }
        /// <summary>
        /// Retries with the saved callback after sign-in; on failure that callback gets null.
        /// </summary>
        private void LoadScoresAfterAuthentication(bool auth)
        {
            if(auth){
                GetTopScores(_retryCallback);
            }
            else{
                Debug.Log("GOOGLE PLAY SERVICE FAILED");
                _retryCallback(null);
            }
        }

        /// <summary>
        /// gameService is only ever assigned an AndroidGameService, in PersonalAwake, and this cast
        /// relies on that; the unlock goes to its Java provider.
        /// </summary>
        public void UnlockAchievement(string id)
        {
            (gameService as AndroidGameService).UnlockAchievement(id);
        }
    }

    /// <summary>
    /// One row of a top-score list. Score is display text, taken from either the Social
    /// formattedValue or the text reply's score field. Rank comes either from the leaderboard or
    /// from record order.
    /// </summary>
    public class UsersMiniData
    {
        public string Name { get; set; }
        public int Rank { get; set; }
        public string Score { get; set; }
    }
}
