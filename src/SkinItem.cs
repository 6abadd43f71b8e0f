/*
 * Drives one card of the skin menu. It reads its SkinSettings from the shared SkinStore by
 * skinIndex, shows the sprite and name, and sets up the buttons for its skin type:
 * multiple-variant, condition or platform. Initialize runs SetData and then AssignButtons, only
 * once. OnEnable later refreshes condition and platform cards from the settings stored by SetData.
 * The unlock state persists in PlayerPrefs under the skin's asset name, and selection goes out
 * through the static OnSkinItemSelected event, which SkinCollection answers with DeselectItem and
 * SelectItem.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class SkinItem : MonoBehaviour
{
    /** FIELDS **/
    private SkinType skinType;

    /// <summary>
    /// Set in SetData from SkinStore.skins[skinIndex]; the type checks in OnEnable and
    /// AssignButtons read it.
    /// </summary>
    [HideInInspector]
    SkinSettings m_SkinSettings;

    [Header("Skin Item")]
    public TextMeshProUGUI          itemName;
    public Button                   selectButton;
    public Image                    itemImage;
    public Image                    itemShadowImage;
    public Sprite                   defaultSkinBackSprite;
    public Sprite                   SelectedSkinBackSprite;
    public GameObject               lockImage;
    [HideInInspector]
    public double                   timeLimit;
    public GameObject               selectedPanel;
    public GameObject               unlockedInfoPanel;
    /// <summary>
    /// Index into SkinStore.skins and, through SkinCollection, into its skinItems array; it is also
    /// the value sent with the select event.
    /// </summary>
    public int                      skinIndex;
    /// <summary>
    /// When set, SetData shows newBanner as long as SkinStoreManager.SkinMenuCheck is false.
    /// </summary>
    public bool                     isNew;
    /// <summary>
    /// When set, AssignButtons shifts the parent container through SetScreenPosition as long as
    /// SkinMenuCheck is false.
    /// </summary>
    public bool                     showFirstScreen;
    public GameObject               newBanner;

    private bool initialized;

    [Header("Multiple Skin Item")]
    public GameObject MultipleSkinButtons;
    public Button nextButton;
    public Button prevButton;
    /// <summary>
    /// Five swatches; SetColorPickerColors writes slots 0 to 4, with slot 2 showing the current
    /// variant.
    /// </summary>
    public Image[] MultipleSkinColors;
    /// <summary>
    /// Current position in MultipleSkinData; it starts at 0, and the next and previous buttons wrap
    /// it.
    /// </summary>
    private int multipleIndex;
    private int multipleSkinCount;
    private SkinPlatform platform;

    [Header("Platform Skin Item")]
    public Button platformButton;
    public Image platformButtonImage;
    public TextMeshProUGUI platformButtonText;
    public Sprite[] platformButtonSprites;
    public GameObject PlatformInfoArea;
    public TextMeshProUGUI PlatformInfoText;
    /// <summary>
    /// Static callback that FireIsOpen invokes with a platform.
    /// </summary>
    public static Action<SkinPlatform> isOpen;

    private SkinCondition condition;

    [Header("Condition Skin Item")]
    public TextMeshProUGUI conditionText;
    public TextMeshProUGUI conditionRemaining;
    public GameObject conditionArea;

    /** RewardedFeature **/
    public Button WatchAdButton;
    public Image WatchAdButtonVisual;
    public RewardedSkinPopup RewardedSkinPopup;

    /** Try New Skins **/
    public bool isTry;
    public Button TryButton;
    public Image TryButtonVisual;
    public TrySkinPopup TrySkinPopup;

    /** Only when user is on MOBILE Platform **/
    public GameObject onlyInMobile;
    public Button googlePlayButton;
    public Button appStoreButton;

    /** HIDE IN INSPECTOR **/
    private int limit;

    /** EVENTS **/
    public static event SkinItemAction OnSkinItemSelected;

    /** METHODS **/
    public void FireItemSelectEvent()
    {
        // Invoking a delegate with no subscribers throws a NullReferenceException, hence the
        // check.
        if (OnSkinItemSelected != null)
        {
            OnSkinItemSelected(skinIndex);
        }
    }

    /// <summary>
    /// PlayerPrefs key built from the skin asset name; for example, an asset named Fish gives
    /// "Skin_Fish", so assets with the same name share one unlock state.
    /// </summary>
    protected string openedTag => $"Skin_{SkinStoreManager.Instance.SkinStore.skins[skinIndex].name}";

    public bool Opened
    {
        // PlayerPrefs has no bool type, so the state is stored as 1 or 0, and a missing key reads
        // as locked.
        get { return PlayerPrefs.GetInt(openedTag, 0) == 1; }
        set { PlayerPrefs.SetInt(openedTag, value ? 1 : 0); }
    }

    public SkinType SkinType
    {
        get { return skinType; }
    }

    /// <summary>
    /// Computed from SkinStoreManager on each read, so it follows the latest selection without its
    /// own field.
    /// </summary>
    public bool selected
    {
        get
        {
            return SkinStoreManager.Instance.SelectedSkinIndex == skinIndex;
        }
    }

    public SkinSettings SkinSettings => m_SkinSettings;

    private Vector2 v2PosX = new Vector2(1, 0);

    /// <summary>
    /// This method initializes a skin item from datas that was come from database.
    /// </summary>
    public void Initialize()
    {
        // Listeners are added in SetData and AssignButtons, and a second run would stack duplicate
        // handlers.
        if (!initialized)
        {
            initialized = true;
            SetData();
            AssignButtons();
        }
        
    }

    /// <summary>
    /// This method initializes a skin item from datas that was come from database.
    /// </summary>
    protected virtual void SetData()
    {
        // The cached skinType feeds the SkinType property and the multiple-skin checks in
        // SelectItem and DeselectItem.
        m_SkinSettings = SkinStoreManager.Instance.SkinStore.skins[skinIndex];
        skinType = m_SkinSettings.SkinType;

        if (SkinStoreManager.Instance.SkinStore.skins[skinIndex].SkinType == SkinType.MultipleSkin)
        {
            // We assign 0-index sprite because we have not assign any skin data sprite yet.
            itemImage.sprite = m_SkinSettings.MultipleSkinData[0].SkinSprite;
            itemShadowImage.sprite = m_SkinSettings.MultipleSkinData[0].SkinSprite;
        }
        else
        {
            itemImage.sprite = m_SkinSettings.SkinData.SkinSprite;
            itemShadowImage.sprite = m_SkinSettings.SkinData.SkinSprite;
        }
            
        // Falls back to the asset name when SkinCollection's name map has no entry.
        itemName.text = SkinCollection.Instance.GetMappedSkinName(m_SkinSettings.name);
        timeLimit = m_SkinSettings.WatchAgainHourLimit;

        // The sound listener is added before the select listener, so the click sound plays first.
        selectButton.onClick.AddListener(SoundManager.instance.BtnClick);
        selectButton.onClick.AddListener(FireItemSelectEvent);

        if (isNew && !SkinStoreManager.SkinMenuCheck)
        {
            newBanner.SetActive(true);
        }


        // Condition cards must have their condition and limit set here, because AssignButtons and
        // OnEnable read them.
        if (m_SkinSettings.SkinType == SkinType.Condition)
        {
            ConditionSkinItemAwake();
        }
    }

    private void OnEnable()
    {
        // Runs on every enable, so condition text and progress reflect the current counters;
        // multiple-skin cards are not refreshed here.
        if (m_SkinSettings.SkinType == SkinType.Condition)
        {
            ConditionSkinItemEnable();
        }
        else if (m_SkinSettings.SkinType == SkinType.Platform)
        {
            PlatformSkinItemEnable();
        }
    }

    /// <summary>
    /// This method fires depends on the skin type.
    /// </summary>
    protected virtual void AssignButtons()
    {
        if (showFirstScreen && !SkinStoreManager.SkinMenuCheck)
        {
            SetScreenPosition();
        }

        // Type-specific setup runs after SetData, so the settings, condition and limit are already
        // in place.
        if (m_SkinSettings.SkinType == SkinType.MultipleSkin)
        {
            MultipleSkinItemStart();
        }
        else if (m_SkinSettings.SkinType == SkinType.Condition)
        {
            ConditionSkinItemStart();
        }
        else if (m_SkinSettings.SkinType == SkinType.Platform)
        {
            PlatformSkinItemStart();
        }

    }

    /// <summary>
    /// This method fires when the item is opened.
    /// </summary>
    public virtual void OpenItem()
    {
        // The unlock is persisted and the settings are updated before the select event fires, so
        // SkinCollection selects a card that is already open. The platform, condition and ad parts
        // are then hidden whatever the card type, so those references must be assigned on every
        // card.
        Opened = true;
        m_SkinSettings.SetOpenStatus(true);
        FireItemSelectEvent();
        platformButton.gameObject.SetActive(false);
        lockImage.SetActive(false);
        conditionArea.SetActive(false);
        PlatformInfoArea.SetActive(false);
        unlockedInfoPanel.SetActive(true);
        WatchAdButton.gameObject.SetActive(false);
        // Multiple-skin cards set Opened directly in MultipleSkinItemStart and are never added
        // here.
        SkinCollection.Instance.IndexList.Add(skinIndex);
        DataManager.UnlockedSkinCount++;
    }

    /// <summary>
    /// This method fires when the item is selected.
    /// </summary>
    public virtual void SelectItem()
    {
        selectedPanel.SetActive(true);
        selectButton.gameObject.SetActive(false);
        GetComponent<Image>().sprite = SelectedSkinBackSprite;

        // Multiple-skin cards leave unlockedInfoPanel unchanged on selection.
        if (skinType != SkinType.MultipleSkin)
            unlockedInfoPanel.SetActive(true);
    }

    /// <summary>
    /// This method fires when the item is deselected (Default Skins).
    /// </summary>
    public virtual void DeselectItem()
    {
        selectedPanel.SetActive(false);
        selectButton.gameObject.SetActive(true);
        GetComponent<Image>().sprite = defaultSkinBackSprite;

        // For other cards the unlocked panel stays on in both selection states.
        if (skinType != SkinType.MultipleSkin)
            unlockedInfoPanel.SetActive(true);
    }

    public void SetScreenPosition()
    {
        // Items 0 to 3 leave the container where it is. With spacing 20, width 200 and skinIndex
        // 5, x = -(20 + 220 * 2) = -460.
        if (skinIndex > 3)
        {
            // Multiplying by (1, 0) keeps only the x offset, so assigning the result also sets the
            // container's local y and z to 0.
            Vector2 PosX = -(transform.parent.gameObject.GetComponent<GridLayoutGroup>().spacing.x + ((GetComponent<RectTransform>().sizeDelta.x + 
                          transform.parent.gameObject.GetComponent<GridLayoutGroup>().spacing.x) * (skinIndex - 3)))*v2PosX;
            transform.parent.localPosition = PosX;
            
        }
        
    }

    #region MultipleSkinItem Things
    /// <summary>
    /// This method fires when the game is starting.
    /// Initialize a MultipleSkin.
    /// </summary>
    private void MultipleSkinItemStart()
    {
        // Multiple-skin cards are treated as unlocked from the start; they set Opened and the
        // settings status without going through OpenItem.
        multipleSkinCount = m_SkinSettings.MultipleSkinData.Length;
        MultipleSkinButtons.SetActive(true);
        Opened = true;
        m_SkinSettings.SetOpenStatus(true);
        lockImage.SetActive(false);

        if (selected)
        {
            MultipleSkinSelectItem();
            skinIndex = SkinStoreManager.Instance.SelectedSkinIndex;
        }
        else
        {
            DeselectItem();
        }

        //We assign skin sprite from a custom SkinSprite. Not a MultipleSkinSprite.
        itemImage.sprite = m_SkinSettings.SkinData.SkinSprite;
        itemShadowImage.sprite = m_SkinSettings.SkinData.SkinSprite;
        // Applies the current variant (0 at this point) to the settings, so the settings' SkinData
        // follows the chosen variant from here on.
        m_SkinSettings.SetSkinData(m_SkinSettings.MultipleSkinData[multipleIndex]);
        SetColorPickerColors(multipleIndex);
        itemName.text = SkinCollection.Instance.GetMappedSkinName(m_SkinSettings.name);
        nextButton.onClick.AddListener(SoundManager.instance.BtnClick);
        prevButton.onClick.AddListener(SoundManager.instance.BtnClick);
        // Next wraps past the last variant; with 3 variants the index goes from 2 to 3 and is
        // reset to 0.
        nextButton.onClick.AddListener(() =>
        {
            multipleIndex = multipleIndex + 1;
            if (multipleIndex >= multipleSkinCount)
                multipleIndex = 0;

            m_SkinSettings.SetSkinData(m_SkinSettings.MultipleSkinData[multipleIndex]);
            itemImage.sprite = m_SkinSettings.SkinData.SkinSprite;
            itemShadowImage.sprite = m_SkinSettings.SkinData.SkinSprite;

            SetColorPickerColors(multipleIndex);

            // When this card is the selected one, firing the event again runs SkinCollection's
            // deselect and select for the same index after the variant has changed.
            if (selected)
            {
                FireItemSelectEvent();
            }
        });

        prevButton.onClick.AddListener(() =>
        {
            // Previous wraps below zero; with 3 variants the index goes from 0 to -1 and is set to
            // 2.
            multipleIndex = multipleIndex - 1;
            if (multipleIndex < 0)
                multipleIndex = multipleSkinCount - 1;

            m_SkinSettings.SetSkinData(m_SkinSettings.MultipleSkinData[multipleIndex]);
            itemImage.sprite = m_SkinSettings.SkinData.SkinSprite;
            itemShadowImage.sprite = m_SkinSettings.SkinData.SkinSprite;
            SetColorPickerColors(multipleIndex);


            if (selected)
            {
                FireItemSelectEvent();
            }
        });

    }

    private void MultipleSkinSelectItem()
    {
        SelectItem();
    }

    /// <summary>
    /// Slot 2 shows the given variant, slots 1 and 0 the one and two before it, and slots 3 and 4
    /// the ones after it, all wrapped. For example, with count 3 and index 0, slot 1 gets 2, slot 0
    /// gets 1, slot 3 gets 1 and slot 4 gets 2.
    /// </summary>
    private void SetColorPickerColors(int index)
    {
        MultipleSkinColors[2].color = m_SkinSettings.MultipleSkinData[index].ShipMissileColor;
        // In C#, % can return a negative result, such as -1 % 3 = -1, so count is added before the
        // second % to bring the index back into range.
        MultipleSkinColors[1].color = m_SkinSettings.MultipleSkinData[((index - 1) % multipleSkinCount + multipleSkinCount) % multipleSkinCount].ShipMissileColor;
        MultipleSkinColors[0].color = m_SkinSettings.MultipleSkinData[((index - 2) % multipleSkinCount + multipleSkinCount) % multipleSkinCount].ShipMissileColor;
        MultipleSkinColors[3].color = m_SkinSettings.MultipleSkinData[(index + 1) % multipleSkinCount].ShipMissileColor;
        MultipleSkinColors[4].color = m_SkinSettings.MultipleSkinData[(index + 2) % multipleSkinCount].ShipMissileColor;
    }
    #endregion

    #region PlatformSkinItem Things
    /// <summary>
    /// This method gets platform object from m_SkinSettings.
    /// </summary>
    public SkinPlatform Platform => platform;

    /// <summary>
    /// This method fires the event to tell whether platform item is opened or not.
    /// </summary>
    private void FireIsOpen(SkinPlatform p)
    {
        // Same null guard as the select event.
        if (isOpen != null)
        {
            isOpen(p);
        }
    }

    private void PlatformSkinItemStart()
    {
        platform = m_SkinSettings.SkinPlatform;

        // Registers this card with Utils under its platform field.
        switch (platform)
        {
            case SkinPlatform.Facebook:
                Utils.instance.facebookItem = this;
                break;
            case SkinPlatform.Twitter:
                Utils.instance.twitterItem = this;
                break;
            case SkinPlatform.Instagram:
                Utils.instance.instagramItem = this;
                break;
            case SkinPlatform.Youtube:
                Utils.instance.youtubeItem = this;
                break;
        }

        //when skin item is not open
        if (!Opened)
        {
            // Locked platform cards show the info text, the platform button and the lock, and hide
            // the select button.
            PlatformInfoArea.SetActive(true);
            PlatformInfoText.text = SkinCollection.Instance.platformLabelTexts[platform];
            platformButtonText.text = SkinCollection.Instance.platformButtonTexts[platform];

            platformButton.onClick.AddListener(SoundManager.instance.BtnClick);
            // The platform field is read when the button is clicked, and the matching Utils method
            // opens the page.
            platformButton.onClick.AddListener(() =>
            {
                if (platform == SkinPlatform.Facebook)
                {
                    Utils.instance.OpenFacebookPage();
                }
                else if (platform == SkinPlatform.Twitter)
                {
                    Utils.instance.OpenTwitterPage();
                }
                else if (platform == SkinPlatform.Youtube)
                {
                    Utils.instance.OpenYoutubePage();
                }
                else if (platform == SkinPlatform.Instagram)
                {
                    Utils.instance.OpenInstagramPage();
                }
            });

            selectedPanel.SetActive(false);
            selectButton.gameObject.SetActive(false);

            // Sprite slots follow platform order: Facebook 0, Twitter 1, Instagram 2, Youtube 3,
            // so platformButtonSprites needs four entries.
            switch (platform)
            {
                case SkinPlatform.Facebook:
                    platformButtonImage.sprite = platformButtonSprites[0];
                    break;
                case SkinPlatform.Twitter:
                    platformButtonImage.sprite = platformButtonSprites[1];
                    break;
                case SkinPlatform.Instagram:
                    platformButtonImage.sprite = platformButtonSprites[2];
                    break;
                case SkinPlatform.Youtube:
                    platformButtonImage.sprite = platformButtonSprites[3];
                    break;
            }
            platformButton.gameObject.SetActive(true);
            lockImage.SetActive(true);
        }
        else
        {
            // An opened card reuses the enable path to show its selected or deselected state.
            PlatformSkinItemEnable();
            lockImage.SetActive(false);
        }

    }

    /// <summary>
    /// When skin item is open state.
    /// </summary>
    private void PlatformSkinItemEnable()
    {
        // Locked cards keep the state that PlatformSkinItemStart set.
        if (Opened)
        {
            if (selected)
                PlatformSkinSelectItem();
            else
            {
                DeselectItem();
                PlatformInfoArea.SetActive(false);
            }
        }

    }

    /// <summary>
    /// This method fires when skin item is selected.
    /// </summary>
    public void PlatformSkinSelectItem()
    {
        SelectItem();
        platformButton.gameObject.SetActive(false);
        lockImage.SetActive(false);
        PlatformInfoArea.SetActive(false);
    }

    #endregion

    #region ConditionSkinItem Things

    /// <summary>
    /// This method gets "Condition" object.
    /// </summary>
    public SkinCondition Condition => condition;

    /// <summary>
    /// This method gets "limit" object.
    /// </summary>
    public int Limit => limit;

    /// <summary>
    /// This method fires when skin item is created.
    /// </summary>
    private void ConditionSkinItemAwake()
    {
        // Condition and limit are cached for the label, the progress text and the lock decision in
        // ConditionSkinItemStart.
        condition = m_SkinSettings.SkinCondition;
        limit = m_SkinSettings.Limit;
        WatchAdButtonVisual.sprite = GameManager.Instance.GetButtonSprite(GameManager.UiButtonPlaces.SkinWatch);
        TryButtonVisual.sprite = GameManager.Instance.GetButtonSprite(GameManager.UiButtonPlaces.SkinTry);

        // A locked watch-ad card shows the ad button in place of the lock; a click opens
        // RewardedSkinPopup with this card.
        if (condition == SkinCondition.WatchAd && !Opened)
        {
            WatchAdButton.gameObject.SetActive(true);
            lockImage.SetActive(false);
            WatchAdButton.onClick.AddListener(SoundManager.instance.BtnClick);
            WatchAdButton.onClick.AddListener(() =>
            {
                RewardedSkinPopup.ShowScreen(this);
            });
        }

        // The click sound is added only for try cards, while the popup listener below is added for
        // every condition card.
        if (isTry){
            TryButton.onClick.AddListener(SoundManager.instance.BtnClick);
        }

        TryButton.onClick.AddListener(() =>
        {
            TrySkinPopup.ShowScreen(m_SkinSettings.SkinData);
        });
    }

    /// <summary>
    /// This method fires when game is starting.
    /// </summary>
    private void ConditionSkinItemStart()
    {
        if (Opened)
        {
            if (selected)
                ConditionSkinSelectItem();
            else
                DeselectItem();
            lockImage.SetActive(false);
        }
        else
        {
            conditionArea.SetActive(true);
            // The lock stays hidden for WatchAd because the ad button takes its place.
            lockImage.SetActive(condition != SkinCondition.WatchAd);
        }
    }

    /// <summary>
    /// This method fires when skin item is enable.
    /// </summary>
    private void ConditionSkinItemEnable()
    {
        // {0} receives the limit; the second argument is "s" unless the limit is 1 and appears
        // only in formats that contain {1}.
        conditionText.text = string.Format(SkinCollection.Instance.conditionLabelTexts[condition], limit, limit == 1 ? "" : "s");

        if (!Opened)
        {
            // Cumulative counters show current/limit; for example, 3 games played of 10 shows
            // "3/10". Single-game conditions fall to the default case and hide the counter.
            switch (condition)
            {
                case SkinCondition.TotalKill:
                    // TotalKill with a limit of 1 hides the counter as well.
                    if (limit > 1)
                        conditionRemaining.text = string.Format("{0}/{1}", ScoreManager.TotalKillCount, limit);
                    else
                        conditionRemaining.gameObject.SetActive(false);
                    break;
                case SkinCondition.DailyPlay:
                    conditionRemaining.text = string.Format("{0}/{1}", SkinStoreManager.ConsecutiveDailyPlay, limit);
                    break;
                case SkinCondition.PlayXTimes:
                    conditionRemaining.text = string.Format("{0}/{1}", DataManager.TotalPlayCount, limit);
                    break;
                case SkinCondition.ReviveXTimes:
                    conditionRemaining.text = string.Format("{0}/{1}", DataManager.TotalReviveCount, limit);
                    break;
                case SkinCondition.StartStronger:
                    conditionRemaining.text = string.Format("{0}/{1}", DataManager.TotalStartStrongerCount, limit);
                    break;
                default:
                    conditionRemaining.gameObject.SetActive(false);
                    break;
            }

            // When the counter is hidden, zero size with anchors from 0 to 1 stretches the
            // condition text over its whole parent.
            if (!conditionRemaining.gameObject.activeSelf)
            {
                conditionText.rectTransform.sizeDelta = Vector2.zero;
                conditionText.rectTransform.anchorMax = Vector2.one;
                conditionText.rectTransform.anchorMin = Vector2.zero;
            }
        }

        // Only try cards toggle the try button: it is shown while locked and hidden once opened.
        if(isTry){
            if (!Opened){
                TryButton.gameObject.SetActive(true);
            } else { 
                TryButton.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// This method fires when skin item is selected.
    /// </summary>
    private void ConditionSkinSelectItem()
    {
        // Selecting an opened condition card also hides its condition text and lock.
        SelectItem();
        conditionArea.SetActive(false);
        lockImage.SetActive(false);
    }
    #endregion

    /** EVENT HANDLERS **/
    public delegate void SkinItemAction(int skinIndex);
}
