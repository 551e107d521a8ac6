/*
 * Routes the game's calls to the Android plugin's services and, for more games and news, to
 * mmusia, and passes answers back to listeners through three events. Ads show only while pub is
 * true, using the placement picked by changeDefaultPub. The saved game lives in dataCloud: each
 * save writes the whole dictionary as "key/value" lines to state slot 0, and DataCloud reads such
 * text back, raising CloudChange for each entry and CloudFinish once at the end. The first
 * instance is set in Awake and kept across scenes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

/*
 * The bridge to the Android plugin and to mmusia: analytics, ads, sharing, game services,
 * cloud save and in-app purchases. The plugin answers through MyEventHandler.
 */
public class PluginScript : MonoBehaviour
{
	// Ad placements, chosen by changeDefaultPub
	public PubAndroid[] listPubAndroid = new PubAndroid[2];

	// Ads are shown while no pack has been bought
	public bool pub = true;

	public event Action<string> CloudChange;
	public event Action CloudFinish;
	public event Action<bool, InAppType, string> InAppTransaction;

	private int defaultPub;
	private bool isSigned;

	// The saved game: key/value entries
	private Dictionary<string, int> dataCloud = new Dictionary<string, int>();

	private static PluginScript instance = null;
	public static PluginScript Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		// A second copy removes itself and its GameObject, so Instance keeps pointing at the first
		// one.
		if (instance != null && instance != this)
		{
			Destroy(this);
			Destroy(this.gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(instance);
	}

	void Start()
	{
		AndroidPlugin.GameServices.signIn();
	}

	public void track(string page)
	{
		AndroidPlugin.Analytics.track(page);
	}

	// Ads

	public void changeDefaultPub(int id)
	{
		// The id is not checked here; showPub uses it as an index into listPubAndroid, so with the
		// default two-slot array it must be 0 or 1.
		defaultPub = id;
	}

	public void showPub()
	{
		if (!pub)
			return;

		PubAndroid p = listPubAndroid[defaultPub];
		// posX and posY are joined by bitwise OR into the single position argument.
		AndroidPlugin.Ads.show(p.identifier, p.provider.ToString(), p.type.ToString(), (int)p.posX | (int)p.posY);
	}

	public void hidePub()
	{
		AndroidPlugin.Ads.hide();
	}

	// mmusia

	public void showMoreGames()
	{
		mmusia.Instance.checkUIRoot();
		mmusia.Instance.showMoreGames();
	}

	public void showNews()
	{
		mmusia.Instance.checkUIRoot();
		mmusia.Instance.showNews();
	}

	public void showPromo()
	{
		AndroidPlugin.Mmusia.showPromo();
	}

	public void showAsk4Rate()
	{
		AndroidPlugin.Mmusia.showAsk4Rate();
	}

	// Social

	public void showFacebook(string pageId)
	{
		AndroidPlugin.Social.showFacebook(pageId);
	}

	public void share(string text, string subject, string title, string url)
	{
		AndroidPlugin.Social.share(text, subject, title, url);
	}

	// Game services

	public void sign()
	{
		isSigned = true;
	}

	public void submitScore(int idLeaderboard, int score)
	{
		AndroidPlugin.GameServices.submitScore(idLeaderboard, score);
	}

	public void submitAchievement(int idAchievement, int percent)
	{
		// idAchievement indexes ManagerScript's listAchievements, and that entry is the id sent to
		// the plugin.
		AndroidPlugin.GameServices.submitAchievement(ManagerScript.Instance.listAchievements[idAchievement], percent);
	}

	public void showLeaderboardAchievements()
	{
		// isSigned stays false until sign is called; until then this asks for sign-in instead of
		// showing achievements.
		if (isSigned)
			AndroidPlugin.GameServices.showAchievements();
		else
			AndroidPlugin.GameServices.signIn();
	}

	// Cloud save

	public void initCloud()
	{
		AndroidPlugin.GameServices.loadState(0);
	}

	public void saveIntForCloud(string key, int value)
	{
		// The key is added or overwritten first, so every save sends the full set, not just this
		// entry.
		dataCloud[key] = value;

		StringBuilder data = new StringBuilder();
		foreach (KeyValuePair<string, int> entry in dataCloud)
			data.Append(entry.Key + "/" + entry.Value + "\n");

		AndroidPlugin.GameServices.saveState(0, Encoding.UTF8.GetBytes(data.ToString()));
	}

	public void saveBoolForCloud(string key, bool value)
	{
		saveIntForCloud(key, value ? 1 : 0);
	}

	// The saved game came back: each entry, then the end
	public void DataCloud(byte[] data)
	{
		// Null data skips parsing but still raises CloudFinish.
		if (data != null)
		{
			foreach (string entry in Encoding.UTF8.GetString(data).Split('\n'))
			{
				string[] values = entry.Split('/');
				// Lines without exactly one '/', such as the empty line after the last '\n', are
				// skipped.
				if (values.Length != 2)
					continue;

				// int.Parse throws on a non-numeric value, which ends the loop before CloudFinish
				// is raised.
				dataCloud[values[0]] = int.Parse(values[1]);
				// Listeners get the raw "key/value" line, not the parsed number.
				if (CloudChange != null)
					CloudChange(entry);
			}
		}

		if (CloudFinish != null)
			CloudFinish();
	}

	// In-app purchases

	public void BuyFeature(string id, string payload)
	{
		AndroidPlugin.Inapp.purchase(id, payload);
	}

	public void transaction(bool add, InAppType type, string id)
	{
		if (InAppTransaction != null)
			InAppTransaction(add, type, id);
	}

	// Device

	public string getPName()
	{
		return AndroidPlugin.Device.packageName();
	}

	public string[] getPackageUser()
	{
		return AndroidPlugin.Device.installedPackages();
	}
}
