/*
 * Base for screens: enabling the object calls ShowScreen and disabling it calls HideScreen, so
 * subclasses override those hooks.
 */
using UnityEngine;

public class UIScreen : MonoBehaviour
{

    protected virtual void OnEnable()
    {
        ShowScreen();
    }

    protected virtual void OnDisable()
    {
        HideScreen();
    }

    protected virtual void ShowScreen()
    {

    }

    protected virtual void HideScreen()
    {

    }
}
