/*
 * Wires the play button to a start sound and to StartGame, which hides the screen canvases and
 * opens the tutorial popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FirstScreen : MonoBehaviour
{
    public Button playButton;
    public RectTransform ScreenContainer;

    private void Start()
    {
        playButton.onClick.AddListener(SoundManager.instance.BtnStart);
        playButton.onClick.AddListener(StartGame);
    }

    private static UnityEngine.Events.UnityAction cp;

    public static void StartGame()
    {
        UIScreenController.Instance.ChangeCanvas(UIScreenType.None);

        UIScreenController.Instance.TutorialPopup.ShowPopup();
    }
}
