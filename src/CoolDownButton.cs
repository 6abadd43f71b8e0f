using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button whose fill image shows its cooldown; a click counts only when the fill is full.
/// </summary>
[RequireComponent(typeof(Button))]
public class CoolDownButton : MonoBehaviour
{
    [SerializeField]
    protected Image m_FillImage;

    public event Action OnClick;
    public event Action OnUnavailable;

    protected virtual void Awake()
    {
        GetComponent<Button>().onClick.AddListener(Handle_ButtonClick);
    }

    public void SetFill(float value)
    {
        m_FillImage.fillAmount = value;
    }

    private void Handle_ButtonClick()
    {
        if (m_FillImage.fillAmount >= 1f)
            OnClick?.Invoke();
        else
            OnUnavailable?.Invoke();
    }
}
