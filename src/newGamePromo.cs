/*
 * Keeps the static promoActive true while this object is enabled; the close handler hides the
 * object, which clears the flag.
 */
using UnityEngine;

public class newGamePromo : MonoBehaviour
{
    public static bool promoActive = false;

    void OnEnable()
    {
        promoActive = true;
    }

    void OnDisable()
    {
        promoActive = false;
    }

    public void onClickMoreGamesClose()
    {
        gameObject.SetActive(false);
    }
}
