/*
 * Shows a rate prompt when askToRate activates it. Awake wires RateBtn and CloseBtn; rating opens
 * the paid or free game's address, chosen by mainScript.HD_VERSION, then hides the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class rateGameMsgScript : MonoBehaviour
{
    void Awake()
    {
        transform.Find("RateBtn").GetComponent<Button>().onClick.AddListener(onClickRate);
        transform.Find("CloseBtn").GetComponent<Button>().onClick.AddListener(disableMessage);
    }

    public void disableMessage()
    {
        gameObject.SetActive(false);
    }

    public void askToRate()
    {
        gameObject.SetActive(true);
    }

    public void onClickRate()
    {
        Application.OpenURL(mainScript.HD_VERSION ? mainScript.URL_PAID_GAME : mainScript.URL_FREE_GAME);
        disableMessage();
    }
}
