/*
 * Shows a modal message whose text, labels and layout come from static fields, which must be set
 * before the box is enabled, since OnEnable reads them on every showing. Awake needs a mainScript
 * in the scene and wires Cancel to backButtonFunctions and Yes to messageBoxOnYes.
 */
using UnityEngine;
using UnityEngine.UI;

public class messageBoxScript : MonoBehaviour
{
    public static string msgText = string.Empty;
    public static string msgConfirmCallback1 = string.Empty;
    public static string msgConfirmCallback2 = string.Empty;
    public static string[] msgBtnsText = new string[] { "CANCEL", "YES" };
    public static MESSAGE_TYPE messageType;

    GameObject cancelBtnObj, yesBtnObj;

    void Awake()
    {
        mainScript mainScriptComp = FindObjectOfType<mainScript>();
        cancelBtnObj = transform.Find("CancelBtn").gameObject;
        yesBtnObj = transform.Find("YesBtn").gameObject;
        cancelBtnObj.GetComponent<Button>().onClick.AddListener(mainScriptComp.backButtonFunctions);
        yesBtnObj.GetComponent<Button>().onClick.AddListener(mainScriptComp.messageBoxOnYes);
    }

    void OnEnable()
    {
        transform.Find("Text").GetComponent<Text>().text = msgText;
        // In OK mode the cancel button becomes the single OK button, so OK still runs
        // backButtonFunctions.
        if (messageType == MESSAGE_TYPE.OK)
        {
            cancelBtnObj.transform.Find("Text").GetComponent<Text>().text = "OK";
            yesBtnObj.SetActive(false);
        }
        else
        {
            cancelBtnObj.transform.Find("Text").GetComponent<Text>().text = msgBtnsText[0];
            yesBtnObj.transform.Find("Text").GetComponent<Text>().text = msgBtnsText[1];
            yesBtnObj.SetActive(true);
        }
    }
}
