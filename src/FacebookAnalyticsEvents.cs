/*
 * Sends tutorial, level and coin-purchase events to Facebook app events, each with a parameter
 * dictionary of fb_ keys. Every method returns without logging in the editor. The three purchase
 * methods also skip devices that Security.IsJailBroken reports.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public static class FacebookAnalyticsEvents
{
	public static void LogCompletedTutorialEvent(int tutorialId, bool success)
	{
		if (Application.isEditor)
		{
			return;
		}
		var pars = new Dictionary<string, object>();
		pars["fb_content_id"] = "tutorial_" + tutorialId;
		// Success is sent as 1 or 0 rather than as a bool.
		pars["fb_success"] = success ? 1 : 0;
		
		FB.LogAppEvent(AppEventName.CompletedTutorial, null, pars);
	}

	public static void LogAchievedLevelEvent(int level)
	{
		if (Application.isEditor)
		{
			return;
		}
		var pars = new Dictionary<string, object>();
		pars["fb_level"] = level;

		FB.LogAppEvent(AppEventName.AchievedLevel, null, pars);
	}

	public static void LogInitiatedCheckoutEvent(string purchaseId, string currency, float totalPrice, bool paymentInfoAvailable = true)
	{
		if (Application.isEditor || Security.IsJailBroken)
		{
			return;
		}
		var pars = new Dictionary<string, object> ();
		pars ["fb_content_id"] = "coins";
		// Here the content id is fixed to coins and the purchase id goes in content type;
		// LogPurchasedEvent uses these the other way round.
		pars["fb_content_type"] = purchaseId;
		pars ["fb_num_items"] = 1;
		pars ["fb_payment_info_available"] = paymentInfoAvailable ? 1 : 0;
		pars ["fb_currency"] = currency;

		// totalPrice is passed as the value to sum, so the platform can add it up across events.
		FB.LogAppEvent(AppEventName.InitiatedCheckout, valueToSum : totalPrice, parameters: pars);
	}

	public static void LogPurchaseCancelledEvent(string purchaseId, string currency, float totalPrice)
	{
		if (Application.isEditor || Security.IsJailBroken)
		{
			return;
		}
		var pars = new Dictionary<string, object> ();
		pars ["fb_content_id"] = "coins";
		pars["fb_content_type"] = purchaseId;
		pars ["fb_currency"] = currency;

		// No predefined AppEventName is used for cancellation, so the event name is given as a
		// string.
		FB.LogAppEvent ("fb_mobile_purchaseCancelled", valueToSum: totalPrice, parameters: pars);
	}

	public static void LogPurchasedEvent(string purchaseId, string currency, float totalPrice)
	{
		if (Application.isEditor || Security.IsJailBroken)
		{
			return;
		}
		var pars = new Dictionary<string , object>();
		pars["fb_num_items"] = 1;
		pars["fb_content_type"] = "coins";
		pars["fb_content_id"] = purchaseId;
		pars["fb_currency"] = currency;

		// LogPurchase takes the amount and currency directly; the currency is repeated in the
		// parameters.
		FB.LogPurchase(totalPrice, currency, pars);
	}
}
