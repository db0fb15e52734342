/*
 * Checks the services behind BridgeController and ServiceController: rewarded and interstitial
 * ads, the downloaded ads config, Firebase remote config, store purchases, restore, rating and
 * sharing. Which ad network was used is read from console output. log swaps Console.Out around a
 * call and returns what was printed. startWith points WWW_ROOT or FIREBASE_CONFIG at a temp file
 * before TestGame.start and clears the variable afterwards, so a config affects only the start it
 * was written for. Interstitial pacing is checked by calling ShowIntersitial, which returns
 * whether an ad was shown, before and after Host.Run advances time.
 */
using System;
using System.IO;
using System.Threading;
using Billing;
using Facebook.Unity;
using LormeTix.Bridge;
using LormeTix.Services;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ServicesTests
{
    static AdsController ads => ServiceController.instance.Advertisement;
    static int diamonds => SaveGame.instance.getKey(StaticVar.keySaveGame[1], 0);

    // Debug.Log goes to standard output. The Firebase fetch logs from a task's thread: waitFor waits for that.
    static string log(Action a, string waitFor = null)
    {
        StringWriter w = new StringWriter();
        TextWriter old = Console.Out;
        // Synchronized because the fetch writes from another thread while this thread reads w.
        Console.SetOut(TextWriter.Synchronized(w));
        // SpinUntil returns after 2000 ms without throwing, so text that never arrives shows up as
        // a failed assertion on the returned output rather than as a hang.
        try { a(); SpinWait.SpinUntil(() => waitFor == null || w.ToString().Contains(waitFor), 2000); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }

    // Starts the game with a setting (WWW_ROOT or FIREBASE_CONFIG) naming a temp file of that text.
    static string startWith(string setting, string file, string text, string waitFor = null)
    {
        // A new GUID directory for each call keeps tests from reading one another's files.
        string dir = Path.Combine(Path.GetTempPath(), "svc-" + Guid.NewGuid().ToString("N"));
        string path = Path.Combine(dir, file);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, text);
        // WWW_ROOT names the directory, with the file at a relative path under it, while
        // FIREBASE_CONFIG names the file itself.
        Environment.SetEnvironmentVariable(setting, setting == "WWW_ROOT" ? dir : path);
        try { return log(() => TestGame.start(), waitFor); }
        finally { Environment.SetEnvironmentVariable(setting, null); }
    }

    static string startWithAdsConfig(string json) => startWith("WWW_ROOT", "ads-config.example/GameAndroid/ads-config.txt", json);

    [Fact]
    public void RewardedAdsGive15DiamondsAnd200Coins()
    {
        TestGame.start();
        int d = diamonds, coin = GameplayController.instance.coin;
        ShopController.instance.ads(0);
        Assert.Equal(d + 15, diamonds);
        Assert.Equal("You get 15 diamond!", UIController.instance.noticationText.text);
        ShopController.instance.ads(1);
        Assert.Equal(coin + 200, GameplayController.instance.coin);
        Assert.Equal("You get 200 gold!", UIController.instance.noticationText.text);
    }

    [Fact]
    public void RewardedFallsBackFromUnityToAdmobAndInterstitialStartsWithAdmob()
    {
        TestGame.start();
        int closed = 0;
        UnityEvent close = new UnityEvent();
        close.AddListener(() => closed++);
        // Each of the three rewarded calls must return true and fire the close event once.
        string s = log(() => { for (int i = 0; i < 3; i++) Assert.True(BridgeController.instance.ShowRewardedAd(new UnityEvent(), close)); });
        Assert.Equal(3, closed);   // Unity's finished video closes too, as AdMob's do
        // [^\\[]* allows no '[' between matches, so the three ad lines must appear in this order
        // with no other bracketed line in between: Unity first, then AdMob twice.
        Assert.Matches("unity rewardedVideo[^\\[]*\\[ads\\] admob rewarded[^\\[]*\\[ads\\] admob rewarded", s);
        // After SetTimeShowAds(0), the interstitial is expected to show at once.
        ads.SetTimeShowAds(0);
        Assert.Contains("[ads] admob interstitial", log(() => Assert.True(ads.ShowIntersitial(null))));
        Assert.Contains("[ads] admob banner", log(() => BridgeController.instance.ShowBannerAd(null)));
    }

    [Fact]
    public void AdsConfigDownloadSetsNetworksAndPacing()
    {
        // The config sets the banner and rewarded ads to FAN, interstitials to UNITY and the
        // pacing to 2 s.
        startWithAdsConfig("{\"banner\":\"FAN\",\"intersitial\":\"UNITY\",\"rewarded\":\"FAN\",\"timeIntersitialDefault\":2}");
        Assert.Contains("[ads] fan rewarded", log(() => ShopController.instance.ads(0)));
        Assert.Contains("[ads] fan banner", log(() => BridgeController.instance.ShowBannerAd(null)));
        Assert.False(ads.ShowIntersitial(null));   // the rewarded ad just reset the clock
        // 2.1 s is just past the 2 s pacing set by the config.
        Host.Run(2.1f);
        Assert.Contains("[ads] unity video", log(() => Assert.True(ads.ShowIntersitial(null))));
        Host.Run(2.1f);
        // Unity's video is spent and only its Initialize loads, so AdMob follows.
        Assert.Contains("[ads] admob interstitial", log(() => Assert.True(ads.ShowIntersitial(null))));
    }

    [Fact]
    public void AdsConfigOffAndMissingKeys()
    {
        // With rewarded set to OFF, ShowRewardedAd returns false and the shop's ad button grants
        // no diamonds.
        startWithAdsConfig("{\"rewarded\":\"OFF\"}");
        int d = diamonds;
        Assert.False(BridgeController.instance.ShowRewardedAd(new UnityEvent(), null));
        ShopController.instance.ads(0);
        Assert.Equal(d, diamonds);
        // Missing keys: the pacing stays 60 s, and Mediation is AdMob's alone.
        Assert.False(ads.ShowIntersitial(null));
        Host.Run(60);
        // After the 60 s default, one interstitial shows and the very next call is refused again.
        Assert.Contains("[ads] admob interstitial", log(() => Assert.True(ads.ShowIntersitial(null))));
        Assert.False(ads.ShowIntersitial(null));
        Assert.Contains("[ads] admob banner", log(() => ads.ShowBanner()));
    }

    [Fact]
    public void MediationReportsTheAdItShows()
    {
        // With ANY, the reward still arrives as 15 diamonds.
        startWithAdsConfig("{\"rewarded\":\"ANY\"}");
        int d = diamonds;
        Assert.True(BridgeController.instance.ShowRewardedAd(new UnityEvent(), null));
        ShopController.instance.ads(0);
        Assert.Equal(d + 15, diamonds);
    }

    [Fact]
    public void InterstitialPacingDefaultsTo60Seconds()
    {
        TestGame.start();
        Assert.False(ads.ShowIntersitial(null));
        Host.Run(60);
        Assert.True(ads.ShowIntersitial(null));
        Assert.False(ads.ShowIntersitial(null));
    }

    [Fact]
    public void RemoteConfigSetsPacing()
    {
        // show_ads_duration given as the string "1" sets the pacing to 1 s.
        string s = startWith("FIREBASE_CONFIG", "remote.json", "{\"show_ads_duration\":\"1\"}");
        Host.Run(1);
        // The fetch completes on a task continuation, off the player loop.
        Assert.True(SpinWait.SpinUntil(() => ads.ShowIntersitial(null), 2000));
        // The registration token and Facebook's initialization are expected from the same start.
        Assert.Contains("Received Registration Token: ", s);
        Assert.True(FB.IsInitialized);
    }

    [Fact]
    public void RemoteConfigFailureOrZeroKeepsPacing()
    {
        string failed = "Fetch failed for unknown reason";
        // Without FIREBASE_CONFIG the fetch fails, and log waits for the failure text written from
        // the task's thread.
        Assert.Contains(failed, log(() => TestGame.start(), failed));
        // A duration of 0 still loads the remote data, but leaves the pacing unchanged, so no
        // interstitial shows after 1 s.
        Assert.Contains("Remote data loaded", startWith("FIREBASE_CONFIG", "remote.json", "{\"show_ads_duration\":0}", "Remote data loaded"));
        Host.Run(1);
        Assert.False(ads.ShowIntersitial(null));
    }

    [Fact]
    public void PurchaseCompletesOnlyWhenTheStoreAnswersPaid()
    {
        TestGame.start();
        string bought = null;
        UnityStringEvent done = new UnityStringEvent();
        done.AddListener(sku => bought = sku);
        BridgeController.instance.PurchaseProduct("diamonds_100", done);
        // Without a paid answer the completion event never fires.
        Assert.Null(bought);
        Store.answerPaid = true;
        try { BridgeController.instance.PurchaseProduct("diamonds_100", done); }
        finally { Store.answerPaid = false; }
        Assert.Equal("diamonds_100", bought);
    }

    [Fact]
    public void RestoreAsksTheStore()
    {
        TestGame.start();
        Assert.Contains("Restored purchases: 0", log(() => UIController.instance.restore()));
    }

    [Fact]
    public void RateOpensStorePageClosesPanelAndRemembers()
    {
        TestGame.start();
        GameplayController.instance.ratePanel.SetActive(true);
        UIController.instance.rate();
        Assert.False(GameplayController.instance.ratePanel.activeSelf);
        Assert.Equal(1, SaveGame.instance.getKey(StaticVar.keySaveGame[30], 0));
        // Application.openedUrls records each opened link, and the last one must end with the
        // app's id.
        Assert.EndsWith("?id=" + Application.identifier, Application.openedUrls[Application.openedUrls.Count - 1]);
    }

    [Fact]
    public void ShareFacebookInstagramAndRank()
    {
        TestGame.start();
        UIController.instance.share();
        UIController.instance.face();
        UIController.instance.insta();
        Assert.Contains("Show Leaderboard", log(() => UIController.instance.rank()));
        // The share link is opened first and carries the escaped identifier; face and insta then
        // open the two page URLs exactly as they are set.
        Assert.StartsWith("https://www.facebook.com/sharer/", Application.openedUrls[0]);
        Assert.Contains(Uri.EscapeDataString(Application.identifier), Application.openedUrls[0]);
        Assert.Equal(new[] { "YOUR_FACEBOOK_PAGE_URL", "YOUR_INSTAGRAM_PAGE_URL" }, Application.openedUrls.GetRange(1, 2));
        Assert.True(UIController.instance.sharePanel.activeSelf);
    }

    [Fact]
    public void SpinByAdSpinsAfterTheAd()
    {
        TestGame.start();
        Spin spin = UnityEngine.Object.FindObjectsOfType<Spin>()[0];
        // spin(0) pays by ad: a Unity rewarded video is shown first, and the wheel's reward panel
        // appears after 10 s.
        Assert.Contains("[ads] unity rewardedVideo", log(() => spin.spin(0)));
        Host.Run(10);
        Assert.True(spin.spinReward.activeSelf);
    }
}
