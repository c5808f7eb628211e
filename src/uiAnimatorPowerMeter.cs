using UnityEngine;

public class uiAnimatorPowerMeter : MonoBehaviour
{
    public static float animTarget = 1f;
    public static float targetPosX;

    RectTransform thisRectTrans;
    float animValue = 1f;
    float animVel;

    void Start()
    {
        thisRectTrans = GetComponent<RectTransform>();
    }

    void Update()
    {
        // Menus animate on deltaTimeCustom, so the meters also slide away during pause.
        animValue = Mathf.SmoothDamp(animValue, animTarget, ref animVel, 0.15f, Mathf.Infinity, mainScript.deltaTimeCustom);
        thisRectTrans.SetAnchoredPositionX(targetPosX * (1f - animValue));
    }
}
