/*
 * Rebuilds the scheduled alerts on Awake and on every pause or resume event. It clears
 * AndroidPlugin.Alerts, then adds one alert for each offset 1, 3, 7, 14, 21, 28 and 35, cycling
 * through four localized messages with the app name put in for %1s.
 */
using UnityEngine;

public class IOSLocalNotif : MonoBehaviour {

    void OnApplicationPause(bool pauseStatus) {
        createNotifs();
    }

    void Awake() {
        createNotifs();
    }

    public void createNotifs() {
        string name = TextManager.GetText("app_name");

        string[] tableau = { TextManager.GetText("res_notif_1").Replace("%1s",name), TextManager.GetText("res_notif_2").Replace("%1s", name), TextManager.GetText("res_notif_3").Replace("%1s", name), TextManager.GetText("res_notif_4").Replace("%1s", name)};

        AndroidPlugin.Alerts.clear();

        int[] listJour = { 1, 3, 7, 14, 21, 28, 35};

        for (int numJour = 0; numJour < listJour.Length; numJour++) {
            int jour = listJour[numJour];
            string txt = tableau[numJour % tableau.Length];
            AndroidPlugin.Alerts.add(jour, txt);
        }

    }
}
