/*
 * Singleton that keeps one screen object active at a time and tracks the current and previous
 * screen types. ChangeCanvas deactivates the open object before activating the new one. Because
 * UIScreen reacts to enable and disable, the old screen's HideScreen runs before the new screen's
 * ShowScreen. Start picks the first screen or the menu from recorded play time, and OpenMenuScreen
 * diverts to the congrats screen when skin items are pending.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenController : MonoBehaviour
{
    private static UIScreenController instance;

    private UIScreenType previousScreenType;
    private UIScreenType currentScreenType;
    private GameObject openedScreen;
    public CanvasScaler _CanvasScaler;

    public static UIScreenController Instance
    {
        get
        {
            return instance;
        }
    }
    public UIScreenType PreviousScreenType
    {
        get
        {
            return previousScreenType;
        }
    }
    public UIScreenType CurrentScreenType
    {
        get
        {
            return currentScreenType;
        }
    }

    [Header("Screens")]
    public FirstScreen FirstScreen;
    public MenuScreen MenuScreen;
    public SkinScreen SkinScreen;
    public GameScreen GameScreen;
    public DeathScreen DeathScreen;
    public ReviveScreen ReviveScreen;
    public ShareScreenshotScreen ShareScreenshotScreen;
    public CongratsScreen CongratsScreen;
    public GameObject ConnectionLostScreen;

    [Header("Popups")]
    public TutorialPopup TutorialPopup;
    public TutorialWebPopup TutorialWebPopup;
    public TrySkinPopup TrySkinPopup;
    public RewardedSkinPopup RewardedSkinPopup;
    public RatePopup RatePopup;

    private void Awake()
    {
        // The first instance is kept, and any later one destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        ConfigCenter.InitWithChannel(ConfigCenter.Channel.TAPTAP);
    }

    private void Start()
    {
        SkinCollection.Instance.DailyPlayCalculation();

        // Any recorded play time goes straight to the menu; zero shows the first screen.
        if (ScoreManager.TotalPlayTime > 0f)
            OpenMenuScreen();
        else
            OpenFirstScreen();
    }

    public void ChangeCanvas(UIScreenType type, GameObject screenObject = null)
    {
        // The previous type is updated even when the same type is opened again.
        previousScreenType = currentScreenType;
        currentScreenType = type;

        // With a null screenObject, the old screen closes and nothing new opens.
        if (openedScreen != null)
            openedScreen.SetActive(false);

        if (screenObject != null)
            screenObject.SetActive(true);

        openedScreen = screenObject;
    }

    
    public void OpenFirstScreen()
    {
        ChangeCanvas(UIScreenType.First, FirstScreen.gameObject);
    }

    public void OpenMenuScreen()
    {
        SkinCollection.Instance.CheckItems();

        // CheckItems runs first, and any entries it leaves in IndexList send the player to
        // congrats instead of the menu.
        if (SkinCollection.Instance.IndexList.Count > 0)
            OpenCongratsScreen();
        else
            ChangeCanvas(UIScreenType.Menu, MenuScreen.gameObject);
    }

    public void OpenGameScreen()
    {
        ChangeCanvas(UIScreenType.Game, GameScreen.gameObject);
    }

    public void OpenDeathScreen()
    {
        ChangeCanvas(UIScreenType.Death, DeathScreen.gameObject);
    }

    public void OpenScreenshotScreen()
    {
        ChangeCanvas(UIScreenType.Screenshot, ShareScreenshotScreen.gameObject);
    }

    public void OpenSkinScreen()
    {
        ChangeCanvas(UIScreenType.Skin, SkinScreen.gameObject);
        // Set after activation, so anything reacting to the screen's enable still sees the
        // previous value.
        SkinStoreManager.SkinMenuCheck = true;
    }

    public void OpenCongratsScreen()
    {
        ChangeCanvas(UIScreenType.Congrats, CongratsScreen.gameObject);
        
    }

    public void OpenReviveScreen()
    {
        ChangeCanvas(UIScreenType.Revive, ReviveScreen.gameObject);
    }

    IEnumerator DisableUIInteractionRoutine(float seconds, CanvasGroup canvasGroup)
    {
        canvasGroup.interactable = false;
        // Realtime wait, so it is unaffected by time scale. With overlapping calls, the first one
        // to finish re-enables interaction.
        yield return new WaitForSecondsRealtime(seconds);
        canvasGroup.interactable = true;
    }

    public void DisableUIInteraction(float seconds, CanvasGroup canvasGroup)
    {
        StartCoroutine(DisableUIInteractionRoutine(seconds, canvasGroup));
    }
}
