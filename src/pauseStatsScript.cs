/*
 * Copies mainScript.pauseStatsText into StatsText each time the pause screen is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class pauseStatsScript : MonoBehaviour
{
    void OnEnable()
    {
        transform.Find("StatsText").GetComponent<Text>().text = mainScript.pauseStatsText;
    }
}
