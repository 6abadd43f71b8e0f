/*
 * Offers a skin in exchange for watching rewarded video ads. Each skin keeps its own ad counter
 * and countdown start time in PlayerPrefs, keyed by its index. ShowScreen fills in the skin and
 * enables the popup, OnEnable picks the countdown, watch-ad or no-video layout, and Update both
 * ticks the countdown and reacts once an ad started here has closed. A completed ad raises the
 * counter and lets SkinCollection decide whether the skin is now earned; if so, it opens the
 * congratulations screen.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class RewardedSkinPopup : MonoBehaviour
{
    public Animator Animator;
    [SerializeField] private CanvasGroup m_CanvasGroup;

    public Image SkinImage;
    public TextMeshProUGUI SkinNameText;

    public TextMeshProUGUI ConditionRemainingText;
    
    public GameObject NoVideoMessage;
    public GameObject CountDownMessage;
    public TextMeshProUGUI CountDownMessageText;
    
    public Button WatchAdButton;
    public Image WatchAdButtonVisual;


    public Button CloseButton;

    private bool m_IsCountDownActive;

    private bool m_CanShowRewardedAd;

    private int     m_SkinIndex;
    private int     m_SkinLimit;
    private double  m_TimeLimit;
    private string  m_SkinName;

    private DateTime m_TempDate;

    /// <summary>
    /// "None" marks that no countdown is running. Any other value is the UTC time, as text, of the
    /// first successful ad in the current window.
    /// </summary>
    public string RewardedSkinCountdown
    {
        get { return PlayerPrefs.GetString("RewardedSkinCountdown" + m_SkinIndex, "None"); }
        set { PlayerPrefs.SetString("RewardedSkinCountdown" + m_SkinIndex, value); }
    }

    /// <summary>
    /// Number of completed ads counted for this skin, shown against m_SkinLimit; for example, 2 of
    /// 5 appears as (2/5).
    /// </summary>
    public int RewardedSkinCounter
    {
        get { return PlayerPrefs.GetInt("RewardedSkinCounter" + m_SkinIndex, 0); }
        set { PlayerPrefs.SetInt("RewardedSkinCounter" + m_SkinIndex, value); }
    }

    private void Awake()
    {
        WatchAdButtonVisual.sprite = GameManager.Instance.GetButtonSprite(GameManager.UiButtonPlaces.RewardedPopup);

        CloseButton.onClick.AddListener(SoundManager.instance.BtnClick);
        WatchAdButton.onClick.AddListener(SoundManager.instance.BtnClick);

        CloseButton.onClick.AddListener(() =>
        {
            HidePopup();
        });

        // The flags are reset before loading so that Update handles only the result of this ad.
        // The first two callbacks set adClosed and the third sets adCompleted.
        WatchAdButton.onClick.AddListener(() =>
        {
            adPlayed = true;
            adClosed = false;
            adCompleted = false;

            ToutiaoAd.LoadVideo(ToutiaoAd.AdCode.WATCH, new AndroidVideoCallback(() => adClosed = true, () => adClosed = true, () => adCompleted = true));
        });
    }

    bool adPlayed;
    bool adClosed;
    bool adCompleted;

    private void OnEnable()
    {
        m_CanShowRewardedAd = CanShowRewardedAd();

        if (RewardedSkinCountdown != "None")
        {
            // 倒计时正在进行
            m_TempDate = Convert.ToDateTime(RewardedSkinCountdown);
            CountDownMessage.SetActive(true);
            NoVideoMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(false);
            m_IsCountDownActive = true;
        }
        else if (m_CanShowRewardedAd)
        {
            // 显示观看广告按钮
            CountDownMessage.SetActive(false);
            NoVideoMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(true);
            m_IsCountDownActive = false;
        }
        else
        {
            // 显示请求视频的信息
            NoVideoMessage.SetActive(true);
            CountDownMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(false);
            m_IsCountDownActive = false;
        }
    }

    private void OnDisable()
    {
        NoVideoMessage.SetActive(false);
        CountDownMessage.SetActive(false);
        WatchAdButton.gameObject.SetActive(false);
        m_IsCountDownActive = false;
    }

    public void ShowScreen(SkinItem skinItem)
    {
        // 初始化页面
        SkinImage.sprite    = skinItem.SkinSettings.GetSkinData().SkinSprite;

        string mappedName = string.Empty;
        // Falls back to the raw skin name when the mapper has no display name for it.
        if (!SkinCollection.Instance.skinFileNameMapper.TryGetValue(skinItem.SkinSettings.GetSkinData().SkinName, out mappedName))
        {
            mappedName = skinItem.SkinSettings.GetSkinData().SkinName;
        }

        SkinNameText.text = mappedName;

        // These must be set before SetActive below, because enabling the object runs OnEnable,
        // which reads the PlayerPrefs keys built from m_SkinIndex.
        m_SkinIndex         = skinItem.skinIndex;
        m_SkinLimit         = skinItem.SkinSettings.Limit;
        m_TimeLimit         = skinItem.SkinSettings.WatchAgainHourLimit;
        m_SkinName          = skinItem.SkinSettings.name;
        ConditionRemainingText.text = "观看视频广告\n获取这个皮肤?" + "\n" + "(" + RewardedSkinCounter + "/" + m_SkinLimit + ")";

        gameObject.SetActive(true);
        Animator.Play("Show", -1, 0);
    }

    void Update()
    {
        if (m_IsCountDownActive)
        {
            // 在倒计时中
            if (DateTime.Compare(Convert.ToDateTime(RewardedSkinCountdown).AddHours(m_TimeLimit), DateTime.UtcNow) > 0)
            {
                // 计算剩余时间
                CountDownMessageText.text = new DateTime((m_TempDate.AddHours(m_TimeLimit) - DateTime.UtcNow).Ticks).ToString("HH:mm:ss");
            }
            else
            {
                // 倒计时结束 刷新页面
                m_IsCountDownActive = false;
                // Only the countdown is cleared, not the counter.
                RewardedSkinCountdown = "None";
                // Once the countdown ends, the layout is rebuilt from CanShowRewardedAd, giving
                // either the watch-ad button or the no-video message.
                m_CanShowRewardedAd = CanShowRewardedAd();
                NoVideoMessage.SetActive(!m_CanShowRewardedAd);
                CountDownMessage.SetActive(false);
                WatchAdButton.gameObject.SetActive(m_CanShowRewardedAd);
            }
        }

        // The ad result is polled here rather than handled in the callbacks. Clearing adPlayed
        // afterwards makes sure each ad's result is handled only once, and an ad that closes
        // without completing just hides the popup.
        if(adPlayed && adClosed)
        {
            if(adCompleted)
            {
                DataManager.RewardedAdCount++;
                AdSucceed();
            }
            else
            {
                HidePopup();
            }

            adPlayed = false;
        }
    }


    private bool CanShowRewardedAd()
    {
        return true;
    }

    private void AddCountdown4RewardedSkin()
    {
        // 倒计时刚开启
        if (RewardedSkinCountdown.Equals("None"))
        {
            RewardedSkinCountdown = DateTime.UtcNow.ToString();
        }

        // 计数 +1
        RewardedSkinCounter++;
    }

    private void HidePopup()
    {
        gameObject.SetActive(false);
    }

    private void AdSucceed()
    {
        AddCountdown4RewardedSkin();
        ConditionRemainingText.text = "观看视频广告\n获取这个皮肤?" + "\n" + "(" + RewardedSkinCounter + "/" + m_SkinLimit + ")";

        // Check4RewardedSkin gets the updated counter. If IndexList then holds any entry, the
        // popup closes and the congratulations screen, which reads that list, opens.
        SkinCollection.Instance.Check4RewardedSkin(SkinCondition.WatchAd, RewardedSkinCounter);
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            gameObject.SetActive(false);
            UIScreenController.Instance.OpenCongratsScreen();
        }

        // Every success leaves a countdown set, so after a rewarded ad the watch button stays
        // hidden until m_TimeLimit hours have passed.
        if (!RewardedSkinCountdown.Equals("None"))
        {
            m_TempDate = Convert.ToDateTime(RewardedSkinCountdown);
            CountDownMessage.SetActive(true);
            NoVideoMessage.SetActive(false);
            WatchAdButton.gameObject.SetActive(false);
            m_IsCountDownActive = true;
        }
    }
}
