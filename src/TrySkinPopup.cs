/*
 * Lets the player try a skin for one game through a spinning wheel. ShowScreen stores the skin and
 * plays the show animation, and OnAnimationEnd then spins the wheel. The very first spin is free
 * (tracked in PlayerPrefs); later spins end in a video ad. A free spin or a completed ad starts
 * the game with the stored skin, while an ad closed early just hides the popup.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TrySkinPopup : MonoBehaviour
{
    public Animator Animator;
    public RectTransform WheelTransform;
    public RectTransform WheelShadowTransform;

    private SkinData m_SkinData;
    private bool m_IsFree;
    private bool m_IsSpin;

    [SerializeField] private CanvasGroup m_CanvasGroup;

    bool adPlayed;
    bool adClosed;
    bool adCompleted;

    private float Dist;

    private readonly WaitForSeconds m_WaitForFreeAnim = new WaitForSeconds (5f);
    private readonly WaitForEndOfFrame m_WaitForEndOfFrame = new WaitForEndOfFrame ();

    public bool TryButtonClicked { get { return PlayerPrefs.GetInt("TryButtonClicked", 0) == 1; }
        set { PlayerPrefs.SetInt("TryButtonClicked", value ? 1 : 0); } }

    private void OnEnable()
    {
    }

    private void Update()
    {
        if(adPlayed && adClosed)
        {
            if (adCompleted)
            {
                DataManager.RewardedAdCount++;
                StartGameWithSkin();
            }
            else
            {
                gameObject.SetActive(false);
            }

            adPlayed = false;
        }
    }

    private void OnDisable()
    {
        m_IsSpin = false;
    }

    public void ShowScreen(SkinData skin)
    {
        gameObject.SetActive(true);
        m_SkinData = skin;
        Animator.Play("Show", -1, 0);
    }

    public void OnAnimationEnd()
    {
        Spin();
    }

    private void Spin(bool free = false)
    {
        m_IsFree = free;

        // The first spin ever is forced free, and the flag is saved so that every later spin takes
        // the ad path.
        if (!TryButtonClicked)
        {
            m_IsFree = true;
            TryButtonClicked = true;
        }

        if (m_IsFree)
        {
            StartFree();
        }
        else
        {
            StartAd();
        }
    }

    private void StartFree()
    {
        RotateWheel(0, 4.0f, StartGameWithSkin);
    }

    private void StartAd()
    {
        // Random.Range with ints excludes the upper bound, so the wheel stops at 90, 180 or 270
        // degrees and never at the free spin's 0.
        RotateWheel(UnityEngine.Random.Range(1, 4) * 90, 4.0f, () =>
        {
            adPlayed = true;
            adClosed = false;
            adCompleted = false;

            ToutiaoAd.LoadVideo(ToutiaoAd.AdCode.TRY, new AndroidVideoCallback(() => adClosed = true, () => adClosed = true, () => adCompleted = true));
        });
    }

    private void StartGameWithSkin()
    {
        gameObject.SetActive(false);
        GameManager.Instance.StartGame(false, m_SkinData);
    }

    private void RotateWheel(int finishAngle, float duration, Action OnComplete)
    {
        float startingPoint = UnityEngine.Random.Range(0, 360);
        WheelTransform.eulerAngles = new Vector3(0f, 0f, startingPoint);

        // The target is finishAngle minus 1800, which adds five extra turns; for example,
        // finishAngle 180 gives -1620. FastBeyond360 with OutCubic makes the wheel spin fast and
        // then slow down, and the shadow copies the wheel's rotation on each update.
        WheelTransform.DORotate(new Vector3(0, 0, finishAngle - 1800), duration, RotateMode.FastBeyond360)
            .SetEase(Ease.OutCubic)
            .OnUpdate(() => WheelShadowTransform.eulerAngles = WheelTransform.eulerAngles)
            .OnComplete(() => OnComplete());
    }
}
