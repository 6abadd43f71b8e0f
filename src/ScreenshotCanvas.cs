/*
 * Holds a raw image and canvas, and SetTexture shows a given texture on that image.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenshotCanvas : MonoBehaviour
{
    public RawImage ScreenshotImage;
    public Canvas Canvas;

    public void SetTexture(Texture2D texture)
    {
        ScreenshotImage.texture = texture;
    }
}
