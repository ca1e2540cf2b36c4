/*
 * Animates a bonus bar in IMGUI, then counts bonus points into the score before showing game over.
 * Enabling the object drops the bar in from above the screen. It stays for m_timeVisible seconds
 * of real time, then shrinks away. Only then does it start AddAdvancedPoints, which adds Score *
 * BonusPercentage / 100 one point at a time, updating the score, total-points and high-score text
 * meshes. It then saves the totals, hides itself and calls UIController.ShowGameOver. OnGUI drives
 * these phases with the m_goDown, m_disappear and coroutineStarted flags, and OnEnable resets them
 * for each showing.
 */
using UnityEngine;
using System.Collections;
using Telrolin.ArcadeMachine.UI;
using Telrolin.Game.Utils;
using Telrolin.ArcadeMachine;

public class BonusBarGUI : MonoBehaviour
{
    public UIController UIController;
    public Texture2D m_bonusTexture;
    public Rect m_parentRect;
    public Rect m_barRect;
    public Rect m_textRect;
    private float m_animateSpeed = 10f;
    private float m_timeVisible = 3f;
    private bool m_goDown = false;
    private bool m_disappear = false;
    private string m_textForDisplay = "";
    public GUIStyle m_textStyle;
    public AudioClip m_objsSound;
    private float m_oldTime;

    public bool coroutineStarted = false;

    private bool increased = false;

    private float m_scrRatio;

    public Font m_ipadFont;

    private float mainRectOffsetY;
    // Use this for initialization
    void Start()
    {
        // Everything is scaled against a 1152-pixel reference height; for example, at a height of
        // 2304 the ratio is 2, so the bar is drawn twice its texture size and moves 20 pixels per
        // step.
        m_scrRatio = Screen.height / 1152f;
        m_animateSpeed = 10f * m_scrRatio;
        m_parentRect.x = 0;
        // The group starts exactly one scaled bar height above the screen, so the bar is hidden at
        // first.
        m_parentRect.y = -m_bonusTexture.height * m_scrRatio;
        m_parentRect.width = Screen.width;
        m_parentRect.height = Screen.height;
        Debug.Log(Screen.width);
        Debug.Log(Screen.height);
        m_barRect.x = (Screen.width - m_bonusTexture.width * m_scrRatio) / 2;
        m_barRect.width = m_bonusTexture.width * m_scrRatio;
        m_barRect.height = m_bonusTexture.height * m_scrRatio;
        // The text is placed from m_barRect.y as it is at this moment, so any change to the bar's
        // y (see DifferentResolutionY) must happen before this Start runs.
        m_textRect.x = m_barRect.x + 185 * m_scrRatio;
        m_textRect.y = m_barRect.y + 54 * m_scrRatio;
        m_textRect.width = m_barRect.width;
        m_textRect.height = 40 * m_scrRatio;
    }

    /// <summary>
    /// OnEnable resets the flags so that each activation replays the drop, the wait and the count
    /// from the start.
    /// </summary>
    void OnEnable()
    {
        m_goDown = true;
        m_disappear = false;
        GetComponent<AudioSource>().PlayOneShot(m_objsSound);
        coroutineStarted = false;
        increased = false;
    }

