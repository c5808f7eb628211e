/*
 * Fills the stats screen's five texts from mainScript's static totals each time it is enabled, so
 * the values are those at opening and do not update while the screen stays open.
 */
using UnityEngine;
using UnityEngine.UI;

public class statsScreenScript : MonoBehaviour
{
    void OnEnable()
    {
        transform.Find("GamesPlayed").GetComponent<Text>().text = mainScript.totalGamesPlayed.ToString();
        transform.Find("GamesWon").GetComponent<Text>().text = mainScript.totalGamesWonSinglePlayer.ToString();
        transform.Find("CoinsPocketed").GetComponent<Text>().text = mainScript.totalBallsPocketed.ToString();
        transform.Find("TimePlayed").GetComponent<Text>().text = mainScript.totalTimeFormated;
        transform.Find("BestScore").GetComponent<Text>().text = mainScript.ttBestScore.ToString();
    }
}
