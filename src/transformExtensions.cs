/*
 * Helpers that change one axis of a position, local position, scale or anchored position and keep
 * the others. C# does not allow assigning to one field of a struct returned by a property, so each
 * helper builds a whole new vector: position (1, 2, 3) with SetPositionX(5) becomes (5, 2, 3).
 */
using UnityEngine;

public static class transformExtensions
{
    public static void SetPositionX(this Transform trans, float x)
    {
        trans.position = new Vector3(x, trans.position.y, trans.position.z);
    }

    public static void SetLocalPositionY(this Transform trans, float y)
    {
        trans.localPosition = new Vector3(trans.localPosition.x, y, trans.localPosition.z);
    }

    public static void SetScaleX(this Transform trans, float x)
    {
        trans.localScale = new Vector3(x, trans.localScale.y, trans.localScale.z);
    }

    public static void SetScaleZ(this Transform trans, float z)
    {
        trans.localScale = new Vector3(trans.localScale.x, trans.localScale.y, z);
    }

    public static void SetAnchoredPositionX(this RectTransform trans, float x)
    {
        trans.anchoredPosition = new Vector2(x, trans.anchoredPosition.y);
    }
}
