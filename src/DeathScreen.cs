/*
 * Fills the end-of-run screen with the player's skin and the last score, kill count and survival
 * time. The screen is left through the close button or, under a forced-video config, by turns
 * through a timed close or a forced video ad. Leaving goes to the screenshot screen if the game
 * recorded one, and otherwise to the menu.
 */
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DeathScreen : UIScreen
{
    [SerializeField] private Image m_SkinImage;
    [SerializeField] private TextMeshProUGUI m_ScoreText;
    [SerializeField] private TextMeshProUGUI m_KillText;
    [SerializeField] private TextMeshProUGUI m_SurviveTimeText;

    public Animator Animator;
    public Button CloseButton;

    private bool shouldShowAd;
    private bool adClosed;

    /// <summary>
    /// Created once and reused by each WaitAndClose run.
    /// </summary>
    private readonly WaitForSeconds m_WaitTime = new WaitForSeconds(2.5f);

    private void Awake()
    {
        CloseButton.onClick.AddListener(SoundManager.instance.BtnClick);
        CloseButton.onClick.AddListener(Handle_CloseButtonClick);
    }

    private void Update()
    {
        if(adClosed)
        {
        }
    }

    protected override void ShowScreen()
    {
        base.ShowScreen();
        Animator.Play("Show", -1, 0);

        m_SkinImage.sprite = GameManager.Instance.Player.SkinData.SkinSprite;
        m_ScoreText.text = ScoreManager.LastScore.ToString();
        m_KillText.text = ScoreManager.LastKill.ToString();
        m_SurviveTimeText.text = ScoreManager.LastSurviveTime.ToString();

        if (ConfigCenter.instance.GetConfig().forceVideo)
        {
            // shouldShowAd starts false, so the first forced-video show takes the timed close and
            // sets the flag. The next show loads the video, whose third callback clears the flag
            // again.
            if (shouldShowAd)
            {
                ToutiaoAd.LoadVideo(ToutiaoAd.AdCode.FORCE, new AndroidVideoCallback(() => adClosed = true, () => adClosed = true, () => shouldShowAd = false));
            }
            else
            {
                StartCoroutine(WaitAndClose());

                shouldShowAd = true;
            }
        }
    }

    private void Handle_CloseButtonClick()
    {
        if (GameManager.Instance.ScreenshotTaken)
        {
            UIScreenController.Instance.OpenScreenshotScreen();
        }
        else
        {
            UIScreenController.Instance.OpenMenuScreen();
        }
    }

    private IEnumerator WaitAndClose()
    {
        yield return m_WaitTime;
        Handle_CloseButtonClick();
    }
}
