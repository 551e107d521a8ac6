/*
 * Shows one suggested app as a tappable icon. AppOfTheDayReady handles a '§'-separated message:
 * with four fields it loads the icon and shows the object, and the "NOAPPOFDAY" marker only starts
 * a one-second counter tick. getIcon builds a weighted list from the cached file in persistent
 * data or from the bundled resource. It drops ignored and installed packages, picks one by weight,
 * loads its icon and refreshes the cache for a later pass. A loaded icon notifies target, a failed
 * load hides the object, and OnClick logs the id and opens the click URL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class AppOfTheDayWP8 : MonoBehaviour {
	/// <summary>
	/// Candidates are rebuilt from scratch on every getIcon pass that gets past its early returns.
	/// </summary>
	public List<AppOfTheDayItem> lstIOS;
	public AppOfTheDayItem currentAppOfDayIos;
	public UITexture spriteButton;
	public List<string> listIgnorePackageName = new List<string>();
	/// <summary>
	/// Set after a pick, so later getIcon calls return at once.
	/// </summary>
	public bool succesLoad;
	public GameObject target;
	/// <summary>
	/// Message sent to target once the icon texture arrives; a null target or an empty name skips
	/// it.
	/// </summary>
	public string callback;
	/// <summary>
	/// Shared by askAppOfDayAgain and getIcon, and reset in OnEnable.
	/// </summary>
	private int getTryCount;
	
	private string url = string.Empty;
	/// <summary>
	/// An empty value or the literal text "null" makes OnClick do nothing.
	/// </summary>
	private string url2click=string.Empty;
	private string idAppOfDay=string.Empty;
	
	#region MUTITON
	/// <summary>
	/// Assigned only inside getIcon.
	/// </summary>
	private static AppOfTheDayWP8 instance = null;
	public static AppOfTheDayWP8 Instance
	{
		get
		{
			return instance;
		}
	}
	#endregion MUTITON
	
	
	void Start(){
		AppOfTheDayReady("NOAPPOFDAY");
	}
	public void AppOfTheDayReady(string AppOfDayParams){
		if(AppOfDayParams=="NOAPPOFDAY"){
			StartCoroutine(askAppOfDayAgain());
		}else{
			// Needs exactly four fields; for "a§b§c§d" the icon URL is b, the id is c and the
			// click URL is d. Field 0 is ignored, and any other field count changes nothing.
			string[] fields=AppOfDayParams.Split("§"[0]);
			if(fields.Length==4){
				url = fields[1];
				idAppOfDay=fields[2];
				url2click = fields[3];
				StartCoroutine(loadAppOfTheDayIcon(url));
				// Shown before the icon arrives; loadAppOfTheDayIcon hides it again if the
				// download fails.
				gameObject.SetActiveRecursively(true);
			}else{
				
			}
		}
	}
	private IEnumerator askAppOfDayAgain() {
      yield return new WaitForSeconds(1);
	  getTryCount++;
	  // The counter wraps back to 0 on its 21st tick.
	  if(getTryCount>20){
		 getTryCount=0;  
	  }
    }
	
	
	
	private void getIcon(bool forceLocal) {
		getTryCount++;
		// The recursive getIcon(true) calls count too: a bad cache uses call 1 and the resource
		// fallback uses call 2.
		if(getTryCount>2){
			return;
		}
		if(succesLoad){
			return;
		}
		// Singleton: a later copy destroys itself and its GameObject.
		if(instance != null && instance != this)
		{
			Destroy(this);
			Destroy(gameObject);
			return;
		}
		else
		{
			instance = this;
		}
		DontDestroyOnLoad(this);
		lstIOS = new List<AppOfTheDayItem>();
		if (File.Exists(Application.persistentDataPath + "/appofdayios") && !forceLocal)
		{
		
			string text = WorkAround.IO.File.ReadAllText(Application.persistentDataPath + "/appofdayios");
			string[] lignes = text.Split("\n"[0]);
			// Fewer than three lines marks the cache as corrupt, so it is deleted and the bundled
			// resource is parsed instead.
			if (lignes.Length < 3)
			{
				File.Delete(Application.persistentDataPath + "/appofdayios");
				getIcon(true);
				return;
			}
			for (int i = 0; i < lignes.Length; i++)
			{
				if (lignes[i] != string.Empty)
				{
					string[] cols = lignes[i].Split(";"[0]);
					int weight;
					// Line format is package;name;storeID;icon;weight. Lines with a different
					// field count or a non-integer weight are skipped.
					if (cols.Length == 5 && int.TryParse(cols[4], out weight))
					{
						lstIOS.Add(new AppOfTheDayItem(cols[3], cols[0], cols[1], cols[2], weight));
					}
				}
			}
			if (lstIOS.Count == 0)
			{
				File.Delete(Application.persistentDataPath + "/appofdayios");
				getIcon(true);
				return;
			}
		}
		else
		{
			TextAsset txt = (TextAsset)Resources.Load("appofdayios", typeof(TextAsset));
			string[] lignes = txt.text.Split("\n"[0]);
			for (int i = 0; i < lignes.Length; i++)
			{
				if (lignes[i] != string.Empty)
				{
					string[] cols = lignes[i].Split(";"[0]);
					int weight;
					if (cols.Length == 5 && int.TryParse(cols[4], out weight))
					{
						lstIOS.Add(new AppOfTheDayItem(cols[3], cols[0], cols[1], cols[2], weight));
					}
				}
			}
		}
		if (listIgnorePackageName.Count != 0){
			// Walks backward so RemoveAt does not shift entries not yet checked.
			for (int i = lstIOS.Count - 1; i >= 0; i--){
				for (int j = 0; j < listIgnorePackageName.Count; j++){
					if (lstIOS[i].PackageName == listIgnorePackageName[j]){
						lstIOS.RemoveAt(i);
						break;
					}
				}
			}
		}
		// Packages already on the device are dropped; a null array skips this step.
		string[] packAppOnDevice = PluginScript.Instance.getPackageUser();
		if (packAppOnDevice != null)
		{
			for (int i = lstIOS.Count - 1; i >= 0; i--)
			{
				for (int j = 0; j < packAppOnDevice.Length; j++)
				{
					if (lstIOS[i].PackageName == packAppOnDevice[j])
					{
						lstIOS.RemoveAt(i);
						break;
					}
				}
			}
		}
		// Builds cumulative ranges: weights 3 and 2 give [0,3] and [3,5], with a total of 5.
		int totalWeight = 0;
		for (int i = 0; i < lstIOS.Count; i++)
		{
			lstIOS[i].WeightStart = totalWeight;
			totalWeight += lstIOS[i].Weight;
			lstIOS[i].WeightEnd = totalWeight;
		}
		// The integer Random.Range excludes its maximum, so random lies in 1..total. Shared bounds
		// go to the earlier item, so 3 picks the first one.
		int random = Random.Range(0, totalWeight) + 1;
		for (int i = 0; i < lstIOS.Count; i++)
		{
			if (lstIOS[i].WeightStart <= random && lstIOS[i].WeightEnd >= random)
			{
				currentAppOfDayIos = lstIOS[i];
				break;
			}
		}
		// Reached when no range matched, for example when all weights are zero: total is 0 and
		// random is 1.
		if (currentAppOfDayIos == null)
		{
			Debug.LogWarning("App Of The Day Empty with Weight Method !");
			currentAppOfDayIos = lstIOS[Random.Range(0, lstIOS.Count)];
		}

		StartCoroutine(loadAppOfTheDayIcon(currentAppOfDayIos.Icon));
		// Only rewrites the cache file, which is read on a later getIcon pass.
		StartCoroutine(loadAppListFromWeb());
		succesLoad = true;
	}
	private void OnEnable() {
		getTryCount = 0;
		
		AppOfTheDayReady("NOAPPOFDAY");
	}
	private void OnClick() {
		if(url2click!= string.Empty && url2click!="null"){
			AndroidPlugin.Mmusia.logAppOfDayClick(idAppOfDay);
			Application.OpenURL(url2click);
		}
	}
	void Update() {

	}
	private IEnumerator loadAppListFromWeb() {
		WWW www = new WWW("https://api.appstudio.example/ios/appofdayios.txt");
		yield return www;
		
		// On error the existing cache is left as it is.
		if (www.error == null)
		{
			WorkAround.IO.File.WriteAllText(Application.persistentDataPath + "/appofdayios", www.text);
		}
	}
	private IEnumerator loadAppOfTheDayIcon(string url) {
		WWW www = new WWW(url);
		yield return www;
		if (www.error == null)
		{
			spriteButton.mainTexture = www.texture;
			if(target!=null && !string.IsNullOrEmpty(callback)){
				// DontRequireReceiver means no error is raised if target has no such method.
				target.SendMessage(callback,SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			gameObject.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// One candidate app; getIcon fills WeightStart and WeightEnd before the random pick.
	/// </summary>
	public class AppOfTheDayItem {
		private string _icon;
		private string _packageName;
		private string _appName;
		private string _appStoreID;
		private int _weight;
		private int _weightStart;
		private int _weightEnd;
		
		public AppOfTheDayItem(string icon, string packageName, string appName, string appStoreID, int weigth) {
			_icon = icon;
			_packageName = packageName;
			_appName = appName;
			_appStoreID = appStoreID;
			_weight = weigth;
		}
		public string Icon {
			get { return _icon; }
			set { _icon = value; }
		}
		public string PackageName {
			get { return _packageName; }
			set { _packageName = value; }
		}
		public string AppName {
			get { return _appName; }
			set { _appName = value; }
		}
		public string AppStoreID {
			get { return _appStoreID; }
			set { _appStoreID = value; }
		}
		public int Weight {
			get { return _weight; }
			set { _weight = value; }
		}
		public int WeightStart {
			get { return _weightStart; }
			set { _weightStart = value; }
		}
		public int WeightEnd {
			get { return _weightEnd; }
			set { _weightEnd = value; }
		}
	}
}
