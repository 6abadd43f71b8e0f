/*
 * Steps through tutorial images with next and previous buttons, starting from the first image each
 * time it opens. The buttons shown depend on the page: the first page offers next, middle pages
 * offer both, and the last page offers either play to start a game or close to return to the menu.
 * The shown flag, stored in PlayerPrefs, is set only when the last page is reached with the play
 * layout.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;


public class TutorialWebPopup : MonoBehaviour
{
    public Animator Animator;
    public Image TutorialImageHolder;
    public Sprite[] TutorialImages;
    public Button NextButton;
    public Button PrevButton;
    public Button PlayButton;
    public Button CloseButton;


    public static bool isStarted;
    public static bool TutorialShowed { get { return PlayerPrefs.GetInt("WebTutorialShowed", 0) > 0; }
        private set { PlayerPrefs.SetInt("WebTutorialShowed", value ? 1 : 0); } }

    private int _imageIndex;

    private void Awake()
    {
        NextButton.onClick.AddListener(SoundManager.instance.BtnClick);

        PrevButton.onClick.AddListener(SoundManager.instance.BtnClick);

        PlayButton.onClick.AddListener(SoundManager.instance.BtnStart);

        CloseButton.onClick.AddListener(SoundManager.instance.BtnClick);

        NextButton.onClick.AddListener(ShowNext);

        PrevButton.onClick.AddListener(ShowPrev);

        PlayButton.onClick.AddListener(StartGame);

        CloseButton.onClick.AddListener(() =>
        {
            UIScreenController.Instance.OpenMenuScreen();
            HidePopup();
        });
    }

    public void ShowPopup()
    {
        gameObject.SetActive(true);

        ResetImageIndex();

        isStarted = true;

        Animator.Play("Show", -1, 0);
    }

    public void HidePopup()
    {
        gameObject.SetActive(false);
    }

    private void ShowNext()
    {
        IncreaseImageIndex();
    }

    private void ShowPrev()
    {
        DecreaseImageIndex();
    }

    private void StartGame()
    {
        GameManager.Instance.StartGame(false);

        HidePopup();
    }

    /// <summary>
    /// Bounded at the last image, so extra presses do nothing and no layout refresh runs.
    /// </summary>
    private void IncreaseImageIndex()
    {
        if (_imageIndex < TutorialImages.Length - 1)
        {
            _imageIndex++;

            ImageIndexChanged();
        }
    }

    private void DecreaseImageIndex()
    {
        if (_imageIndex > 0)
        {
            _imageIndex--;

            ImageIndexChanged();
        }
    }

    private void ResetImageIndex()
    {
        _imageIndex = 0;

        ImageIndexChanged();
    }

    private void ImageIndexChanged()
    {
        // Needs at least one sprite, since index 0 is read every time the popup opens.
        TutorialImageHolder.sprite = TutorialImages[_imageIndex];

        // Index 0 is tested first, so with a single image the first-page layout wins over the
        // last-page one.
        if (_imageIndex == 0)
        {
            PrevButton.gameObject.SetActive(false);
            PlayButton.gameObject.SetActive(false);
            NextButton.gameObject.SetActive(true);
            CloseButton.gameObject.SetActive(false);
        }
        else if (_imageIndex == TutorialImages.Length - 1)
        {
            PrevButton.gameObject.SetActive(false);
            NextButton.gameObject.SetActive(false);
            // The play layout is used on first viewing or when coming from the first screen, and
            // reaching it here is what marks the tutorial as shown.
            if (!TutorialShowed || UIScreenController.Instance.PreviousScreenType == UIScreenType.First)
            {
                PlayButton.gameObject.SetActive(true);
                CloseButton.gameObject.SetActive(false);
                if (!TutorialShowed)
                {
                    TutorialShowed = true;
                }
            }
            else
            {
                PlayButton.gameObject.SetActive(false);
                CloseButton.gameObject.SetActive(true);
            }
        }
        else
        {
            PrevButton.gameObject.SetActive(true);
            NextButton.gameObject.SetActive(true);
            PlayButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(false);
        }

    }
}
