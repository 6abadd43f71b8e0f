/*
 * Main menu. It shows best and last stats, wires buttons to play, tutorial, rate and skin actions,
 * and keeps the player name and vibration setting in GameManager. The "start stronger" button
 * requests a rewarded video through ToutiaoAd, whose delegates only set flags. Update reads those
 * flags later and starts a game with extra missiles only when the video was completed. Name edits
 * pass through a sensitive-word filter, and Update writes the filtered name back into the field. A
 * banner is loaded on show and hidden on hide.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuScreen : UIScreen
{
    public RectTransform ScreenContainer;

    public TextMeshProUGUI BestKillText;
    public TextMeshProUGUI BestScoreText;
    public TextMeshProUGUI BestSurviveTimeText;

    public TextMeshProUGUI LastKillText;
    public TextMeshProUGUI LastScoreText;
    public TextMeshProUGUI LastSurviveTimeText;
    [SerializeField]
    private Button m_PlayButton;
    [SerializeField]
    private GameObject m_StartStrongerArea;
    [SerializeField]
    private Button m_PlayStrongerButton;
    public Image StartStrongerButtonVisual;
    [SerializeField]
    private Button m_SmallPlayButton;

    [SerializeField]
    private Button m_TutorialButton;

    [SerializeField]
    private Button m_RateButton;
    [SerializeField]
    private Button m_ShareButton;
    [SerializeField]
    private Button m_LeaderboardButton;
    [SerializeField]
    private Button m_SkinsButton;
    [SerializeField]
    private Button m_RestoreIAPButton;
    [SerializeField]
    private Button m_NoAdsButton;
    [SerializeField]
    private Toggle m_VibrationToggle;
    [SerializeField]
    private InputField m_NameInput;
    public TextMeshProUGUI StartStrongerExtraText;

    [SerializeField]
    private GameObject m_SocialMediaButtons;
    [SerializeField]
    private GameObject m_GameTitle;

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    private string interstitialAdId;
    private string rewardedAdId;

    private int intCurrentSessionIndex;
    private int intWaitSessionInterval;

    private bool sensitiveWordPresented;

    private bool adPlayed;
    private bool adClosed;
    private bool adCompleted;
    string rewardedTag = "BigButton"; 
    private void Awake()
    {
        intCurrentSessionIndex = -1;
    }

    private void Start()
    {
        StartStrongerButtonVisual.sprite = GameManager.Instance.GetButtonSprite(GameManager.UiButtonPlaces.StartStronger);
        // The toggle is inverted: isOn means vibration off. The listener below keeps the same
        // inversion when writing back.
        m_VibrationToggle.isOn = !GameManager.Instance.Vibration;

        m_PlayButton.onClick.AddListener(Handle_PlayButton);
        m_SmallPlayButton.onClick.AddListener(Handle_PlayButton);
        m_TutorialButton.onClick.AddListener(Handle_TutorialButton);
        m_RateButton.onClick.AddListener(Handle_RateButton);
        m_ShareButton.onClick.AddListener(Handle_ShareButton);
        m_LeaderboardButton.onClick.AddListener(Handle_LeaderboardButton);
        m_SkinsButton.onClick.AddListener(Handle_SkinsButton);

        m_PlayButton.onClick.AddListener(SoundManager.instance.BtnStart);
        m_PlayStrongerButton.onClick.AddListener(SoundManager.instance.BtnStart);
        m_SmallPlayButton.onClick.AddListener(SoundManager.instance.BtnClick);
        m_TutorialButton.onClick.AddListener(SoundManager.instance.BtnClick);
        m_RateButton.onClick.AddListener(SoundManager.instance.BtnClick);
        m_ShareButton.onClick.AddListener(SoundManager.instance.BtnClick);
        m_LeaderboardButton.onClick.AddListener(SoundManager.instance.BtnClick);
        m_SkinsButton.onClick.AddListener(SoundManager.instance.BtnClick);
        

        m_NameInput.onValueChanged.AddListener(Handle_NameInputValueChange);
        // This is assigned after the listener is attached, so the stored name also passes through
        // the sensitive-word handler.
        m_NameInput.text = GameManager.Instance.PlayerName;

        m_VibrationToggle.onValueChanged.AddListener((bool isOn) =>
        {
            GameManager.Instance.Vibration = !isOn;
        });

        // The rate button stays hidden once the rate popup reports it has been shown.
        if (UIScreenController.Instance.RatePopup.RateStatus == RatePopup.RatePopupStatus.Showed)
        {
            m_RateButton.gameObject.SetActive(false);
        }

        m_PlayStrongerButton.onClick.AddListener(() => Handle_StartStronger());
        
        m_NoAdsButton.onClick.AddListener(() => NoAdsPurchases());

        // Shows a plus sign, the configured extra missile count and a fixed label, so a count of 3
        // starts with "+3".
        StartStrongerExtraText.text = string.Format("+{0} 导弹", GameManager.Instance.Values.ShipExtraMissileCount);

        m_RestoreIAPButton.gameObject.SetActive(false);

        // On devices without vibration, the toggle is hidden and the setting is forced off,
        // overriding the saved value.
        if (!SystemInfo.supportsVibration)
        {
            m_VibrationToggle.gameObject.SetActive(false);
            GameManager.Instance.Vibration = false;
        }
    }

    private void Update()
    {
        if (sensitiveWordPresented)
        {
            // Writing the filtered name back fires the handler again with text that no longer
            // differs after filtering, so the flag is not raised a second time.
            m_NameInput.text = GameManager.Instance.PlayerName;
            sensitiveWordPresented = false;
        }

        // adPlayed marks a request made from this screen, and adClosed is set by either close
        // delegate. Resetting adPlayed makes this run once per request. An uncompleted video
        // leaves the player on the menu.
        if (adPlayed && adClosed)
        {
            if (adCompleted)
            {
                DataManager.TotalPlayCount++;
                DataManager.TotalStartStrongerCount++;
                // The third argument is the extra missile count; the plain play path passes 0.
                GameManager.Instance.StartGame(false, null, GameManager.Instance.Values.ShipExtraMissileCount);
            }
            adPlayed = false;
        }
    }

    protected override void ShowScreen()
    {
        base.ShowScreen();

        m_CanvasGroup.interactable = true;
        SetPlayerStats();

        // Always true here, so the stronger area shows and the plain play button is hidden.
        SetPlayButtonArea(true);

        ToutiaoAd.LoadBanner();
    }

    private void HandleSessionChange()
    {

    }

    protected override void HideScreen()
    {
        ToutiaoAd.HideBanner();
    }

    private bool CanShowAd(float gameLength)
    {
        return false;
    }

    IEnumerator WaitForAd()
    {
        m_CanvasGroup.interactable = false;
        yield return new WaitForSecondsRealtime(3f);
        m_CanvasGroup.interactable = true;
    }

    private void SetPlayButtonArea(bool canShowRewarded)
    {
        if (canShowRewarded)
        {
            m_StartStrongerArea.SetActive(true);
            m_PlayButton.gameObject.SetActive(false);
        }
        else
        {
            m_StartStrongerArea.SetActive(false);
            m_PlayButton.gameObject.SetActive(true);
        }
    }

    private void SetPlayerStats()
    {
        BestKillText.text = ScoreManager.BestKill.ToString();
        BestScoreText.text = ScoreManager.BestScore.ToString();
        BestSurviveTimeText.text = ScoreManager.BestSurviveTime.ToString();

        LastKillText.text = ScoreManager.LastKill.ToString();
        LastScoreText.text = ScoreManager.LastScore.ToString();
        LastSurviveTimeText.text = ScoreManager.LastSurviveTime.ToString();
    }

    private void Handle_PlayButton()
    {
        // The play counter is bumped before the game starts. The public StartGame below does not
        // count the play.
        DataManager.TotalPlayCount++;
        GameManager.Instance.StartGame(false, null, 0);
    }

    public void StartGame()
    {
        GameManager.Instance.StartGame(false, null, 0);
    }


    public void RestorePurchases()
    {
    }

    public void NoAdsPurchases()
    {
    }


    private void Handle_StartStronger()
    {
        // Flags are cleared before the request, so a close or completion left over from an earlier
        // video cannot start a game.
        adPlayed = true;
        adClosed = false;
        adCompleted = false;

        // The first two delegates mark the video closed and the third marks it completed. Update
        // starts a game only when it sees closed with completed.
        ToutiaoAd.LoadVideo(ToutiaoAd.AdCode.STRONGER, new AndroidVideoCallback(() =>
        {
            adClosed = true;
        }, () =>
        {
            adClosed = true;
        }, () =>
        {
            adCompleted = true;
        }));
    }

    public void Handle_TutorialButton()
    {
        UIScreenController.Instance.TutorialPopup.ShowPopup();
    }
    

    private void Handle_RateButton()
    {
        // Hidden at once, matching Start, which hides it when the popup has already been shown.
        m_RateButton.gameObject.SetActive(false);
        UIScreenController.Instance.RatePopup.OpenRatePage();
    }

    private void Handle_ShareButton()
    {
    }

    private void Handle_LeaderboardButton()
    {
    }

    private void Handle_SkinsButton()
    {
        UIScreenController.Instance.OpenSkinScreen();
    }

    private void Handle_NameInputValueChange(string value)
    {
        // The name is always stored filtered. When filtering changed it, the flag tells Update to
        // show the filtered text in the field.
        string testedName = Utils.instance.ReplaceSensitiveWords(value);
        if (!value.Equals(testedName))
            sensitiveWordPresented = true;
        GameManager.Instance.PlayerName = testedName;
    }
}
