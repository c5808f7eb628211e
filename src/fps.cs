/*
 * Counts frames against real time and, after half a second or more, writes their rounded rate to
 * this object's Text: 31 frames in 0.52 s gives 60 FPS. Enabling restarts the count.
 */
using UnityEngine;
using UnityEngine.UI;

public class fps : MonoBehaviour
{
    float intervalStartTime;
    int framesInInterval;

    void OnEnable()
    {
        intervalStartTime = Time.realtimeSinceStartup;
        framesInInterval = 0;
    }

    void Update()
    {
        framesInInterval++;
        float elapsed = Time.realtimeSinceStartup - intervalStartTime;
        if (elapsed >= 0.5f)
        {
            GetComponent<Text>().text = Mathf.RoundToInt(framesInInterval / elapsed) + " FPS";
            intervalStartTime = Time.realtimeSinceStartup;
            framesInInterval = 0;
        }
    }
}