    IEnumerator AddAdvancedPoints(float totalTime)
    {
        int BonusPercentage = PlayerPrefs.GetInt("BonusPercentage", 0);
        // Integer division rounds down; for example, a score of 250 at 3% gives 7 bonus points,
        // and a score of 30 at 3% gives 0.
        int advanced = SingletonInstance<AppData>.Instance.Score * BonusPercentage / 100;
        TextMesh scoreLCD = GameObject.Find("score").GetComponent<TextMesh>();
        TextMesh highScoreLCD = GameObject.Find("highscore").GetComponent<TextMesh>();
        TextMesh pointsLCD = GameObject.Find("totalPoints").GetComponent<TextMesh>();
        bool highscoreneedschange = false;

        // This is decided once, before counting, so the high-score display follows the score for
        // the whole count or not at all.
        if (advanced + SingletonInstance<AppData>.Instance.Score > PlayerPrefs.GetInt("high"))
        {
            highscoreneedschange = true;
        }

        Debug.Log("Asdasdasd");

        // With no bonus points to add, the bar hides and game over shows at once.
        if (advanced == 0)
        {
            gameObject.SetActive(false);
            increased = true;
            UIController.ShowGameOver();
            yield return true;
        }
        else
        {
            // The tiny wait still yields, so the count is spread over several frames rather than
            // done in one.
            float interval = 0.0001f;
            int points = PlayerPrefs.GetInt("totalpoints");
            for (int i = 0; i < advanced; i++)
            {
                yield return new WaitForSeconds(interval);
                
                SingletonInstance<AppData>.Instance.Score++;
                points++;
                pointsLCD.text = points.ToString();
                scoreLCD.text = SingletonInstance<AppData>.Instance.Score.ToString();
                if (highscoreneedschange)
                {
                    highScoreLCD.text = SingletonInstance<AppData>.Instance.Score.ToString();
                }
            }

            // The final score, total points and any new high score are stored only after the count
            // finishes.
            PlayerPrefs.SetInt("lastpoints", SingletonInstance<AppData>.Instance.Score);
            SingletonInstance<AppData>.Instance.Points = points;
            if (SingletonInstance<AppData>.Instance.Score > SingletonInstance<AppData>.Instance.Highscore)
            {
                SingletonInstance<AppData>.Instance.Highscore = SingletonInstance<AppData>.Instance.Score;
            }

            yield return new WaitForSeconds(0.25f);
            gameObject.SetActive(false);
            increased = true;
            UIController.ShowGameOver();
        }
    }

    void OnGUI()
    {
        // The bar settles at 19% of screen height (15% at exactly 1080x1440), measured to its
        // bottom; for example, with a 1152 height and a 100-pixel bar it stops at y = 218.88 - 100
        // = 118.88.
        var yOffset=19f;
        if (Screen.width == 1080 && Screen.height == 1440)
        {
            yOffset = 15f;
        }
        try
        {
            Debug.Log(m_parentRect.y);
            
            // OnGUI can run more than once per frame, so each phase step happens per call, not per
            // frame.
            if (m_goDown)
            {
                
                m_parentRect.y += m_animateSpeed;
                if (m_parentRect.y >= m_parentRect.height * yOffset / 100 - m_bonusTexture.height * m_scrRatio)
                {
                    m_parentRect.y = Screen.height * yOffset / 100 - m_bonusTexture.height * m_scrRatio;
                    m_goDown = false;
                    m_disappear = false;
                    m_oldTime = Time.realtimeSinceStartup;
                }
            }

            // Disappearing moves the group down and right while shrinking it by a fifth each call.
            // Once y passes the bar height, the coroutine starts, and coroutineStarted stops this
            // block from running again.
            if (m_disappear && !coroutineStarted)
            {
                
                m_parentRect.y += m_animateSpeed;
                m_parentRect.x += 2 * m_animateSpeed + 2;
                m_parentRect.width = m_parentRect.width * 4 / 5;
                m_parentRect.height = m_parentRect.height * 4 / 5 - 20;
                if (m_parentRect.y >= m_bonusTexture.height * m_scrRatio)
                {
                    m_parentRect.y = Screen.height * yOffset / 100 - m_bonusTexture.height * m_scrRatio;
                    m_disappear = false;
                    m_goDown = false;
                    StartCoroutine("AddAdvancedPoints", 1f);
                    coroutineStarted = true;
                }
            }

            // After the bar has settled for more than m_timeVisible (3) seconds of real time, the
            // disappear phase begins.
            if (!m_goDown && !m_disappear && m_parentRect.y > -m_bonusTexture.height &&
                Time.realtimeSinceStartup - m_oldTime > m_timeVisible)
            {
                m_oldTime = Time.realtimeSinceStartup;
                m_disappear = true;
                m_goDown = false;
            }
            // A depth of -1 draws this bar above GUI at the default depth of 0.
            GUI.depth = -1;
            GUI.BeginGroup(m_parentRect);
            GUI.DrawTexture(m_barRect, m_bonusTexture);
            int bonusPercentage = PlayerPrefs.GetInt("BonusPercentage", 0);
            string blank = "          ";
            if (Screen.width == 1080 && Screen.height == 1440)
            {
                blank = "  ";
            }
            // The text uses the same formula as AddAdvancedPoints; for example, 3% of 250 reads
            // "3% - 7 Score" after the padding.
            m_textForDisplay = blank + bonusPercentage + "% - " +
                               (SingletonInstance<AppData>.Instance.Score * bonusPercentage / 100) + " Score";
            GUI.Label(m_textRect, m_textForDisplay, m_textStyle);
            GUI.EndGroup();
        }
        catch
        {
        }
    }
}
