/*
 * Shows the last captured screenshot with its aspect ratio kept and returns to the menu on close.
 * ScreenshotTaken is cleared both on close and when the screen hides.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareScreenshotScreen : UIScreen
{
    public Animator Animator;
    public Button ShareButton;
    public RawImage SSImage;
    public Button CloseButton;

    Texture2D texture;
    
    private void Start()
    {
        CloseButton.onClick.AddListener(SoundManager.instance.BtnClick);
        ShareButton.onClick.AddListener(SoundManager.instance.BtnClick);

        CloseButton.onClick.AddListener(() =>
        {
            GameManager.Instance.ScreenshotTaken = false;
            UIScreenController.Instance.OpenMenuScreen();
        });

        ShareButton.onClick.AddListener(ShareOnInstagram);
    }

    protected override void ShowScreen()
    {
        base.ShowScreen();
        SSImage.texture = CaptureScreenshot.instance.ScreenshotTexture;
        // Keeps the height and derives the width from the texture's aspect. A height of 800 with a
        // 1080x1920 texture gives a width of 450. The float cast avoids integer division, which
        // would give 0.
        Vector2 sizeDelta = new Vector2(SSImage.rectTransform.sizeDelta.y * ((float)SSImage.texture.width / SSImage.texture.height), SSImage.rectTransform.sizeDelta.y);

        SSImage.rectTransform.sizeDelta = sizeDelta;

        Animator.Play("Show", -1, 0);
    }

    protected override void HideScreen()
    {
        base.HideScreen();
        GameManager.Instance.ScreenshotTaken = false;
    }

    public void ShareOnInstagram()
    {
        if (SSImage.texture == null)
            Debug.Log("null");
    }
}
