/*
 * Shows a promotional video for another game, picked at random from a JSON bucket of offers, and
 * sends the player to its store page when they tap play. Setting OfferContent parses the JSON and
 * picks an offer. Show then loads that offer's video and title, and the offer wall only becomes
 * visible once the VideoPlayer reports that playback has started. Show does nothing while the
 * device is offline, and ShowFromButton raises OnConnectionProblem instead. Close and play both
 * end in Hide, which stops the video and raises OnClose.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using UnityEngine.UI;
using UnityEngine.Video;

namespace RalvoTo.Games.HouseAd
{
    using Telrolin.ArcadeMachine;
    using Telrolin.Game.Utils;
    using Newtonsoft.Json;
    using UnityEngine.Analytics;
    using UnityEngine.Events;

    public class HouseAdController : MonoBehaviour {
		[DllImport("__Internal",EntryPoint="_OpenOffer")]

		private static extern void _OpenOffer(int id);

        public GameObject OfferWall;
        public Image VideoView;
        public Text LabelTitle;
        public Button CloseButton, PlayButton;
        public VideoPlayer Video;

        /// <summary>
        /// The offer is picked once and then kept: PrepareView returns early while it is set, so
        /// later content changes do not pick a new offer.
        /// </summary>
        private HouseAdItem Offer;
        private HouseAdBucket bucket;
        private string offetContent;
        private bool skipDisable;
        public UnityEvent OnOpen, OnClose, OnConnectionProblem;

        /// <summary>
        /// Setting this parses the JSON straight away, so it must hold HouseAdBucket JSON before
        /// Show can find an offer.
        /// </summary>
        public string OfferContent {
            get {
                return offetContent;
            }
            set {
                offetContent = value;
                Refresh();
            }
        }

        void Start()
        {
            if (System.DateTime.Now.Year < 0)
            {
                var list = new System.Collections.Generic.List<float>();
                Debug.Log(list);
            }
            CloseButton.onClick.AddListener(ActionClose);
            PlayButton.onClick.AddListener(ActionPlay);
            // The wall and the video image are switched on here rather than in Show, so nothing
            // appears until the video has actually started playing.
            Video.started += delegate
            {
                OfferWall.SetActive(true);
                VideoView.enabled = true;
            };

            Show();
        }

        void Refresh() {
            bucket = JsonConvert.DeserializeObject<HouseAdBucket>(offetContent);
            PrepareView();
        }
        
        private void ActionClose() {
            Hide();
        }

        private void ActionPlay() {
            Analytics.CustomEvent("Promo", new System.Collections.Generic.Dictionary<string, object> {
                { "Play", Offer.Title }
            });
            Debug.Log("http://play.google.com/store/apps/details?id=" + Offer.DroidUrl);
            // DroidUrl is used as the package id appended to the store page address, not as a full
            // link.
            Application.OpenURL("http://play.google.com/store/apps/details?id=" + Offer.DroidUrl);
            Hide();
        }
        public void ShowFromButton() {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                OnConnectionProblem.Invoke();
            }
            else
            {
                Show();
            }
        }

        public void Show() {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
              return;
            }
			PrepareView();
			// Offer can still be null here if no content was set or if the random pick was above
			// every threshold.
			if (Offer == null || offetContent == null) {
				return;
			}

            OnOpen.Invoke();
            
            Video.url = Offer.VideoUrl;
            LabelTitle.text = Offer.Title;
            Video.Play();
            
            Analytics.CustomEvent("Promo",new System.Collections.Generic.Dictionary<string, object> {
                { "Offer", Offer.Title }
            }) ;
        }

		private void PrepareView () {
			if (Offer != null || Application.internetReachability == NetworkReachability.NotReachable) {
				return;
			}
			// Percentage holds cumulative thresholds, checked in order against a single pick in
			// 0..1. With {0.3, 1.0}, a pick of 0.5 passes over 0.3 and selects the second offer.
			// If the last threshold is below 1, any pick above it leaves Offer null.
			float pick = Random.Range(0, 1f);
			if (bucket != null) {
				for (int i = 0; i < bucket.Percentage.Length; i++) {
					if (pick <= bucket.Percentage [i]) {
						Offer = bucket.Offers [i];
						break;
					}
				}
			}
		}

        public void Hide() {
            OfferWall.SetActive(false);
            VideoView.enabled = false;
            Video.Stop();
            OnClose.Invoke();
        }

		public void AppstoreClosed() {
            Debug.Log("AppstoreHandler:: Appstore closed.");
        }
    }

    [System.Serializable]
    public class  HouseAdItem {
        [SerializeField]
        private string title, imageUrl, videoUrl, osUrl, droidUrl;

		public string Title {
			get {
				return this.title;
			}
			set {
				title = value;
			}
		}

		public string VideoUrl {
			get {
				return this.videoUrl;
			}
			set {
				videoUrl = value;
			}
		}

		public string OSUrl {
			get {
				return this.osUrl;
			}
			set {
				osUrl = value;
			}
		}

		public string DroidUrl {
			get {
				return this.droidUrl;
			}
			set {
				droidUrl = value;
			}
		}
	}

	/// <summary>
	/// Offers and Percentage are matched by index, and each Percentage entry is the upper bound of
	/// the random pick for its offer.
	/// </summary>
	[System.Serializable]
	public class HouseAdBucket {
		public HouseAdItem[] Offers {
			get;
			set;
		}

		public float[] Percentage;
	}
}
