/*
 * Shows a tappable icon that promotes another app. Start sends the placeholder "NOAPPOFDAY", which
 * schedules a retry that asks the native plugin again. MyEventHandler routes the plugin's reply
 * back into AppOfTheDayReady, which splits it into an icon URL, an id and a click URL, downloads
 * the icon onto spriteButton and activates the object, and a click then logs the id and opens that
 * URL. getIcon is a separate path: it picks an app by weight from a cached or bundled list, leaves
 * out the running app's own package, and refreshes the cache from the web. getTryCount is shared
 * by the retry path and getIcon, and OnEnable resets it.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AppOfTheDay : MMUSIAAppOfDayBase {

    public List<AppOfTheDayItem> lstIOS;
    public AppOfTheDayItem currentAppOfDayIos;
    public UITexture spriteButton;
    public bool succesLoad;
    public GameObject target;
    public string callback;
    /// <summary>
    /// Counts attempts for both the plugin retry (capped at 20) and getIcon (capped at 2); OnEnable
    /// resets it.
    /// </summary>
    private int getTryCount = 0;
    private string url = string.Empty;
    private string url2click = string.Empty;
    private string idAppOfDay = string.Empty;
    /// <summary>
    /// Set by AppOfTheDayReady and by getIcon; getIcon uses it to keep a single live copy.
    /// </summary>
    private static AppOfTheDay instance = null;
	private bool canClick;
    public static AppOfTheDay Instance
    {
        get { return instance; }
    }

    void Start()
    {
		if (!gameObject) 
			return;
		Debug.Log("Appofday start... " + gameObject.name);
        AppOfTheDayReady("NOAPPOFDAY");
    }

    //INVIA LA CALLBACK DA JAVA AL UNITYPLAYER
    public void AppOfTheDayReady(string AppOfDayParams)
    {
        instance = this;
        Debug.Log("params : " + AppOfDayParams);
        if (AppOfDayParams == "NOAPPOFDAY")
        {
            StartCoroutine(askAppOfDayAgain());
            return;
        }

        // Splits on the '§' character. A valid reply has exactly four fields: index 0 is not used,
        // 1 is the icon URL, 2 is the id sent with click logs and 3 is the link to open.
        string[] s_params = AppOfDayParams.Split("§"[0]);
        for (int i = 0; i < s_params.Length; i++) {
            Debug.Log("param " + i + " = " + s_params[i]);
        }
        if (s_params.Length == 4)
        {
            Debug.Log("Load Icon URL : " + url);
			url = s_params[1];
			idAppOfDay = s_params[2];
            url2click = s_params[3];
            StartCoroutine(loadAppOfTheDayIcon(url));
            gameObject.SetActiveRecursively(true);
        }
        else
        {
            Debug.Log("APPOFTHEDAY MISSING PARAMS !!! : "+s_params.Length);
        }

    }

    /// <summary>
    /// Waits one second, then asks the plugin again. Each "NOAPPOFDAY" reply comes back here, so at
    /// most 20 requests go out before the counter resets and the retries stop.
    /// </summary>
    IEnumerator askAppOfDayAgain()
    {
        yield return new WaitForSeconds(1f);
        getTryCount++;
        if (getTryCount > 20)
        {
            getTryCount = 0;
            yield break;
        } 
        AndroidPlugin.Mmusia.sendAppOfTheDay();
    }
    /// <summary>
    /// Makes a weighted pick from a list. It reads the persistent cache file unless forceLocal is
    /// set or the file is absent, and otherwise uses the bundled Resources text. Each line holds
    /// five ';'-separated fields: package, app name, store id, icon URL, weight.
    /// </summary>
    void getIcon(bool forceLocal)
    {
        getTryCount++;
        if (getTryCount > 2)
        {
            return;
        } 
        if (succesLoad)
        {
            return;
        }
        // Keeps one live component: a later copy takes the first one's texture and removes itself.
        if (instance != null && instance != this) {
            spriteButton.mainTexture = instance.spriteButton.mainTexture;
            Destroy(this);
            return;
        } 
        instance = this;
        DontDestroyOnLoad(this);

        lstIOS = new List<AppOfTheDayItem>();

        if (File.Exists(Application.persistentDataPath + "/appofdayios") && !forceLocal)
        {
            string text = File.ReadAllText(Application.persistentDataPath + "/appofdayios");

            string[] lines = text.Split("\n"[0]);
            // A cache with fewer than three lines, or with no five-field line, is deleted. The
            // bundled list is then used through a recursive call, which also counts toward the try
            // limit.
            if (lines.Length < 3)
            {
                File.Delete(Application.persistentDataPath + "/appofdayios");
                getIcon(true);
                return;
            }

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i] != string.Empty)
                {
                    string[] info = lines[i].Split(";"[0]);
                    if (info.Length == 5)
                    {
                        lstIOS.Add(new AppOfTheDayItem(info[3], info[0], info[1],info[2], int.Parse(info[4])));
                    }
                }
            }
            if (lstIOS.Count == 0) {
                File.Delete(Application.persistentDataPath + "/appofdayios");
                getIcon(true);
                return;
            }

        }
        else
        {

            TextAsset infoCompaign = (TextAsset)Resources.Load("appofdayios", typeof(TextAsset));
            string[] lines = infoCompaign.text.Split("\n"[0]);

            for (int i = 0; i < lines.Length; i++)
            {
                if (lines[i] != string.Empty)
                {
                    string[] info = lines[i].Split(";"[0]);
                    if (info.Length == 5)
                    {
                        lstIOS.Add(new AppOfTheDayItem(info[3], info[0], info[1],info[2], int.Parse(info[4])));
                    }
                }
            }


        }

        string currentPackage = PluginScript.Instance.getPName();
        // Drops the running app so it never promotes itself.
        lstIOS = lstIOS.FindAll(x => x.PackageName != currentPackage);

        // Each item owns the range WeightStart..WeightEnd. With weights 2 and 3, the ranges are
        // 0..2 and 2..5 and total is 5.
        int total = 0;
        for (int i = 0; i < lstIOS.Count; i++)
        {
            lstIOS[i].WeightStart = total;
            total += lstIOS[i].Weight;
            lstIOS[i].WeightEnd = total;
        }

        // Gives a value from 1 to total. In the example, 1 or 2 selects the first item, because
        // the first matching range wins at the shared bound 2, and 3 to 5 select the second.
        int randomValue = Random.Range(0, total) + 1;

        for (int i = 0; i < lstIOS.Count; i++)
        {
            if (lstIOS[i].WeightStart <= randomValue && lstIOS[i].WeightEnd >= randomValue)
            {
                currentAppOfDayIos = lstIOS[i];
                break;
            }
        }

        // Happens when every weight is 0: total is 0, randomValue is 1 and no range reaches it, so
        // a uniform pick is made instead.
        if (currentAppOfDayIos == null)
        {
            Debug.LogWarning("App Of The Day Empty with Weight Method !");
            currentAppOfDayIos = lstIOS[Random.Range(0, lstIOS.Count)];
        }

        StartCoroutine(loadAppOfTheDayIcon(currentAppOfDayIos.Icon));
        // Refreshes the cache in the background for the next call; the pick above already used the
        // old list.
        StartCoroutine(loadAppListFromWeb());

        succesLoad = true;

    }

    void OnEnable()
    {
        // Once an app has been chosen, re-enabling does nothing; otherwise the request cycle
        // starts over with a fresh counter.
        if (currentAppOfDayIos != null) return;
        getTryCount = 0;
        AppOfTheDayReady("NOAPPOFDAY");
    }

    /// <summary>
    /// A click counts only when the button is pressed and released while the pointer stays over the
    /// object; leaving the object clears canClick.
    /// </summary>
    void OnMouseOver() {
		if(Input.GetMouseButtonDown(0))
			canClick = true;
		if(Input.GetMouseButtonUp(0) && canClick) 
			OnClick();
	}
	void OnMouseExit() {
		canClick = false;
	}
	public void OnClick()
    {
        // The click URL may arrive as the literal text "null", which is treated the same as having
        // no link.
        if (url2click != string.Empty && url2click != "null")
        {
			AndroidPlugin.Mmusia.logAppOfDayClick(idAppOfDay);
            Application.OpenURL(url2click);
        }
    }

    IEnumerator loadAppListFromWeb()
    {



        // On success, the downloaded text replaces the cache file that getIcon reads; on error,
        // the old file is left alone.
        WWW www = new WWW("http://api.renrivan.com/ios/appofdayios.txt");
        yield return www;
        if (www.error == null)
        {
            File.WriteAllText(Application.persistentDataPath + "/appofdayios", www.text);
            yield break;
        }
        yield break;
    }

    IEnumerator loadAppOfTheDayIcon(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // On success, the texture is shown and the optional target is notified by method name,
        // with no error if nothing handles it. On failure, the whole button hierarchy is hidden.
        if (www.error == null)
        {
            spriteButton.mainTexture = www.texture;

            if(target!=null && !string.IsNullOrEmpty(callback))
            {
                target.SendMessage(callback, SendMessageOptions.DontRequireReceiver);
            }

            yield break;
        } 
        else
        {
            gameObject.SetActiveRecursively(false);
        }


    }

    public class AppOfTheDayItem
    {
        public string Icon;
        public string PackageName;
        public string AppName;
        public string AppStoreID;
        public int Weight;
        public int WeightStart;
        public int WeightEnd;
        public AppOfTheDayItem(string icon, string packageName, string appName, string appStoreID, int weigth)
        {
            Icon = icon;
            PackageName = packageName;
            AppName = appName;
            AppStoreID = appStoreID;
            Weight = weigth;
        }

    }
}
