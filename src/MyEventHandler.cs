/*
 * Receives native plugin events and passes the ones it handles on to the game. The app-of-the-day
 * reply goes to the AppOfTheDay component on the object named "NGUIButtonAppOfTheDayAndroid",
 * sign-in and loaded cloud data go to PluginScript, and purchases become transactions; the other
 * handlers do nothing.
 */
using AndroidPlugin;
using UnityEngine;

public class MyEventHandler : EventHandler
{
	//ask4Rate
	public override void Mmusia_onAsk4RateClickYes () {
	}
	public override void Mmusia_onAsk4RateClickNeverAgain () {
	}
	public override void Mmusia_onAsk4RateClickLater () {
	}
	
	//AppOfTheDay
	public override void Mmusia_AppOfTheDayReady(string key)
	{
		GameObject go = GameObject.Find ("NGUIButtonAppOfTheDayAndroid");
		go.GetComponent<AppOfTheDay>().AppOfTheDayReady(key);
	}
	
	//GameServices
	public override void GameServices_onSignInFailed () {
	}
	public override void GameServices_onSignInSucceeded () {
		// Cloud setup runs before sign.
		PluginScript.Instance.initCloud();
		PluginScript.Instance.sign();
	}
	public override void GameServices_onStateConflict (int stateKey, string resolvedVersion , byte[] localData , byte[] serverData ) {
	}
	public override void GameServices_onStateLoaded (int statusCode, int stateKey , byte[] data) {
		PluginScript.Instance.DataCloud(data);
	}
	public override void GameServices_onAchievementsLoaded (int statusCode, System.Collections.Generic.List<AndroidPlugin.GameServices.Achievements.Achievement> data) {
	}
	
	//Inapp
	public override void Inapp_onBillingSupported (string yesNo) {
	}
	public override void Inapp_onPurchase (AndroidPlugin.Inapp.PurchaseDetails item) {
		// A purchaseState of "0" means bought, "2" means pending and anything else means canceled.
		// Only a bought item is added; for example, "1" gives a canceled transaction that adds
		// nothing.
		InAppType v = item.purchaseState == "0" ? InAppType.InAppBuyed : item.purchaseState == "2" ? InAppType.InAppPending : InAppType.InAppCanceled;
		bool add = v == InAppType.InAppBuyed;
		PluginScript.Instance.transaction(add, v , item.productId);
	}
	
}
