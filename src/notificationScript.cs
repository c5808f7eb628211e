using UnityEngine;
using UnityEngine.UI;

public class notificationScript : MonoBehaviour
{
    public static string notifText = string.Empty;
    public static float timeout;

    public void showNotification()
    {
        gameObject.SetActive(true);
        GetComponent<Text>().text = notifText;
        CancelInvoke("hideNotification");
        Invoke("hideNotification", timeout);
    }

    void OnDisable()
    {
        // Hidden itself, not just with its screen, it shows no notification any more.
        if (!gameObject.activeSelf)
        {
            notifText = string.Empty;
        }
    }

    void hideNotification()
    {
        notifText = string.Empty;
        // A notification already hidden by a new game or menu is dropped without completing.
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            FindObjectOfType<mainScript>().onNotificationComplete();
        }
    }
}
