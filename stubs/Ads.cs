// Stand-in for the mobile ad service: it shows no ads, it prints what it is asked. A banner is
// shown, interstitials are asked for and then shown once each, and a rewarded video reports
// itself watched.
using System;
using System.Collections.Generic;

public enum AdMobAdPlacement { TopRight }

public static class AdMob
{
    private static readonly Queue<string> interstitials = new Queue<string>();

    public static void ShowBanner(string adUnitId, AdMobAdPlacement placement)
    {
        Console.WriteLine("ads: banner " + adUnitId + " at " + placement);
    }

    public static void RequestInterstitial(string adUnitId)
    {
        interstitials.Enqueue(adUnitId);
        Console.WriteLine("ads: interstitial " + adUnitId + " asked for");
    }

    // Shows the oldest interstitial asked for, if any was.
    public static void ShowInterstitial()
    {
        if (interstitials.Count > 0) Console.WriteLine("ads: interstitial " + interstitials.Dequeue() + " shown");
    }

    public static void PlayRewardedVideo(string adUnitId, Action watched)
    {
        Console.WriteLine("ads: rewarded video " + adUnitId + " played");
        watched();
    }
}
