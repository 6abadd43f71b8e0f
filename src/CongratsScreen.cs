/*
 * Shows each newly granted skin in turn: it takes skin indices from the shared SkinCollection
 * index list and looks up their data in the skin store. ShowScreen calls ChangeStatus once to show
 * the first entry, and the Close and Instagram buttons call it again, so each press moves on to
 * the next skin. When the list is empty, the screen hands over to the skin screen or the menu.
 * ShareOnInstagram keeps a screenshot of the current skin ready and disables its button while one
 * is being made.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CongratsScreen : UIScreen
{
    public Animator Animator;
    public GameObject Panel;
    public Image SkinImage;
    public TextMeshProUGUI SkinName;
    public Button CloseButton;
    public Button InstagramButton;
    public Sprite twitterSprite;

    private string          m_NameOfSkin;
    private SkinData        m_CurrentSkinData;
    private int             m_CurrentIndex;
    private int             m_ShotenIndex;



    public void Awake()
    {
        CloseButton.onClick.AddListener(SoundManager.instance.BtnClick);
        CloseButton.onClick.AddListener(ChangeStatus);

        InstagramButton.onClick.AddListener(SoundManager.instance.BtnClick);
        InstagramButton.onClick.AddListener(ChangeStatus);
    }

   

    protected override void ShowScreen()
    {
        base.ShowScreen();
        // Reset before ChangeStatus, so an index from an earlier visit is not kept if the list
        // turns out to be empty.
        m_CurrentIndex = -1;
        ChangeStatus();

        Animator.Play("Show", -1, 0);
    }


    public void ChangeStatus()
    {
        if (SkinCollection.Instance.IndexList.Count > 0)
        {
            m_CurrentIndex = SkinCollection.Instance.IndexList[0];
            m_CurrentSkinData = SkinStoreManager.Instance.SkinStore.skins[m_CurrentIndex].SkinData;
            m_NameOfSkin = m_CurrentSkinData.SkinName;
            SkinImage.sprite = m_CurrentSkinData.SkinSprite;
            SkinName.text = SkinCollection.Instance.GetMappedSkinName(m_NameOfSkin);
            // Removing the entry after reading it is what makes the next call show the following
            // skin.
            SkinCollection.Instance.IndexList.RemoveAt(0);
        }
        else if(UIScreenController.Instance.PreviousScreenType == UIScreenType.Skin)
        {
            UIScreenController.Instance.OpenSkinScreen();
        }
        else
        {
            UIScreenController.Instance.OpenMenuScreen();
        }
    }


    public void ShareOnInstagram()
    {
        InstagramButton.enabled = false;

        Texture2D skinshotTexture = CaptureScreenshot.instance.SkinshotTexture;

        // A cached texture is reused only when its name matches the current skin. Otherwise a new
        // shot of m_CurrentIndex is requested, and the button comes back only if that shot
        // produced a texture.
        if (skinshotTexture == null || !skinshotTexture.name.Equals(m_CurrentSkinData.SkinName))
        {
            CaptureScreenshot.instance.TakeSkinShoot(m_CurrentIndex, () =>
            {
                if (CaptureScreenshot.instance.SkinshotTexture != null)
                {
                    InstagramButton.enabled = true;
                }
            });
        }
        else
        {
            InstagramButton.enabled = true;
        }
    }
}
