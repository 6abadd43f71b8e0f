/*
 * Keeps one scene-wide instance that gathers the SkinItem cards under skinContainer, initializes
 * them, and unlocks condition skins once a progress counter reaches the limit stored in the shared
 * SkinStore. Awake sets the static instance before it initializes the cards, and the cards then
 * read display names and label texts back through Instance. Selection arrives through the static
 * SkinItem.OnSkinItemSelected event while this component is enabled. The handler moves the
 * selected look from the old card to the new one and stores the new index in SkinStoreManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SkinCollection : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; the first SkinCollection to wake claims it.
    /// </summary>
    static SkinCollection instance;

    public Transform skinContainer;
    public SkinItem[] skinItems;

    /// <summary>
    /// Maps a skin asset name to the name shown on its card; GetMappedSkinName returns the key
    /// itself when no entry exists.
    /// </summary>
    public Dictionary<string, string> skinFileNameMapper = new Dictionary<string, string>()
    {
        { "Classic" ,"经典" },
        { "Fish", "灵鱼" },
        { "Ghost", "幽魂" },
        { "Destroyer", "毁灭者" },
        { "Frog", "蛙式" },
        { "Planor", "滑翔机" },
        { "SpaceFish", "狂鱼" },
        { "Warplane", "战机" },
        { "Bird", "鸟式" },
        { "SpaceShip", "太空战机" },
        { "Rocket", "火箭" },
        { "Star", "星际" },
        { "Gem", "宝石" },
        { "Heart", "小心" },
        { "Butterfly", "蝶式" },
        { "Turtle", "龟龟" },
        { "SpaceBee", "狂蜂" },
    };

    #region Condition Labels
    /// <summary>
    /// Format strings per condition; ConditionSkinItemEnable indexes this directly, so every
    /// condition used by a skin needs an entry, and {0} receives the card's limit.
    /// </summary>
    public Dictionary<SkinCondition, string> conditionLabelTexts = new Dictionary<SkinCondition, string>()
    {
        { SkinCondition.Kill,  "单局游戏击落 {0} 架敌机！"},
        { SkinCondition.Survive, "单局游戏生存超过 {0} 秒！" },
        { SkinCondition.TotalKill, "累计击落 {0} 架敌机!" },
        { SkinCondition.ComeBackTomorrow, "第二天登录！" },
        { SkinCondition.DailyPlay, "累计登录 {0} 天！" },
        { SkinCondition.WatchAd, "累计观看 {0} 次视频广告！" },
        { SkinCondition.ReviveXTimes, "累计复活 {0} 次!" },
        { SkinCondition.PlayXTimes, "累计游玩 {0} 场游戏！" },
        { SkinCondition.Score, "单局游戏获得 {0} 分！" },
        { SkinCondition.StartStronger, "累计开局增强 {0} 次！" }
    };
    #endregion

    #region Platform Labels
    /// <summary>
    /// Info text shown on a locked platform card, indexed directly by PlatformSkinItemStart, so
    /// each platform used by a skin needs an entry.
    /// </summary>
    public Dictionary<SkinPlatform, string> platformLabelTexts = new Dictionary<SkinPlatform, string>()
    {
        { SkinPlatform.Facebook,  "Like us on Facebook!"},
        { SkinPlatform.Twitter, "Follow us on Twitter!" },
        { SkinPlatform.Instagram, "Follow us on Instagram!" },
        { SkinPlatform.Youtube, "Subscribe on Youtube!" }
    };

    /// <summary>
    /// Caption of the platform button on the same locked cards, looked up the same way.
    /// </summary>
    public Dictionary<SkinPlatform, string> platformButtonTexts = new Dictionary<SkinPlatform, string>()
    {
        { SkinPlatform.Facebook,  "喜欢我们"},
        { SkinPlatform.Twitter, "关注" },
        { SkinPlatform.Instagram, "关注" },
        { SkinPlatform.Youtube, "订阅" }
    };
    #endregion

    /** FIELDS **/
    public List<int> IndexList = new List<int>();

    /** PROPERTIES **/
    public static SkinCollection Instance
    {
        get
        {
            return instance;
        }
    }

    /** METHODS **/
    private void Awake()
    {
        // The instance is assigned before the cards are initialized, which matters because
        // SkinItem.SetData and its type-specific setup read SkinCollection.Instance.
        if (instance == null)
            instance = this;
        else
            Destroy(gameObject);
        // Without arguments this collects only components on active objects, in hierarchy order;
        // CheckItem and the selection handler treat a card's skinIndex as its position here, so
        // child order must match skinIndex.
        skinItems = skinContainer.GetComponentsInChildren<SkinItem>();
        foreach (var skinItem in skinItems)
        {
            skinItem.Initialize();
        }

    }

    private void OnEnable()
    {
        // The event is static, so removing the handler in OnDisable stops a disabled or destroyed
        // collection from receiving selections.
        SkinItem.OnSkinItemSelected += SkinItem_OnSkinItemSelected;
    }

    private void OnDisable()
    {
        SkinItem.OnSkinItemSelected -= SkinItem_OnSkinItemSelected;
    }

    /// <summary>
    /// Checks all of the condition type skins.
    /// </summary>
    public void CheckItems()
    {
        // Each counter is tested against every locked condition skin of its kind; Kill uses the
        // best count, Survive and Score the last game. WatchAd has no call here and is reached
        // only through Check4RewardedSkin.
        CheckItem(SkinCondition.Kill, ScoreManager.BestKill);
        CheckItem(SkinCondition.Survive, (int)ScoreManager.LastSurviveTime);
        CheckItem(SkinCondition.TotalKill, ScoreManager.TotalKillCount);
        // ComeBackTomorrow and DailyPlay read the same day counter, so a ComeBackTomorrow skin
        // with limit 1 opens as soon as that counter reaches 1.
        CheckItem(SkinCondition.ComeBackTomorrow, SkinStoreManager.ConsecutiveDailyPlay);
        CheckItem(SkinCondition.DailyPlay, SkinStoreManager.ConsecutiveDailyPlay);
        CheckItem(SkinCondition.PlayXTimes, DataManager.TotalPlayCount);
        CheckItem(SkinCondition.ReviveXTimes, DataManager.TotalReviveCount);
        CheckItem(SkinCondition.Score, ScoreManager.LastScore);
        CheckItem(SkinCondition.StartStronger, DataManager.TotalStartStrongerCount);
    }

    public void Check4RewardedSkin(SkinCondition condition, int value)
    {
        CheckItem(condition, value);
    }

    /// <summary>
    /// Opens a locked condition card when its stored condition matches and the value has reached
    /// the stored limit; for example, with limit 50, a value of 50 opens it and 49 does not. Opened
    /// cards are skipped, so OpenItem runs once per card.
    /// </summary>
    private void CheckItem(SkinCondition condition, int value)
    {
        for (int i = 0; i < skinItems.Length; i++)
        {
            if (skinItems[i].SkinType == SkinType.Condition && !skinItems[i].Opened)
            {
                // Condition and limit come from the SkinStore settings for the card's skinIndex,
                // not from the card's cached fields.
                if ((SkinStoreManager.Instance.SkinStore.skins[skinItems[i].skinIndex].SkinCondition == condition) &&
                    (SkinStoreManager.Instance.SkinStore.skins[skinItems[i].skinIndex].Limit <= value))
                {
                    skinItems[i].OpenItem();
                }
            }
        }
    }

    /// <summary>
    /// The previous selection is deselected before the new index is stored, and both indices
    /// address skinItems directly.
    /// </summary>
    private void SkinItem_OnSkinItemSelected(int skinIndex)
    {
        skinItems[SkinStoreManager.Instance.SelectedSkinIndex].DeselectItem();
        SkinStoreManager.Instance.SelectedSkinIndex = skinIndex;
        skinItems[skinIndex].SelectItem();

    }

    public void DailyPlayCalculation()
    {
        // "None" means no day has been stored yet. The first call stores now, so the comparison
        // below is false on that same call and the counter does not grow.
        if (SkinStoreManager.LastDailyPlayDate == "None")
        {
            SkinStoreManager.LastDailyPlayDate = DateTime.UtcNow.ToString();
        }
        // Only UTC calendar days are compared, so any later day adds exactly one; a stored date
        // three days back still gives +1, not +3.
        if (DateTime.UtcNow.Date > Convert.ToDateTime(SkinStoreManager.LastDailyPlayDate).Date)
        {
            SkinStoreManager.ConsecutiveDailyPlay++;
            SkinStoreManager.LastDailyPlayDate = DateTime.UtcNow.ToString();
        }
    }

    public string GetMappedSkinName(string skinName)
    {
        string value = string.Empty;

        // On a miss, TryGetValue sets value to null, so it is replaced by the input name and
        // unmapped names are shown unchanged.
        if(!Instance.skinFileNameMapper.TryGetValue(skinName, out value))
        {
            value = skinName;
        }

        return value;
    }

}
