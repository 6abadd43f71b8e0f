/*
 * Gives the close button a click sound and a return to the menu.
 */
using UnityEngine.UI;

public class SkinScreen : UIScreen
{
    public Button CloseButton;

    public void Awake()
    {
        CloseButton.onClick.AddListener(SoundManager.instance.BtnClick);
        CloseButton.onClick.AddListener(UIScreenController.Instance.OpenMenuScreen);
    }
}
