/*
 * Outcomes of an in-app purchase attempt, from no payment through bought, refunded, pending and
 * canceled.
 */
using UnityEngine;

public enum InAppType
{
	InAppNoPayment = 0, 
	InAppNoWantToBuy, 
	InAppWantToBuy, 
	InAppFailed, 
	InAppRestored,
	InAppRestoredFailed,
	InAppBuyed,
	InAppRefound,
	InAppPending,
	InAppCanceled
}
