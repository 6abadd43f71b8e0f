/*
 * Offers a revive after death. Each show starts a five-second countdown that opens the death
 * screen at zero, and animates the watch button and heart. Either button stops the countdown and
 * requests a rewarded video. The video delegates set flags that Update reads to revive the player
 * on completion, or to restart the countdown otherwise. Close opens the death screen directly.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ReviveScreen : UIScreen
{
    public Animator Animator;
    public Image SkinImage;
    public Button WatchButton;
    public Image WatchButtonVisual;
    public Button HeartButton;
    public Button CloseButton;
    public TextMeshProUGUI WaitText;
    public Transform HeartTransform;
    public Transform WatchButtonTransform;

    private const string CLOSE_OFFER_TEXT = "No, thanks";
    private const string CLOSE_EXPIRED_TEXT = "Close";

    private float m_WaitTime;
    private Coroutine m_TimeoutRoutine;

    [SerializeField]
    private CanvasGroup m_CanvasGroup;

    private bool adPlayed;
    private bool adClosed;
    private bool adCompleted;

    WaitForSeconds wfs = new WaitForSeconds(1);

    private void Awake()
    {
        WatchButton.onClick.AddListener(SoundManager.instance.BtnClick);
        HeartButton.onClick.AddListener(SoundManager.instance.BtnClick);
        CloseButton.onClick.AddListener(SoundManager.instance.BtnClick);

        WatchButton.onClick.AddListener(Handle_WatchButtonClick);
        // The heart button triggers the same video request as the watch button.
        HeartButton.onClick.AddListener(Handle_WatchButtonClick);

        // The sprite is chosen once in Awake, not on every show.
        WatchButtonVisual.sprite = GameManager.Instance.GetButtonSprite(GameManager.UiButtonPlaces.Revive);
        CloseButton.onClick.AddListener(() => UIScreenController.Instance.OpenDeathScreen());
    }

    private void Update()
    {
        if (adPlayed && adClosed)
        {
            if (adCompleted)
            {
                DataManager.RewardedAdCount++;
                DataManager.TotalReviveCount++;
                GameManager.Instance.StartGame(true, null, 0);
            }
            else
            {
                // WaitForDismiss resets the wait to 5, so a skipped or failed video gives a full
                // new countdown.
                m_TimeoutRoutine = StartCoroutine(WaitForDismiss());
            }

            adPlayed = false;
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }

    protected override void ShowScreen()
    {
        base.ShowScreen();

        // The looping tweens from the previous show run forever, so they are killed before new
        // ones start.
        WatchButtonTransform.DOKill();
        HeartTransform.DOKill();

        WaitText.gameObject.SetActive(true);
        WatchButton.gameObject.SetActive(true);

        SkinImage.sprite = GameManager.Instance.Player.SkinData.SkinSprite;
        // Unity stops a GameObject's coroutines when it is deactivated, so leaving the screen ends
        // this countdown.
        m_TimeoutRoutine = StartCoroutine(WaitForDismiss());

        Animator.Play("Show", -1, 0);

        // Starting from zero scale, the button grows to 1.25 in 0.25 s, settles to 1 in 0.15 s,
        // then pulses between 1 and 0.85 every 0.5 s.
        WatchButtonTransform.localScale = Utilities.v3_zero;
        Sequence seq = DOTween.Sequence();
        seq.Append(WatchButtonTransform.DOScale(1.25f, 0.25f));
        seq.Append(WatchButtonTransform.DOScale(1, 0.15f));
        seq.OnComplete(() =>
        {
            WatchButtonTransform.DOScale(0.85f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        });


        HeartTransform.localScale = Utilities.v3_zero;
        // The heart waits 0.25 s, grows to full size in 0.2 s, then pulses elastically toward
        // 1.15.
        HeartTransform.DOScale(1, 0.2f).SetDelay(0.25f).OnComplete(() =>
        {
            HeartTransform.DOScale(1.15f, 0.6f).SetEase(Ease.OutElastic).SetLoops(-1, LoopType.Yoyo);
        });
    }

    private void Handle_WatchButtonClick()
    {
        // Stopping the countdown keeps it from opening the death screen while the video plays.
        if (m_TimeoutRoutine != null)
            StopCoroutine(m_TimeoutRoutine);

        adPlayed = true;
        adClosed = false;
        adCompleted = false;

        ToutiaoAd.LoadVideo(ToutiaoAd.AdCode.REVIVE, new AndroidVideoCallback(() =>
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

    IEnumerator WaitForDismiss()
    {
        m_WaitTime = 5f;

        while (m_WaitTime > 0)
        {
            // Shows 5, 4, 3, 2 and 1, one per second. After the fifth wait the loop ends, so the
            // death screen opens five seconds in.
            WaitText.text = m_WaitTime.ToString();

            yield return wfs;

            m_WaitTime--;
        }

        UIScreenController.Instance.OpenDeathScreen();
    }
}
