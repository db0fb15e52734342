/*
 * Checks the game's start-up and its command-line front end. The first test boots the Loading
 * scene by hand after resetting Host, the data path and Facebook's initialized flag. It then steps
 * frames until a GameplayController exists, recording the loading bar's fill along the way. The
 * other tests drive Program.run command lines, follow a kill's coin and score counters frame by
 * frame, and check that PrefapList orders prefabs by natural name order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook.Unity;
using LormeTix.Services;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    static GameplayController game => GameplayController.instance;

    [Fact]
    public void LoadingFillsItsBarAndStartsGameplayDataAndServices()
    {
        // IsInitialized is set through reflection so that this run starts as if Facebook were not
        // yet initialized.
        typeof(FB).GetProperty("IsInitialized").SetValue(null, false);   // a fresh app run
        Host.Reset();
        // A new temp data path keeps data saved by earlier tests out of this run.
        Host.SetDataPath(Path.Combine(Path.GetTempPath(), "start-" + Guid.NewGuid().ToString("N")));
        Program.registerScenes();
        SceneManager.LoadScene("Loading");
        Host.Step();
        Image fill = Host.Find("Loading/Bar/Fill").GetComponent<Image>();
        List<float> fills = new List<float>();
        // Stops after 600 frames or as soon as gameplay exists.
        for (int i = 0; i < 600 && game == null; i++)
        {
            Host.Step();
            fills.Add(fill.fillAmount);
        }
        Host.Step();
        // The fill must never decrease, must start at 0 and end at 1, and must take at least three
        // distinct values, so at least one lies strictly between.
        Assert.Equal(fills.OrderBy(f => f), fills);
        Assert.Equal(new[] { 0f, 1f }, new[] { fills[0], fills.Last() });
        Assert.True(fills.Distinct().Count() > 2);
        Assert.Null(Host.Find("Loading"));
        Assert.True(game.play);
        DontDestroyOnload d = DontDestroyOnload.instance;
        Assert.Equal(new[] { 100, 15, 18 }, new[] { d.listLevel.Count, d.listHero.Count, d.listEnemy.Count });
        Assert.True(ServiceController.instance != null);
        Assert.True(FB.IsInitialized);
    }

    [Fact]
    public void ExampleCommandsBuyDragShowAndQuitSaves()
    {
        TestGame.start();
        Assert.True(Program.run("send ShopController buyHero 0"));
        // Buying hero 0 is expected to leave 150 coins and to put card "0" in the card list.
        Assert.Equal(150, game.coin);
        Assert.True(game.checkCardList("0"));
        // down, move and up make a drag from (-8, -2) to (-4, -4), which is expected to replace
        // card "0" with card "6".
        foreach (string l in new[] { "down -8 -2", "move -4 -4", "up -4 -4" }) Program.run(l);
        Assert.False(game.checkCardList("0"));
        Assert.True(game.checkCardList("6"));
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { Program.run("send Services PurchaseProduct coins_1000"); Program.run("show"); } finally { Console.SetOut(old); }
        Assert.Contains("UIController/topCenter/2/0: 150", w.ToString());
        Assert.Contains("[store] coins_1000 not paid", w.ToString());
        // send also accepts a scene path, here calling SetActive(false) on that object.
        Assert.True(Program.run("send ShopPanel/Frame/HeroPage SetActive false") && !Host.Find("ShopPanel/Frame/HeroPage").activeSelf);
        PlayerPrefs.SetInt("quit-test", 7);
        // quit returns false, and a PlayerPrefs value set before it is still present after
        // TestGame.start(true).
        Assert.False(Program.run("quit"));
        TestGame.start(true);
        Assert.Equal(7, PlayerPrefs.GetInt("quit-test"));
    }

    [Fact]
    public void AKillCountsCoinsAndScoreUpAndItsCoinFlies()
    {
        TestGame.start();
        Enemy e = UnityEngine.Object.Instantiate(PrefapList.instance.enemyListPrefaps[0], new Vector3(2, 3, 0), Quaternion.identity).GetComponent<Enemy>();
        e.loadEnemy(10, 0, "Enemy_0", 0, 10);
        EffectText fx = EffectText.instance;
        Text coins = fx.transformCoinEffect.GetChild(0).GetComponent<Text>(), score = fx.transformScoreEffect.GetChild(0).GetComponent<Text>();
        Transform coin = game.coinEffect.transform.GetChild(0).GetChild(0);
        e.changeBlood(10);
        // The counters' blank objects start shown, without text.
        List<string> c = new List<string> { "" }, s = new List<string> { "" };
        List<Vector2> path = new List<Vector2>();
        int shown = 0;
        for (int i = 0; i < 120; i++)
        {
            Host.Step();
            // Shown again in the frame in which its flight ends: it flies again and is free after.
            if (path.Count > 0 && !coin.gameObject.activeSelf && shown++ == 0)
            {
                coin.gameObject.SetActive(true);
                game.openCoinFly(Vector2.zero);
            }
            if (fx.coinEffect.activeSelf && c.Last() != coins.text) c.Add(coins.text);
            if (fx.scoreEffect.activeSelf && s.Last() != score.text) s.Add(score.text);
            // Positions are recorded from the first frame the coin shows, and recording continues
            // after it hides.
            if (coin.gameObject.activeSelf || path.Count > 0) path.Add(coin.position);
        }
        // Coin +10 in steps of 1 + 10/7, score +50 in steps of 8: each hides under a step short.
        Assert.Equal(new[] { "", "200", "202", "204", "206", "208", "210" }, c);
        Assert.Equal(new[] { "", "0", "8", "16", "24", "32", "40", "48" }, s);
        Assert.False(fx.coinEffect.activeSelf || fx.scoreEffect.activeSelf);
        // The path starts at the enemy's position (2, 3), passes within 0.5 of the coin counter,
        // and ends with the coin hidden and back at its local origin.
        Assert.Equal(new Vector2(2, 3), path[0]);   // shown where it died
        Assert.Contains(path, p => Vector2.Distance(p, UIController.instance.transformTopCenter.GetChild(2).position) < 0.5f);   // near the counter
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, coin.localPosition);
    }

    [Fact]
    public void PrefapListSortsNamesNaturally()
    {
        TestGame.start();
        PrefapList p = PrefapList.instance;
        // The names run Card1 to Card15 in number order, so Card10 comes after Card9 rather than
        // after Card1.
        Assert.Equal(Enumerable.Range(1, 15).Select(i => "Card" + i), p.cardListPrefaps.Select(g => g.name));
        // Registered again, reversed: the sort decides, not the order.
        foreach (GameObject g in p.cardListPrefaps.Reverse()) Host.RegisterResource("Prefaps/Cards", g);
        p.loadPrefaps();
        // After loading again each name appears twice, still in natural order.
        Assert.Equal(Enumerable.Range(1, 15).SelectMany(i => new[] { "Card" + i, "Card" + i }), p.cardListPrefaps.Select(g => g.name));
    }
}
