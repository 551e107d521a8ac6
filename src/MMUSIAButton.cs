/*
 * Handles a tap by calling the mmusia singleton according to the button type chosen in the
 * inspector.
 */
using UnityEngine;
using Ionic.Zlib;
public class MMUSIAButton : MonoBehaviour {
    public enum enumMMUSIAButonType
    {
        None, MoreGames, AppOfDay, MMUSIANews, OpenFromPromoDialog, Close, RenriVanLogo, TEST
    }
    public enumMMUSIAButonType MMUSIAButtonType;
    #region MAIN
    /// <summary>
    /// None and TEST do nothing; RenriVanLogo opens a fixed site.
    /// </summary>
    void OnClick()
    {
        switch (MMUSIAButtonType)
        {
            case enumMMUSIAButonType.MoreGames:
                mmusia.Instance.checkUIRoot();
                mmusia.Instance.showMoreGames();
                break;
            case enumMMUSIAButonType.MMUSIANews:
                mmusia.Instance.checkUIRoot();
                mmusia.Instance.showNews();
                break;
            case enumMMUSIAButonType.AppOfDay:
                mmusia.Instance.onClickAppofDay();
                break;
            case enumMMUSIAButonType.OpenFromPromoDialog:
                // The close list is broadcast before the download dialog opens, and cleanup
                // follows it.
                mmusia.Instance.broadcastCloseList();
                mmusia.Instance.DialogDownload();
                mmusia.Instance.clean(true);
                mmusia.Instance.closeMMUSIAItem();
                break;
            case enumMMUSIAButonType.Close:
                // Unlike the promo case, this cleans up and closes first and broadcasts last.
                mmusia.Instance.clean(true);
                mmusia.Instance.closeMMUSIAItem();
                mmusia.Instance.broadcastCloseList();
                break;
            case enumMMUSIAButonType.RenriVanLogo:
		Application.OpenURL("http://m.appstudio.example/?os=android");
		break;
            case enumMMUSIAButonType.TEST:
                 break;

        }
    }
	#endregion main
}
