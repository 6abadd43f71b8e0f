/*
 * Shows one kill message at a time and clears it three seconds after the latest call.
 */
using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows the latest kill as "name +points" for a few seconds.
/// </summary>
public class KillNotifierArea : MonoBehaviour
{
    public TextMeshProUGUI MessageText;

    /// <summary>
    /// One WaitForSeconds shared by every clear.
    /// </summary>
    private readonly WaitForSeconds m_MessageTime = new WaitForSeconds(3f);
    private Coroutine m_ClearRoutine;

    public void AddMessage(string enemyName, int point)
    {
        MessageText.text = string.Format("{0} +{1}", enemyName, point);

        // A newer message stops the pending clear, so each message stays its full three seconds.
        if (m_ClearRoutine != null)
            StopCoroutine(m_ClearRoutine);
        m_ClearRoutine = StartCoroutine(ClearMessage());
    }

    private IEnumerator ClearMessage()
    {
        yield return m_MessageTime;
        MessageText.text = string.Empty;
        m_ClearRoutine = null;
    }
}
