/*
 * Shows a tutorial video with a progress slider before a game. On first viewing, or when opened
 * from the first screen, it shows a smaller video with a play button that starts a game. Otherwise
 * it shows a larger video with a close button that returns to the menu. The shown flag is stored
 * in PlayerPrefs on the first ShowPopup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class TutorialPopup : MonoBehaviour
{
    public Animator Animator;
    public VideoPlayer TutorialVideo;
    public VideoClip TutorialVideoClip;
    public Slider TutorialDuration;
    public Button PlayButton;
    public Button CloseButton;


    public static bool isStarted;
    public static bool TutorialShowed { get { return PlayerPrefs.GetInt("TutorialShowed", 0) > 0; } 
        private set { PlayerPrefs.SetInt("TutorialShowed", value ? 1 : 0); } }

    private void Awake()
    {
        TutorialVideo.clip = TutorialVideoClip;

        PlayButton.onClick.AddListener(SoundManager.instance.BtnStart);

        CloseButton.onClick.AddListener(SoundManager.instance.BtnClick);

        PlayButton.onClick.AddListener(() =>
        {
            GameManager.Instance.StartGame(false);

            HidePopup();
        });

        CloseButton.onClick.AddListener(() =>
        {
            UIScreenController.Instance.OpenMenuScreen();
            HidePopup();
        });
    }

    public void ShowPopup()
    {
       gameObject.SetActive(true);

       // The flag is read here before it is set below, so the first showing always gets the play
       // layout.
       if (!TutorialShowed || UIScreenController.Instance.PreviousScreenType == UIScreenType.First)
       {
            TutorialVideo.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 330f);
            TutorialVideo.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(648f, 360f);
            PlayButton.gameObject.SetActive(true);
            CloseButton.gameObject.SetActive(false);
        }
        else
        {
            TutorialVideo.gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, 270f);
            TutorialVideo.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(810f, 450f);
            PlayButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(true);
        }

        if (!TutorialShowed)
        {
            TutorialShowed = true;
        }

        isStarted = true;

        StartCoroutine(VideoRoutine());

        Animator.Play("Show", -1, 0);
    }

    public void HidePopup()
    {
        // Rewinding on hide makes the next showing start from the first frame.
        TutorialVideo.frame = 0;
        gameObject.SetActive(false);
    }

    IEnumerator VideoRoutine()
    {
        while (true)
        {
            yield return null;
            // Progress is the current frame over the total; for example, frame 150 of 300 gives
            // 0.5. The loop ends when deactivating the object stops the coroutine.
            TutorialDuration.value = TutorialVideo.frame / (float)TutorialVideo.frameCount;
        }
    }
}
