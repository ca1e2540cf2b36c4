/*
 * Fills ObjectivesContainer with one row per entry in ObjectivesIds and shows a bonus percentage
 * computed from AppData.Instance.BonusPercentage. Row i matches achievement i. Each row's second
 * child holds two indicators: the first is shown while the achievement is locked, the second once
 * it is unlocked. Rows 0 and 1 come from their own prefabs and have buttons that open an external
 * page; while their achievement is locked, a press also increments BonusPercentage and unlocks
 * achievement 0 or 1. Refreshes run on enable and again after a short delay, because the unlock is
 * requested after the immediate refresh.
 */
using Telrolin.Game.Utils;
using Telrolin.Plugins.Achievements;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Telrolin.ArcadeMachine.UI
{
    public class TabObjectivesController : MonoBehaviour
    {
        public string[] ObjectivesIds;
        public Transform ObjectivesContainer;

        public Text BonusPercentageLabel;

        private void OnEnable()
        {
            RefreshView();
        }

        private void RefreshView()
        {
            RefreshPoints();
            RefreshContent();
        }

        private void RefreshPoints()
        {
            Debug.Log("dev: " + AppData.Instance.BonusPercentage);
            Debug.Log("dev: " + ObjectivesIds.Length);

            int bonusPercentage = AppData.Instance.BonusPercentage;
            int objectivesCount = ObjectivesIds.Length;

            // Integer math truncates: with a bonus of 3 and 10 objectives, 62 * 3 / 10 gives 18. An
            // empty ObjectivesIds array makes the count zero and throws.
            int shownPercentage = 62 * bonusPercentage / objectivesCount;

            BonusPercentageLabel.text = shownPercentage + " %";
            Debug.Log("dev: " + shownPercentage + " %");
        }

        private void RefreshContent()
        {
            // StartCoroutine needs the object to be active and this component enabled, so the
            // build is skipped otherwise.
            if (isActiveAndEnabled)
            {
                StartCoroutine(FillObjectivesContentRoutine());
            }
        }

        private void RefreshObjectevs()
        {
            // When the row count matches ObjectivesIds, the indicators are updated in place.
            // Otherwise the object is switched off and on, so OnEnable runs RefreshView and the
            // rows are built again.
            if (ObjectivesContainer.childCount == ObjectivesIds.Length)
            {
                for (int i = 0; i < ObjectivesIds.Length; i++)
                {
                    bool isLocked = !AchievementsController.Instance.AchievementIsUnlocked(i);
                    ObjectivesContainer.GetChild(i).GetChild(1).GetChild(0).gameObject.SetActive(isLocked);
                    ObjectivesContainer.GetChild(i).GetChild(1).GetChild(1).gameObject.SetActive(!isLocked);
                 }
            }
            else
            {
                gameObject.SetActive(false);
                gameObject.SetActive(true);
            }
        }

        IEnumerator FillObjectivesContentRoutine()
        {
            // Rows 0 and 1 are always created from dedicated prefabs, whatever the length of
            // ObjectivesIds. Their first child is a button wired to the matching handler, and its
            // listeners are cleared first so only that handler is attached.
            GameObject rowPref0 = Resources.Load("Prefabs/ObjectivesRowPrefab_0") as GameObject;
            GameObject row0 = Instantiate(rowPref0);
            row0.transform.SetParent(ObjectivesContainer, false);
            bool isLocked0 = !AchievementsController.Instance.AchievementIsUnlocked(0);
            row0.transform.GetChild(1).GetChild(0).gameObject.SetActive(isLocked0);
            row0.transform.GetChild(1).GetChild(1).gameObject.SetActive(!isLocked0);

            row0.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
            row0.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(ButtonRateUs);


            GameObject rowPref1 = Resources.Load("Prefabs/ObjectivesRowPrefab_1") as GameObject;
            GameObject row1 = Instantiate(rowPref1);
            row1.transform.SetParent(ObjectivesContainer, false);
            bool isLocked1 = !AchievementsController.Instance.AchievementIsUnlocked(1);
            row1.transform.GetChild(1).GetChild(0).gameObject.SetActive(isLocked1);
            row1.transform.GetChild(1).GetChild(1).gameObject.SetActive(!isLocked1);

            row1.transform.GetChild(0).GetComponent<Button>().onClick.RemoveAllListeners();
            row1.transform.GetChild(0).GetComponent<Button>().onClick.AddListener(ButtonFbLike);




            GameObject objectiveRow = Resources.Load("Prefabs/ObjectivesRowPrefab") as GameObject;
            // Generic rows start at index 2 and show ObjectivesIds[i] as their text.
            for (int i = 2; i < ObjectivesIds.Length; i++)
            {
                GameObject row = Instantiate(objectiveRow);
                row.transform.SetParent(ObjectivesContainer, false);
                row.transform.GetChild(0).GetComponent<Text>().text = ObjectivesIds[i];
                bool isLocked = !AchievementsController.Instance.AchievementIsUnlocked(i);
                row.transform.GetChild(1).GetChild(0).gameObject.SetActive(isLocked);
                row.transform.GetChild(1).GetChild(1).gameObject.SetActive(!isLocked);
                // Waits a frame after rows 3, 6, 9 and so on, spreading the instantiation over
                // several frames.
                if (i % 3 == 0)
                    yield return null;
            }
        }

        void ButtonFbLike()
        {
            RefreshPoints();
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
            OpenFBPageAndUnlock();
            // The delayed refresh picks up the unlock requested inside OpenFBPageAndUnlock, which
            // happens after that method's own immediate refresh.
            StartCoroutine(refreshAllAfter(.2f));
        }

        IEnumerator refreshAllAfter(float t)
        {
            yield return new WaitForSeconds(t);
            RefreshPoints();
            RefreshObjectevs();
        }

        public void OpenFBPageAndUnlock()
        {
            // The bonus is raised only while achievement 1 is still locked, so repeat presses do
            // not add to it once the unlock holds. If the achievement is already unlocked, the
            // press just opens the page.
            bool oneLocked = !AchievementsController.Instance.AchievementIsUnlocked(1);
            if (oneLocked)
            {
                AppData.Instance.BonusPercentage++;
                RefreshPoints();
                RefreshObjectevs();
                Application.OpenURL("https://www.facebook.com/examplestudiogames/");
                refreshAllAfter(2f);
                AchievementsController.Instance.UnlockAchievement(1);

            }
            else
            {
                Application.OpenURL("https://www.facebook.com/examplestudiogames/");
            }
        }

        void ButtonRateUs()
        {
            SingletonInstance<AudioController>.Instance.PlayButtonClick();
             
            // Follows the same pattern as OpenFBPageAndUnlock, but for achievement 0. The bonus
            // rises only while the achievement is locked, and both branches open the store page.
            bool zeroLocked = !AchievementsController.Instance.AchievementIsUnlocked(0);
            if (zeroLocked)
            {
                AppData.Instance.BonusPercentage++;
                RefreshPoints();
                RefreshObjectevs();
                refreshAllAfter(2f); 
                Application.OpenURL("market://details?id=com.examplestudio.BasketBallMachine");
                AchievementsController.Instance.UnlockAchievement(0);
            }
            else
            {
                RefreshPoints();
                RefreshObjectevs();
                Application.OpenURL("market://details?id=com.examplestudio.BasketBallMachine");
            }
            // Runs in both branches so the label and indicators reflect the unlock 0.2 seconds
            // later.
            StartCoroutine(refreshAllAfter(.2f));
        }
    }
}
