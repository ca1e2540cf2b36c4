/*
 * Adds points to AppData.Instance.Points for in-app purchases and finished rewarded videos, then
 * writes the total into PointsLabel. Store callbacks pass aliases inapp_1 to inapp_5, which map to
 * array indexes 0 to 4. OnItemPurchased uses them for PointsToGrant, and OnItemDataRecieved uses
 * them for InAppButtons. WatchAwardedVideo only asks AdsManager for a video. The reward comes
 * later through Instance_OnIncentivizedComplete.
 */
using System.Linq;
using Telrolin.Game.Utils;
using Telrolin.Plugins.IAP;
using UnityEngine;
using UnityEngine.UI;

namespace Telrolin.ArcadeMachine.UI
{
    public class TabItemsController : MonoBehaviour
    {
        public int[] PointsToGrant;
        public Text PointsLabel;
        public Button[] InAppButtons;
        public int PointToGrantOnVideo = 150;
        bool skipDisable;

        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened controller.
        /// </summary>
        public static TabItemsController instance;

        private bool videoCompleted = false;

        void Awake()
        {
            instance = this;
        }

        void OnEnable()
        {
            RefreshView();
        }

        private void OnDisable()
        {
        }

        void OnApplicationQuit()
        {
            skipDisable = true;
        }

        public void Instance_OnIncentivizedIncomplete()
        {
            // Callbacks are ignored while this component is disabled, so a disabled tab grants no
            // points and shows no dialogs.
            if (!enabled)
                return;

            // After a completed video, the next incomplete callback only clears the flag instead
            // of warning the player.
            if (videoCompleted)
            {
                videoCompleted = false;
                return;
            }
            FindObjectOfType<UIController>().ShowDialog("You must watch video to the end");
        }

        public void Instance_OnIncentivizedComplete()
        {
            if (!enabled)
                return;

            videoCompleted = true;
            // With the default 150 and 1000 points stored, the total becomes 1150.
            AppData.Instance.Points += PointToGrantOnVideo;
            RefreshPoints();
            FindObjectOfType<UIController>().ShowDialog("Thanks, you recieved " + PointToGrantOnVideo + " points");
        }

        private void RefreshView()
        {
            RefreshPoints();
        }

        public void OnItemPurchased(string id)
        {
            // Each known alias adds its PointsToGrant entry, so inapp_3 adds PointsToGrant[2]. An
            // unknown alias adds nothing but still refreshes the label.
            if (id == "inapp_1")
            {
                AppData.Instance.Points += PointsToGrant[0];
            }
            else if (id == "inapp_2")
            {
                AppData.Instance.Points += PointsToGrant[1];
            }
            else if (id == "inapp_3")
            {
                AppData.Instance.Points += PointsToGrant[2];
            }
            else if (id == "inapp_4")
            {
                AppData.Instance.Points += PointsToGrant[3];
            }
            else if (id == "inapp_5")
            {
                AppData.Instance.Points += PointsToGrant[4];
            }

            RefreshPoints();
        }

        public void OnItemDataRecieved(ProductInfo[] products)
        {
            // The first product with each alias sets the price text on the first child of the
            // matching button. If the alias is missing, that button keeps its previous text.
            ProductInfo pInfo = products.FirstOrDefault(p => p.Alias == "inapp_1");
            if (pInfo != null)
                InAppButtons[0].transform.GetChild(0).GetComponent<Text>().text = pInfo.LocalizedPrice;

            pInfo = products.FirstOrDefault(p => p.Alias == "inapp_2");
            if (pInfo != null)
                InAppButtons[1].transform.GetChild(0).GetComponent<Text>().text = pInfo.LocalizedPrice;

            pInfo = products.FirstOrDefault(p => p.Alias == "inapp_3");
            if (pInfo != null)
                InAppButtons[2].transform.GetChild(0).GetComponent<Text>().text = pInfo.LocalizedPrice;

            pInfo = products.FirstOrDefault(p => p.Alias == "inapp_4");
            if (pInfo != null)
                InAppButtons[3].transform.GetChild(0).GetComponent<Text>().text = pInfo.LocalizedPrice;

            pInfo = products.FirstOrDefault(p => p.Alias == "inapp_5");
            if(pInfo != null)
                InAppButtons[4].transform.GetChild(0).GetComponent<Text>().text = pInfo.LocalizedPrice;
        }

        public void WatchAwardedVideo()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            // When no video is ready, a dialog is shown and nothing is granted.
            if (AdsManager.IsRewardedAvailable())
            {
                AdsManager.ShowRewarded();
            }
            else
            {
                FindObjectOfType<UIController>().ShowDialog("Eh, No video is available");
            }
        }

        private void RefreshPoints()
        {
            PointsLabel.text = AppData.Instance.Points.ToString();
        }
    }
}
