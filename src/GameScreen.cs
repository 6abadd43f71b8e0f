/*
 * Drives the in-game HUD. Callers push in the score, kill count, survival time and cooldown fills,
 * and the screen also shows brief ability feedback and kill notices. A screenshot capture hides
 * the four canvas groups and the capture button, waits for CaptureScreenshot's coroutine, restores
 * the groups, plays the flash animation with the new texture, and re-enables the button one second
 * later. m_ScreenshotInProgress is shared by the click handler, the capture coroutine and
 * ShowScreen, so only one capture runs at a time.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameScreen : UIScreen
{
    [Header("Controls")]
    public GameObject AttackButtonObject;
    public GameObject DynamicAnalogObject;
    public GameObject AnalogObject;
    public GameObject WebShealthPanel;

    [Header("Screenshot")]
    public TakeScreenshotButton TakeScreenshotButton;
    public Animator ScreenshotAnim;
    public RectTransform ScreenshotHolderRect;
    public RawImage ScreenshotImage;
    /// <summary>
    /// Stays true for the whole capture, including the one-second wait after it, so clicks during
    /// that time start nothing.
    /// </summary>
    private bool m_ScreenshotInProgress;

    [Header("Canvas Groups")]
    public CanvasGroup ControlsCanvasGroup;
    public CanvasGroup StatsCanvasGroup;
    public CanvasGroup LeaderboardCanvasGroup;
    public CanvasGroup NotifiersCanvasGroup;

    public CanvasGroup KilledNotifierCanvasGroup;
    public Text KilledNotifierText;
    public GameObject AbilityFeedback;
    public GameObject AbilityWebFeedback;
    private RectTransform m_RootCanvasRect;

    [SerializeField]
    private TextMeshProUGUI m_ScoreText;
    [SerializeField]
    private TextMeshProUGUI m_KillCountText;
    [SerializeField]
    private Text m_MissileCountText;
    public TextMeshProUGUI CurrentSurviveTime;

    public CoolDownButton AbilityButton;
    public CoolDownMultifunctionalButton AttackButton;

    /// <summary>
    /// Last applied dead-zone state, so DeadZone is only toggled when the requested state differs.
    /// </summary>
    private bool m_DeadZoneStatus;
    public GameObject DeadZone;

    [SerializeField]
    private Image webBarImage;

    /// <summary>
    /// One cached one-second wait, reused by every capture instead of allocating a new one each
    /// time.
    /// </summary>
    WaitForSeconds wf1s = new WaitForSeconds(1);
    
    private void Awake()
    {
        // Sizes come from the root canvas, not this canvas, so a nested canvas still sees the full
        // screen height.
        m_RootCanvasRect = GetComponent<Canvas>().rootCanvas.GetComponent<RectTransform>();

        int height = (int)m_RootCanvasRect.sizeDelta.y;
        // Integer division then multiplication rounds the height down to a multiple of 5, and that
        // becomes the width. For example, a height of 1082 gives 216 * 5 = 1080, so the holder is
        // 1080 x 1082.
        int width = (height / 5) * 5;

        ScreenshotHolderRect.sizeDelta = new Vector2(width, height);

        TakeScreenshotButton.OnButtonClicked += Handle_TakeScreenshotButtonClick;
        WebGlConfigurations();
    }
    
    private void Start()
    {
        // The Player is read once, here, so ability clicks go to whichever player GameManager held
        // at Start.
        AbilityButton.OnClick += GameManager.Instance.Player.UseStealthAbility;

        AbilityButton.OnUnavailable += AbilityButton_OnUnavailable;
    }

    public void SetDangerZoneStatus(bool isActive)
    {
        if (isActive != m_DeadZoneStatus)
        {
            DeadZone.SetActive(isActive);
            m_DeadZoneStatus = isActive;
        }
    }

    /// <summary>
    /// Every entry resets the screenshot lock and what a capture hides, feedback and text scales,
    /// so a capture or tween cut off by leaving the screen cannot leave the HUD hidden or a label
    /// enlarged.
    /// </summary>
    protected override void ShowScreen()
    {
        m_ScreenshotInProgress = false;
        ControlsCanvasGroup.alpha = 1;
        StatsCanvasGroup.alpha = 1;
        LeaderboardCanvasGroup.alpha = 1;
        NotifiersCanvasGroup.alpha = 1;
        TakeScreenshotButton.gameObject.SetActive(true);
        AbilityFeedback.SetActive(false);
        AbilityWebFeedback.SetActive(false);
        DynamicAnalogObject.SetActive(false);
        AttackButtonObject.SetActive(true);
        AnalogObject.SetActive(true);
        KilledNotifierCanvasGroup.alpha = 0;
        m_ScoreText.transform.localScale = Utilities.v3_one;
        m_KillCountText.transform.localScale = Utilities.v3_one;
    }

    public void SetScoreText(int score)
    {
        m_ScoreText.text = score.ToString();

        // A new pulse starts only if no tween is playing on the transform, so rapid updates don't
        // stack scales. A pulse grows to 1.25 over 0.25 s and yoyos back, 0.5 s in all. A score of
        // 0 never pulses.
        if (score > 0 && !DOTween.IsTweening(m_ScoreText.transform, true))
            m_ScoreText.transform.DOScale(Utilities.v3_one * 1.25f, 0.25f).SetLoops(2, LoopType.Yoyo);
    }

    public void SetKillCountText(int killCount)
    {
        m_KillCountText.text = killCount.ToString();

        if (killCount > 0 && !DOTween.IsTweening(m_KillCountText.transform, true))
            m_KillCountText.transform.DOScale(Utilities.v3_one * 1.25f, 0.25f).SetLoops(2, LoopType.Yoyo);
    }

    public void SetCurrentSurviveTime(float time)
    {
        // The "0" format rounds to whole seconds, so 12.6 shows as "13".
        CurrentSurviveTime.text = time.ToString("0");
    }

    public void SetAbilityButtonValue(float value)
    {
        AbilityButton.SetFill(value);
    }

    public void SetAttackButtonValue(float value)
    {
        AttackButton.SetFill(value);
    }

    private void AbilityButton_OnUnavailable()
    {
        // Checking both objects means a repeated press within the second doesn't queue another
        // hide.
        if (!AbilityFeedback.activeSelf && !AbilityWebFeedback.activeSelf)
        {
            AbilityFeedback.SetActive(true);
            AbilityWebFeedback.SetActive(true);
            Invoke(nameof(HideAbilityFeedback), 1);
        }
    }

    private void HideAbilityFeedback()
    {
        AbilityFeedback.SetActive(false);
        AbilityWebFeedback.SetActive(false);
    }

    private void Handle_TakeScreenshotButtonClick()
    {
        if (!m_ScreenshotInProgress)
        {
            StartCoroutine(TakeScreenshot());
        }
    }

    public void ShowKilledText(string name)
    {
        // Wraps the name in double quotes, so Bob shows as "Bob".
        KilledNotifierText.text = string.Format("\"{0}\"", name);
        // Fades the notice in to alpha 1 over one second. ShowScreen sets it back to 0 on the next
        // entry.
        DOTween.To(() => KilledNotifierCanvasGroup.alpha, x => KilledNotifierCanvasGroup.alpha = x, 1, 1);
    }

    public IEnumerator TakeScreenshot()
    {
        m_ScreenshotInProgress = true;

        ControlsCanvasGroup.alpha = 0;
        StatsCanvasGroup.alpha = 0;
        LeaderboardCanvasGroup.alpha = 0;
        NotifiersCanvasGroup.alpha = 0;

        TakeScreenshotButton.gameObject.SetActive(false);

        // Yielding on the nested coroutine keeps the HUD hidden until the capture has fully
        // finished.
        yield return StartCoroutine(CaptureScreenshot.instance.TakeScreenshotCoroutine());
        
        ControlsCanvasGroup.alpha = 1;
        StatsCanvasGroup.alpha = 1;
        LeaderboardCanvasGroup.alpha = 1;
        NotifiersCanvasGroup.alpha = 1;

        // Restarts the animation from time 0 on layer 0, so back-to-back captures replay it from
        // the start.
        ScreenshotAnim.Play("TakeScreenshot", 0, 0);
        ScreenshotImage.texture = CaptureScreenshot.instance.ScreenshotTexture;
        // The button stays hidden and the lock stays held for another second while the animation
        // plays.
        yield return wf1s;

        TakeScreenshotButton.gameObject.SetActive(true);
        m_ScreenshotInProgress = false;
    }

    private void WebglAbilityFill(float val)
    {
        webBarImage.fillAmount = Mathf.Clamp01(val);
    }

    private void WebGlConfigurations()
    {
    }
}
