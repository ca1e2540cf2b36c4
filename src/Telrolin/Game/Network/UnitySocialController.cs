using System;
using System.Collections.Generic;
using Telrolin.Game.Utils;
using Newtonsoft.Json;

namespace Telrolin.Game.Network
{
    /// <summary>
    /// Receives the social plugin's messages (sent by name to the object of this type's name) and
    /// raises them as events: a challenge to start and reward points.
    /// </summary>
    public class UnitySocialController : SingletonInstance<UnitySocialController>
    {
        public event Action<Dictionary<string, object>> OnChallangeStartCalled;
        public event Action<int> OnRewardCoinsRecieved;

        /// <summary>
        /// The challenge arrives as a JSON object, for example {"Type":1,"Mode":2}; its values are
        /// raised as parsed, so whole numbers come as long.
        /// </summary>
        public void StartChallange(string json)
        {
            var data = JsonConvert.DeserializeObject<Dictionary<string, object>>(json);
            if (data != null && OnChallangeStartCalled != null)
            {
                OnChallangeStartCalled(data);
            }
        }

        /// <summary>
        /// The points arrive as text, for example "150"; text that is not a whole number is ignored.
        /// </summary>
        public void RewardCoins(string points)
        {
            int coins;
            if (int.TryParse(points, out coins) && OnRewardCoinsRecieved != null)
            {
                OnRewardCoinsRecieved(coins);
            }
        }
    }
}
