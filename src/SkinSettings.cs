/*
 * Describes one skin as a Unity asset, keeping its unlocked flag and, for multiple-variant skins,
 * the chosen variant in PlayerPrefs under keys built from Name. GetSkinData and SetSkinData branch
 * on SkinType: multiple-variant skins match variants by a "SkinName_Index" string, others use the
 * single SkinData field.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "NewSkin", menuName = "SkinSystem/Skin")]
public class SkinSettings : ScriptableObject
{
    public string Name;
    public string Description;

    public SkinType SkinType;
    public SkinCondition SkinCondition;
    public SkinPlatform SkinPlatform;

    public int Limit;
    public double WatchAgainHourLimit;

    public SkinData SkinData;

    public SkinData[] MultipleSkinData;

    public bool OnlyForMobile;

    private string m_Tag;

    public string OpenedTag
    {
        get
        {
            if (string.IsNullOrEmpty(m_Tag))
            {
                // The key is built once and cached, so renaming after the first read keeps the old
                // key; Name "Red" gives "Skin_Red".
                m_Tag = string.Format("Skin_{0}", Name);
            }

            return m_Tag;
        }
    }

    public void SetOpenStatus(bool val)
    {
        PlayerPrefs.SetInt(OpenedTag, val ? 1 : 0);
    }

    public bool Opened
    {
        get
        {
            // Unset keys read as 0, so skins start closed.
            return PlayerPrefs.GetInt(OpenedTag, 0) == 1;
        }
    }

    public string selectedMultipleIndex
    {
        get
        {
            // Each skin asset has its own key, and the default indexes element 0 even when a value
            // is stored, so the array must not be empty.
            return PlayerPrefs.GetString("SelectedMultipleIndex_" + Name, string.Format("{0}_{1}", MultipleSkinData[0].SkinName, MultipleSkinData[0].Index));
        }
        set
        {
            PlayerPrefs.SetString("SelectedMultipleIndex_" + Name, value);
        }
    }

    public SkinData RandomMultipleSkinData()
    {
        // The integer Range excludes its upper bound, so every element can be picked.
        return MultipleSkinData[UnityEngine.Random.Range(0, MultipleSkinData.Length)];
    }

    public SkinData GetSkinData()
    {
        if (SkinType == SkinType.MultipleSkin)
        {
            // Single throws unless exactly one variant matches, e.g. no match or two "Red_2"
            // entries.
            return MultipleSkinData.Single(ss => string.Format("{0}_{1}", ss.SkinName, ss.Index) == selectedMultipleIndex);
        }

        return SkinData;
    }

    public void SetSkinData(SkinData skinData)
    {
        if (SkinType == SkinType.MultipleSkin)
        {
            selectedMultipleIndex = string.Format("{0}_{1}", skinData.SkinName, skinData.Index);
        }

        // SkinData is overwritten for every skin type.
        this.SkinData = skinData;
    }
}
