using UnityEngine;
using IxlaVel.Gaming.Engine;

/// <summary>
/// Purchases, ads, the leaderboard, sharing and dialogs, each handed to its service. It sits on
/// ButtonScript's GameObject.
/// </summary>
public class StoreScript : MonoBehaviour
{
	public static bool readytopurchase = true;
	public static string storelayer;

	// Coins of the packs 1 to 5, the SS_0.99Btn to SS_9.99Btn buttons.
	private static readonly int[] coinPacks = { 200, 500, 1200, 2500, 6000 };

	public void CoinPurchase(int pack)
	{
		if (Billing.Purchase("coins" + pack))
		{
			PlayerPrefs.SetInt("Coins", PlayerPrefs.GetInt("Coins") + coinPacks[pack - 1]);
			ButtonScript.instance.coinsUpdate();
		}
		PurchaseDone();
	}

	public void RemoveAdsInApp()
	{
		if (Billing.Purchase("removead"))
		{
			PlayerPrefs.SetInt("removead", 1);
		}
		PurchaseDone();
	}

	public void RestoreInApp()
	{
		if (Billing.Restore().Contains("removead"))
		{
			PlayerPrefs.SetInt("removead", 1);
		}
		PurchaseDone();
	}

	static void PurchaseDone()
	{
		readytopurchase = true;
		GameEngine.CurrentLayer = storelayer;
	}

	public static bool CheckInternetConnection()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	// Ads are asked for only with a connection, and never once removead is 1.
	static bool AdsAllowed()
	{
		return CheckInternetConnection() && PlayerPrefs.GetInt("removead") != 1;
	}

	public static void BannerAdCall(AdMobAdPlacement placement)
	{
		if (AdsAllowed())
		{
			AdMob.ShowBanner(ButtonScript.AdmobBannerID, placement);
		}
	}

	public static void AdMobRequestInterstitial(string adUnitId)
	{
		if (AdsAllowed())
		{
			AdMob.RequestInterstitial(adUnitId);
		}
	}

	// Shows an interstitial that was asked for before.
	public static void AdMobFullScreenAdCall(string adUnitId)
	{
		if (AdsAllowed())
		{
			AdMob.ShowInterstitial();
		}
	}

	public static void adMobVideoCall()
	{
		AdMob.PlayRewardedVideo(ButtonScript.AdmobContinueVideoAdID, () =>
		{
			ButtonScript.instance.watchVideoStartGame();
			GameEngine.CurrentLayer = storelayer;
		});
	}

	public static void subtmitScore(int score, string leaderboardId)
	{
		Leaderboard.ReportScore(leaderboardId, score);
	}

	public static void ShowGameCenter()
	{
		Leaderboard.Show();
	}

	public static void SocialSharing(string text)
	{
		Sharing.Share(text);
	}

	public static void showEtceteraDialog(string message)
	{
		NativeDialog.Show(message);
	}
}
