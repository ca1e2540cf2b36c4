/*
 * Keeps an integer score and mirrors it into a UI Text label. Setting Score refreshes the label at
 * once, and Start shows the serialized starting value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Telrolin.ArcadeMachine.Game
{
    public class ScoreController : MonoBehaviour
    {
        [SerializeField] private int _Score;
        [SerializeField] private Text _ScoreLabel;
        void Start()
        {
            UpdateScoreView();
        }

        public int Score
        {
            get { return _Score; }
            set
            {
                _Score = value;
                UpdateScoreView();
            }
        }

        private void UpdateScoreView()
        {
            _ScoreLabel.text = _Score + "";
        }
    }
}
