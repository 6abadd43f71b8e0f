/*
 * Raises OnButtonClicked whenever the Button on the same object is clicked, for other code to
 * subscribe to.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class TakeScreenshotButton : MonoBehaviour
{
    public event Action OnButtonClicked;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(() => OnButtonClicked?.Invoke());
    }
}
