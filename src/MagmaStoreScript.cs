/*
 * Runs a store panel of five in-app purchase packs that slides into and out of view. Start wires
 * the pack and back buttons, writes each pack's amount with thousands separators, subscribes
 * onInApp to PluginScript's transaction event and disables the buttons. goIn and goOut start a
 * LinearAction slide that Update advances, and the buttons come back on when a slide in finishes.
 * A pack press sets isBuying and requests the purchase; the transaction callback then adds the
 * pack's amount to the stored nbStar count, or shows an error popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagmaStoreScript : MonoBehaviour {

    public MenuScript menuScript;
    public PriceUpgradeInfoScript puis;
    LinearAction action;
    bool isMoving;
    bool isIn;

    public tk2dButton back;


    public tk2dButton[] listItem = new tk2dButton[5];
    public tk2dTextMesh[] listItemValue = new tk2dTextMesh[5];

    bool isBuying;

    static Dictionary<string, int> db;

    void Start() {
        for (int i = 0; i < 5; ++i) {
            listItem[i].ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(onItem);
        }
        back.ButtonPressedEvent += new tk2dButton.ButtonHandlerDelegate(onBack);



        for (int i = 0; i < 5; ++i) {
            listItemValue[i].text =""+ virgule(puis.starByPack[i]);
            listItemValue[i].Commit();
        }
        action = new LinearAction();
        PluginScript.Instance.InAppTransaction += new System.Action<bool, InAppType, string>(onInApp);
        disableBtn();
    }

    /// <summary>
    /// Formats a positive amount with commas every three digits, padding inner groups to three
    /// digits: 1005 becomes 1,005 and 2500000 becomes 2,500,000. Zero or a negative amount gives an
    /// empty string.
    /// </summary>
    string virgule(int price) {
        string res = string.Empty;
        while (price > 0) {
            int cur = price % 1000;
            // A remainder of at least 1000 means a higher group follows, so only then is this
            // group padded and given a leading comma.
            if (price-cur >= 1000) {
                if (cur < 10) {
                    res = ",00" + cur + res;
                } else if (cur < 100) {
                    res = ",0" + cur + res;
                } else {
                    res = "," + cur + res;
                }
            } else {
                res = "" + cur + res;
            }
            price = price / 1000; 
        }
        return res;
    }

    /// <summary>
    /// Ignores transactions unless a purchase was started from this panel. On success, it adds the
    /// matching pack's amount to nbStar, saves it locally and to the cloud, sets noPub and hides
    /// any ad being shown. A product id that matches no case stores the count unchanged and still
    /// sets noPub.
    /// </summary>
    public void onInApp(bool buy, InAppType type, string idInApp) {
        if (isBuying == false) {
            return;
        }
        if (buy) {
            int ns = PlayerPrefs.GetInt("nbStar", 0);
            switch (idInApp) {
                case "com.renrivan.game.shooter.pack1":
                    PluginScript.Instance.track("/AskBuyPack/pack1/TransactionAccepted");
                    ns += puis.starByPack[0];
                    break;
                case "com.renrivan.game.shooter.pack2":
                    PluginScript.Instance.track("/AskBuyPack/pack2/TransactionAccepted");
                    ns += puis.starByPack[1];
                    break;
                case "com.renrivan.game.shooter.pack3":
                    PluginScript.Instance.track("/AskBuyPack/pack3/TransactionAccepted");
                    ns += puis.starByPack[2];
                    break;
                case "com.renrivan.game.shooter.pack4":
                    PluginScript.Instance.track("/AskBuyPack/pack4/TransactionAccepted");
                    ns += puis.starByPack[3];
                    break;
                case "com.renrivan.game.shooter.pack5":
                    PluginScript.Instance.track("/AskBuyPack/pack5/TransactionAccepted");
                    ns += puis.starByPack[4];
                    break;
            }
            PlayerPrefs.SetInt("nbStar", ns);
            PluginScript.Instance.saveIntForCloud("nbStar", ns);

            PlayerPrefs.SetInt("noPub", 1);
            PluginScript.Instance.saveBoolForCloud("noPub", true);
            if (PluginScript.Instance.pub) {
                PluginScript.Instance.hidePub();
                PluginScript.Instance.pub = false;
            }
            PlayerPrefs.Save();
        } else {
            disableBtn();
            PluginScript.Instance.track("/AskBuyPack/Error");
            menuScript.showPopup("", TextManager.GetText("ErrorInApp"), false, "", "", false);
        }
    }

    /// <summary>
    /// Removing a newly created delegate works because delegate removal matches by method and
    /// target.
    /// </summary>
    public void OnDestroy() {
        PluginScript.Instance.InAppTransaction -= new System.Action<bool, InAppType, string>(onInApp);
    }

    /// <summary>
    /// Turns the buttons back on after a popup answer, whatever the response.
    /// </summary>
    void onPopup(bool response) {
        enableBtn();
    }

    void onItem(tk2dButton btn) {
        menuScript.playSndBtn();
        string id = "";
        // The pack index is the number after the last 'm' in the button's object name, so names
        // must end in 0 to 4 to match a pack.
        int p = int.Parse(btn.name.Substring(btn.name.LastIndexOf('m') + 1));
        switch (p) {
            case 0:
                id = "com.renrivan.game.shooter.pack1";
                PluginScript.Instance.track("AskBuyPack/pack1");
                break;
            case 1:
                id = "com.renrivan.game.shooter.pack2";
                PluginScript.Instance.track("AskBuyPack/pack2");
                break;
            case 2:
                id = "com.renrivan.game.shooter.pack3";
                PluginScript.Instance.track("AskBuyPack/pack3");
                break;
            case 3:
                id = "com.renrivan.game.shooter.pack4";
                PluginScript.Instance.track("AskBuyPack/pack4");
                break;
            case 4:
                id = "com.renrivan.game.shooter.pack5";
                PluginScript.Instance.track("AskBuyPack/pack5");
                break;
        }
        // The flag is set before the purchase request so that onInApp accepts the result.
        isBuying = true;
        PluginScript.Instance.BuyFeature(id, "Try buy - " + id);
    }

    void onBack(tk2dButton btn) {
        menuScript.playSndBtn();
        menuScript.goUpgradeMenu(1);
    }

    /// <summary>
    /// Slides from y = -960 to 0; the buttons stay disabled until Update sees the slide finish.
    /// </summary>
    public void goIn() {
        isIn = true;
        isMoving = true;
        action.endPos = new Vector2(0, 0);
        action.init(new Vector2(0, -960));

    }

    /// <summary>
    /// The ad is hidden and the buttons disabled at once, before sliding from 0 down to -960.
    /// </summary>
    public void goOut() {
        PluginScript.Instance.hidePub();
        disableBtn();
        isIn = false;
        isMoving = true;
        action.endPos = new Vector2(0, -960);
        action.init(new Vector2(0, 0));
    }

    public void Update() {
        if (isMoving) {
            // Moves 500 units per second, scaled by ConfigManager's vertical MulScale.
            Vector2 pos = action.moveMenu(500 * Time.deltaTime * ConfigManager.Instance.MulScale.y);
            transform.localPosition = pos;
            if (action.isFinished()) {
                isMoving = false;
                // Only a finished slide in shows the ad and enables the buttons; a finished slide
                // out does nothing more.
                if (isIn) {
                    PluginScript.Instance.changeDefaultPub(1);
                    PluginScript.Instance.showPub();
                    enableBtn();
                }
            }
        } else if(isIn){
            if (Input.GetKeyDown(KeyCode.Escape)) {
                Debug.LogWarning("Escape");
                onBack(null);
            }
        }
    }

    /// <summary>
    /// Covers every tk2dButton under this object, including the back button.
    /// </summary>
    public void disableBtn() {
        tk2dButton[] list = this.gameObject.GetComponentsInChildren<tk2dButton>();
        foreach (tk2dButton it in list) {
            it.enabled = false;
        }
    }

    public void enableBtn() {
        tk2dButton[] list = this.gameObject.GetComponentsInChildren<tk2dButton>();
        foreach (tk2dButton it in list) {
            it.enabled = true;
        }
    }
}
