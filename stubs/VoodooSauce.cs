// Stand-in for the VoodooSauce ad and analytics SDK: each call prints `[VoodooSauce] Name args`.
// Ads show nothing and run their callback at once; purchases always answer unpaid.
using System;
using UnityEngine.Purchasing;

public interface IPurchaseDelegate
{
    void OnInitializeSuccess();
    void OnInitializeFailure(InitializationFailureReason reason);
    void OnPurchaseComplete(string productId);
    void OnPurchaseFailure(string productId, PurchaseFailureReason reason);
}

public static class VoodooSauce
{
    /// <summary>
    /// The A/B test group that GetPlayerCohort answers; none by default.
    /// </summary>
    public static string playerCohort = "";

    /// <summary>
    /// Whether privacy settings apply where the player is.
    /// </summary>
    public static bool isGDPRApplicable = true;

    private static void Print(string call)
    {
        Console.WriteLine("[VoodooSauce] " + call);
    }

    public static void RegisterPurchaseDelegate(IPurchaseDelegate purchaseDelegate)
    {
        Print("RegisterPurchaseDelegate");
        purchaseDelegate.OnInitializeFailure(InitializationFailureReason.PurchasingUnavailable);
    }

    public static string GetPlayerCohort()
    {
        return playerCohort;
    }

    public static void OnGameStarted()
    {
        Print("OnGameStarted");
    }

    public static void OnGameFinished(float score)
    {
        Print("OnGameFinished " + score);
    }

    public static void TrackCustomEvent(string eventName)
    {
        Print("TrackCustomEvent " + eventName);
    }

    public static void ShowInterstitial(Action callback)
    {
        Print("ShowInterstitial");
        callback();
    }

    public static void ShowGDPRSettings(Action callback)
    {
        Print("ShowGDPRSettings");
        callback?.Invoke();
    }

    public static void IsGDPRApplicable(Action<bool> callback)
    {
        Print("IsGDPRApplicable");
        callback(isGDPRApplicable);
    }
}
