/*
 * Stand-in for the game's native Android plugin (ads, analytics, billing, game services, sign-in,
 * notifications, sharing): these services are not rebuilt. Each call prints one line; answers
 * come back through the scene's one EventHandler, on the next frame as the plugin's callbacks
 * do (the app of the day at once). Sign-in succeeds, the saved-game slot is a file in
 * persistentDataPath, a purchase always answers unpaid, and the app of the day is the setting
 * APP_OF_THE_DAY ("name§icon§id§url", the icon a file or a URL), or none while it is unset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace AndroidPlugin
{
	public class EventHandler : MonoBehaviour
	{
		public static EventHandler Instance { get; private set; }
		static readonly Queue<Action<EventHandler>> pending = new Queue<Action<EventHandler>>();

		internal static void Post(Action<EventHandler> callback) => pending.Enqueue(callback);

		void Awake()
		{
			if (Instance != null) return;
			Instance = this;
			pending.Clear();
		}

		void Update()
		{
			for (int n = pending.Count; n > 0 && Instance == this; n--) pending.Dequeue()(this);
		}

		public virtual void Mmusia_onAsk4RateClickYes() { }
		public virtual void Mmusia_onAsk4RateClickNeverAgain() { }
		public virtual void Mmusia_onAsk4RateClickLater() { }
		public virtual void Mmusia_AppOfTheDayReady(string key) { }
		public virtual void GameServices_onSignInFailed() { }
		public virtual void GameServices_onSignInSucceeded() { }
		public virtual void GameServices_onStateConflict(int stateKey, string resolvedVersion, byte[] localData, byte[] serverData) { }
		public virtual void GameServices_onStateLoaded(int statusCode, int stateKey, byte[] data) { }
		public virtual void GameServices_onAchievementsLoaded(int statusCode, List<GameServices.Achievements.Achievement> data) { }
		public virtual void Inapp_onBillingSupported(string yesNo) { }
		public virtual void Inapp_onPurchase(Inapp.PurchaseDetails item) { }
	}

	public static class Mmusia
	{
		// Answers at once, while the scene that asked is still there.
		public static void sendAppOfTheDay()
		{
			Host.Report("[mmusia] app of the day?");
			string app = Environment.GetEnvironmentVariable("APP_OF_THE_DAY");
			EventHandler.Instance?.Mmusia_AppOfTheDayReady(string.IsNullOrEmpty(app) ? "NOAPPOFDAY" : app);
		}
		public static void logAppOfDayClick(string id) => Host.Report("[mmusia] app of the day click " + id);
		public static void showPromo() => Host.Report("[mmusia] promo");
		public static void showAsk4Rate() => Host.Report("[mmusia] ask for a rating");
	}

	public static class Alerts
	{
		public static void clear() => Host.Report("[alerts] clear");
		public static void add(int days, string text) => Host.Report("[alerts] in " + days + " days: " + text);
	}

	public static class GameServices
	{
		public static class Achievements
		{
			public class Achievement
			{
				public string id;
				public int state;
			}
		}

		static string Slot(int key) => Path.Combine(Application.persistentDataPath, "cloud-state" + key);

		public static void signIn()
		{
			Host.Report("[games] sign in");
			EventHandler.Post(h => h.GameServices_onSignInSucceeded());
		}

		public static void loadState(int key)
		{
			Host.Report("[games] load state " + key);
			byte[] data = File.Exists(Slot(key)) ? File.ReadAllBytes(Slot(key)) : null;
			EventHandler.Post(h => h.GameServices_onStateLoaded(data == null ? 1 : 0, key, data));
		}

		public static void saveState(int key, byte[] data)
		{
			Host.Report("[games] save state " + key);
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllBytes(Slot(key), data);
		}

		public static void submitScore(int leaderboard, int score) => Host.Report("[games] score " + score + " to leaderboard " + leaderboard);
		public static void submitAchievement(string id, int percent) => Host.Report("[games] achievement " + id + " " + percent + "%");
		public static void showAchievements() => Host.Report("[games] show achievements");
	}

	public static class Inapp
	{
		public class PurchaseDetails
		{
			public string productId;
			public string purchaseState;
		}

		public static void purchase(string productId, string payload)
		{
			Host.Report("[billing] purchase " + productId);
			EventHandler.Post(h => h.Inapp_onPurchase(new PurchaseDetails { productId = productId, purchaseState = "1" }));
		}
	}

	public static class Ads
	{
		public static void show(string identifier, string provider, string type, int position) =>
			Host.Report("[ads] show " + type + " " + identifier + " from " + provider + " at " + position);
		public static void hide() => Host.Report("[ads] hide");
	}

	public static class Analytics
	{
		public static void track(string page) => Host.Report("[analytics] " + page);
	}

	public static class Social
	{
		public static void share(string text, string subject, string title, string url) => Host.Report("[share] " + text + " " + url);
		public static void showFacebook(string pageId) => Host.Report("[facebook] " + pageId);
	}

	public static class Device
	{
		public static string packageName() => "com.renrivan.game.shooter";
		public static string[] installedPackages() => new string[0];
	}
}
