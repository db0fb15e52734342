/*
 * Builds the Loading scene in code. It creates a Loading object with a background and a progress
 * bar whose fill starts at 0, and a Services object carrying the bridge and service controllers
 * with child objects for ads, in-app purchase, social and other services. It also creates a Data
 * object holding DontDestroyOnload.
 */
using UnityEngine;
using UnityEngine.UI;
using LormeTix.AdNetwork;
using LormeTix.Bridge;
using LormeTix.Services;

/// <summary>
/// The Loading scene: the progress bar, the persistent services and the game data.
/// </summary>
public static class LoadingScene
{
    public static void build()
    {
        GameObject loading = new GameObject("Loading");
        loading.AddComponent<Loading>();
        child(loading, "Background");
        child(child(loading, "Bar"), "Fill").AddComponent<Image>().fillAmount = 0;

        GameObject services = new GameObject("Services");
        services.AddComponent<BridgeController>();
        services.AddComponent<ServiceController>();
        GameObject ads = child(services, "Ads");
        ads.AddComponent<AdsController>();
        child(ads, "Admob").AddComponent<AdmobController>();
        child(ads, "AudienceNetwork").AddComponent<AudienceNetworkController>();
        child(ads, "UnityAds").AddComponent<UnityAdsController>();
        child(services, "InappPurchase").AddComponent<InappPurchaseController>();
        child(services, "Social").AddComponent<SocialController>();
        child(services, "Firebase").AddComponent<FirebaseController>();
        child(services, "Facebook").AddComponent<FacebookController>();

        new GameObject("Data").AddComponent<DontDestroyOnload>();
    }

    /// <summary>
    /// Unlike GameplayScene's helper, this one keeps the created position and requires a non-null
    /// parent.
    /// </summary>
    static GameObject child(GameObject parent, string name)
    {
        GameObject g = new GameObject(name);
        g.transform.SetParent(parent.transform);
        return g;
    }
}
