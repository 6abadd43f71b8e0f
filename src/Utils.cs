using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Opens the social pages (following one unlocks its platform skin) and filters player names.
/// </summary>
public class Utils : MonoBehaviour
{
    public static Utils instance;

    public string FacebookPageUrl = "https://www.facebook.com/";
    public string TwitterPageUrl = "https://twitter.com/";
    public string InstagramPageUrl = "https://www.instagram.com/";
    public string YoutubePageUrl = "https://www.youtube.com/";

    /// <summary>
    /// Each platform skin card registers itself here (SkinItem.PlatformSkinItemStart).
    /// </summary>
    public SkinItem facebookItem { get; set; }
    public SkinItem twitterItem { get; set; }
    public SkinItem instagramItem { get; set; }
    public SkinItem youtubeItem { get; set; }

    private string[] m_SensitiveWords;

    private void Awake()
    {
        instance = this;
    }

    public void OpenFacebookPage()
    {
        OpenPage(FacebookPageUrl, facebookItem);
    }

    public void OpenTwitterPage()
    {
        OpenPage(TwitterPageUrl, twitterItem);
    }

    public void OpenInstagramPage()
    {
        OpenPage(InstagramPageUrl, instagramItem);
    }

    public void OpenYoutubePage()
    {
        OpenPage(YoutubePageUrl, youtubeItem);
    }

    private void OpenPage(string url, SkinItem item)
    {
        Application.OpenURL(url);

        if (item != null && !item.Opened)
            item.OpenItem();
    }

    /// <summary>
    /// Every word of Resources/sensitiveWords (one a line), in any case, becomes as many '*'.
    /// </summary>
    public string ReplaceSensitiveWords(string text)
    {
        if (m_SensitiveWords == null)
            m_SensitiveWords = Resources.Load<TextAsset>("sensitiveWords").text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);

        foreach (string word in m_SensitiveWords)
        {
            text = Regex.Replace(text, Regex.Escape(word), match => new string('*', match.Length), RegexOptions.IgnoreCase);
        }

        return text;
    }
}
