/*
 * Opens the store page and records in PlayerPrefs that the rate prompt was shown.
 */
using UnityEngine;

public class RatePopup : MonoBehaviour
{
    public enum RatePopupStatus
    {
        NotShowed,
        Showed
    }

    public string StorePageUrl = "https://www.taptap.com/";

    public RatePopupStatus RateStatus
    {
        // Before any write this reads NotShowed.
        get { return (RatePopupStatus)PlayerPrefs.GetInt(nameof(RateStatus), (int)RatePopupStatus.NotShowed); }
        set { PlayerPrefs.SetInt(nameof(RateStatus), (int)value); }
    }

    public void OpenRatePage()
    {
        Application.OpenURL(StorePageUrl);
        // Set after opening the page, so from then on RateStatus reads Showed.
        RateStatus = RatePopupStatus.Showed;
    }
}
