using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Takes the in-round screenshot and the skin shots shared from the congrats screen.
/// </summary>
public class CaptureScreenshot : MonoBehaviour
{
    public static CaptureScreenshot instance;

    public ScreenshotCanvas ScreenshotCanvas;

    public Texture2D ScreenshotTexture { get; private set; }
    /// <summary>
    /// Named after the skin it shows, so CongratsScreen can reuse it for the same skin.
    /// </summary>
    public Texture2D SkinshotTexture { get; private set; }

    private void Awake()
    {
        instance = this;
    }

    public IEnumerator TakeScreenshotCoroutine()
    {
        // Captured after rendering, so the frame is complete.
        yield return new WaitForEndOfFrame();

        Texture2D texture = ScreenCapture.CaptureScreenshotAsTexture();
        ScreenshotCanvas.SetTexture(texture);
        ScreenshotTexture = texture;
        GameManager.Instance.ScreenshotTaken = true;
    }

    public void TakeSkinShoot(int skinIndex, Action done)
    {
        SkinData skin = SkinStoreManager.Instance.SkinStore.skins[skinIndex].SkinData;
        SkinshotTexture = new Texture2D(Screen.width, Screen.height) { name = skin.SkinName };
        done();
    }
}
