/*
 * Fetches a comma-separated status line at startup and stores it in static fields for other code
 * to read: latest version, whether online play is on, its cost, and TS. A failed or empty reply
 * waits 120 seconds and starts the check again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ServerCheck : MonoBehaviour {

    public static int latest_version;
    public string url = "http://www.games.example/app/check.php?a=survival";
    public int my_version;
    public static bool onlinemultiplayer;
    public static int onlineCost;
    public static double TS;
    public static bool UPDATED;

    public static bool latest = true;

    private WaitForSeconds retry = new WaitForSeconds(120);

    private void Awake()
    {
        UPDATED = false;
        TS = 1072574834;
        StartCoroutine(Check());
        onlineCost = Definitions.kOnlinePlayCost;
    }

    IEnumerator Check()
    {
        WWW hs_get = new WWW(url);
        yield return hs_get;
        if (hs_get.error != null)
        {
            yield return retry;
            StartCoroutine(Check());
        }
        else
        {
            if (hs_get.text.Length > 0 && hs_get.text != string.Empty)
            {
                // Take a reply of 7,1,20 plus a fourth number: it gives latest_version 7, online
                // play on and cost 20, and with my_version 6, latest becomes false. A field that
                // is missing or not an integer throws, which ends the check with no retry.
                string[] rows = hs_get.text.Split(","[0]);
                latest_version = int.Parse(rows[0]);
                onlinemultiplayer = int.Parse(rows[1]) == 1;
                latest = my_version >= latest_version;
                onlineCost = int.Parse(rows[2]);
                TS = int.Parse(rows[3]);
                UPDATED = true;

                GameController.instance.networkManager.onlineMultiplayerButton.SetActive(true);
                GameController.instance.networkManager.onlineMultiplayerCost.text = string.Empty;
            }
            else
            {
                yield return retry;
                StartCoroutine(Check());
            }
        }
    }
}
