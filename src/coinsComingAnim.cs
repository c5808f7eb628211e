/*
 * Eases the object's local position to its parent's origin with SmoothDamp over a 0.15 s smooth
 * time, snaps it there within 0.01 and disables itself; enabling again restarts from rest.
 */
using UnityEngine;

public class coinsComingAnim : MonoBehaviour
{
    Vector3 animVel;

    void OnEnable()
    {
        animVel = Vector3.zero;
    }

    void Update()
    {
        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, Vector3.zero, ref animVel, 0.15f);
        if (transform.localPosition.magnitude < 0.01f)
        {
            transform.localPosition = Vector3.zero;
            enabled = false;
        }
    }
}
