/*
 * Drives the shop, the wheel and the boost timers through UIController, ShopController and Spin.
 * Results are read from the UI hierarchy by child index and from save keys through TestGame's key
 * and setKey. at walks a path of child indices, tabs reports which shop tabs and scroll views are
 * active, and shown lists the active children of a list, which is how the tests tell which icon or
 * wheel slot is displayed. Behaviour that depends on time, such as price refreshes, spin
 * animations, timer ticks, pause and double speed, is checked by running Host.Run between
 * assertions.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestGame;

public class ShopTests
{
    static GameplayController game => GameplayController.instance;
    static ShopController shop => ShopController.instance;
    static UIController ui => UIController.instance;
    static Spin wheel => Object.FindObjectsOfType<Spin>()[0];
    /// <summary>
    /// Aggregate starts at t and calls GetChild once per index, so at(page, 5, 1) means
    /// page.GetChild(5).GetChild(1).
    /// </summary>
    static Transform at(Transform t, params int[] p) => p.Aggregate(t, (x, i) => x.GetChild(i));
    static Transform page => ui.transformShop.GetChild(0);
    // Tabs (ball, diamond, item), then the three scroll views.
    static bool[] tabs() => new[] { at(page, 1, 0), at(page, 2, 0), at(page, 3, 0), at(page, 4), at(page, 5), at(page, 6) }.Select(t => t.gameObject.activeSelf).ToArray();
    /// <summary>
    /// Returns child indices rather than transforms, so the result can be compared with int arrays.
    /// </summary>
    static int[] shown(Transform list) => Enumerable.Range(0, list.childCount).Where(i => list.GetChild(i).gameObject.activeSelf).ToArray();
    // What each wheel slot pays: key, amount.
    static readonly (int k, int n)[] rewards = { (1, 20), (18, 1), (15, 60), (14, 60), (19, 1), (16, 60) };

    [Fact]
    public void ShopOpensItsPagesAndRefreshesHeroPricesWhileOpen()
    {
        TestGame.start();
        // The scrollbar position is passed as a string, and "0.5" ends up as 0.5f on the item
        // view's scrollbar.
        ui.openShopItem("0.5");
        Assert.True(ui.shopPanel.activeSelf);
        Assert.Equal(new[] { true, false, true, false, true, false }, tabs());
        Assert.Equal(0.5f, at(page, 5, 1).GetComponent<Scrollbar>().value);
        ui.openShopDiamond();
        // In both pages exactly one of the three scroll views is active: view 5 for items and view
        // 6 for diamonds.
        Assert.Equal(new[] { true, true, false, false, false, true }, tabs());

        setKey(16, 100);
        game.cardMax = 5;
        game.coin = 120;
        Host.Run(1.5f);   // the discount is set, then the shop refreshes
        Transform heroes = shop.heroPanel.transform.GetChild(0);
        bool[] blocked() => Enumerable.Range(0, 4).Select(i => at(heroes, i, 2).gameObject.activeSelf).ToArray();
        // With key 16 at 100, the first three hero prices read 40, 80 and 160.
        Assert.Equal(new[] { "40", "80", "160" }, Enumerable.Range(0, 3).Select(i => at(heroes, i, 1, 0, 0).GetComponent<Text>().text));
        // With 120 coins, hero 2 at 160 is blocked, and hero 3 is blocked as well.
        Assert.Equal(new[] { false, false, true, true }, blocked());
        game.coin = 10000;
        Host.Run(0.5f);
        // With 10000 coins only hero 3 stays blocked.
        Assert.Equal(new[] { false, false, false, true }, blocked());
        ui.shopPanel.SetActive(false);
        game.coin = 0;
        Host.Run(1);
        // With the panel closed, dropping the coins to 0 leaves the blocks as they were, so the
        // refresh runs only while the shop is open.
        Assert.Equal(new[] { false, false, false, true }, blocked());
    }

    [Fact]
    public void ItemsBoughtWithDiamondsOrSkillPointsOpenTheBoughtPopup()
    {
        TestGame.start();
        Host.Run(1.1f);
        Transform icons = at(shop.shopBuyPanel.transform, 0, 1, 1);
        SaveGame.instance.setDiamond(75);
        shop.buyItem(10);
        // The diamond item costs StaticVar.costItem[7], and the ticket count label shows 1.
        Assert.Equal(75 - StaticVar.costItem[7], key(1));
        Assert.Equal("1", ui.ticketNumber.text);
        Assert.True(shop.shopBuyPanel.activeSelf);
        // In the bought popup only icon 10 is shown.
        Assert.Equal(new[] { 10 }, shown(icons));
        // The boost is saved as start_amount; a second buy keeps the start.
        shop.buyItem(9);
        shop.buyItem(9);
        Assert.Equal(RealTime.instance.seconds + "_1200", SaveGame.instance.getKey(StaticVar.keySaveGame[17]));
        Assert.Equal(5 + 10, key(1));   // the third buy pays the daily mission
        shop.shopBuyPanel.SetActive(false);
        // With the popup closed, a further buy leaves the balance at 15 and does not open the
        // popup again.
        shop.buyItem(9);
        Assert.Equal(15, key(1));
        Assert.False(shop.shopBuyPanel.activeSelf);
        // Upgrades cost level / 3 + 1 skill points.
        setKey(21, 3);
        setKey(24, 2);
        shop.buyItem(1);
        // At level 3 the upgrade costs 3 / 3 + 1 = 2 points, so the points go 2 → 0 and the level
        // goes 3 → 4.
        Assert.Equal(new[] { 0, 4 }, new[] { key(24), key(21) });
        Assert.Equal(new[] { 1 }, shown(icons));
    }

    [Fact]
    public void TicketSpinPaysItsSlotAfterTheAnimationAndIgnoresTaps()
    {
        TestGame.start();
        game.play = false;   // boosts won hold still
        setKey(11, 2);
        SaveGame.instance.setDiamond(50);
        int[] was = rewards.Select(r => key(r.k)).ToArray();
        wheel.spin(1);
        wheel.spin(1);
        wheel.spin(2);
        // The second ticket spin and the diamond spin, tapped while the wheel is turning, are
        // ignored: one ticket is used (2 → 1) and the diamonds stay at 50.
        Assert.Equal(new[] { 1, 50 }, new[] { key(11), key(1) });
        Host.Run(8);
        Assert.True(wheel.spinReward.activeSelf);
        // Exactly one slot icon is shown, and only that slot's key grows by its amount.
        int slot = shown(at(wheel.spinReward.transform, 0, 0, 1)).Single();
        Assert.Equal(was.Select((v, i) => v + (i == slot ? rewards[i].n : 0)), rewards.Select(r => key(r.k)));
        for (int i = 0; i < 6; i++)
        {
            int k = key(rewards[i].k);
            // spinFinish(i) pays slot i directly, and this is checked for all six slots against
            // the rewards table.
            wheel.spinFinish(i);
            Assert.Equal(k + rewards[i].n, key(rewards[i].k));
        }
    }

    [Fact]
    public void WheelOpensTheShopWhenShortAndDiamondsPay()
    {
        TestGame.start();
        wheel.spin(1);
        // With no tickets, spin(1) opens the shop with the scrollbar at its end.
        Assert.True(ui.shopPanel.activeSelf);
        Assert.Equal(1f, at(page, 5, 1).GetComponent<Scrollbar>().value);
        wheel.spin(2);
        // With no diamonds, spin(2) opens scroll view 6 instead.
        Assert.True(at(page, 6).gameObject.activeSelf);
        SaveGame.instance.setDiamond(StaticVar.costTicket);
        // With exactly costTicket diamonds the spin goes ahead and the balance drops to 0.
        wheel.spin(2);
        Assert.Equal(0, key(1));
        Host.Run(8);
        Assert.True(wheel.spinReward.activeSelf);
    }

    [Fact]
    public void BoostTimersCountDownWhilePlayingShowAndApply()
    {
        TestGame.start();
        string[] times() => Enumerable.Range(0, 5).Select(i => at(ui.transformTimeItemPanel, i, 0, 0).GetComponent<Text>().text).ToArray();
        setKey(12, 3);
        setKey(14, 121);
        setKey(15, 50);
        setKey(16, 1);
        while (key(12) == 3) Host.Step();
        Host.Run(0.5f);   // between two ticks
        Assert.Equal(new[] { "00:2", "2:00", "00:50", "00:00", "00:00" }, times());
        // While the boosts run, speedAttack is 2, coefficientPlusCoin is 4 and coefficientCostHero
        // is 0.8.
        Assert.Equal(new[] { 2, 4, 0.8f }, new[] { game.speedAttack, game.coefficientPlusCoin, game.coefficientCostHero });
        Host.Run(1);
        // One tick later, key 16 has reached 0 and coefficientCostHero is back at 1, while key 15
        // has not moved from 50.
        Assert.Equal(new[] { 1, 119, 50, 0 }, new[] { key(12), key(14), key(15), key(16) });
        Assert.Equal(1, game.coefficientCostHero);
        Host.Run(2);
        // Once key 12 runs out, speedAttack returns to 1.
        Assert.Equal(1, game.speedAttack);
        setKey(12, 5);
        setKey(16, 5);
        game.play = false;
        Host.Run(2);
        // With play false, no timer counts down over 2 s.
        Assert.Equal(new[] { 5, 117, 50, 5 }, new[] { key(12), key(14), key(15), key(16) });
        setKey(14, 0);
        game.play = true;
        Host.Run(1);
        // Key 15 starts counting down only after key 14 is 0, and at that point
        // coefficientPlusCoin drops to 2.
        Assert.Equal(49, key(15));
        Assert.Equal(2, game.coefficientPlusCoin);
    }

    [Fact]
    public void PauseStopsTimeAndDoubleSpeedDoublesItUntilDeath()
    {
        TestGame.start();
        Host.Run(2);
        Transform enemy = Object.FindObjectsOfType<Enemy>()[0].transform;
        setKey(12, 10);
        ui.pause(0);
        float x = enemy.position.x;
        string timer = ui.timeTurn.text;
        Host.Run(2);
        // While paused, the enemy, the turn timer and key 12 all stay unchanged over 2 s.
        Assert.Equal(new object[] { x, timer, 10 }, new object[] { enemy.position.x, ui.timeTurn.text, key(12) });
        ui.x2Speed();
        // Pressing double speed while paused leaves timeScale at 0.
        Assert.Equal(0, Time.timeScale);
        ui.pause(1);
        ui.x2Speed();
        Assert.Equal(2, Time.timeScale);
        Host.Run(1);
        // After pause(1), double speed sets timeScale to 2, and one second moves the enemy about 2
        // units left.
        Assert.InRange(enemy.position.x, x - 2.1f, x - 1.9f);
        ui.x2Speed();
        Assert.Equal(1, Time.timeScale);
        ui.x2Speed();
        game.changeBlood(-game.blood);
        // Double speed is turned off by the next press, and after the last press it is reset to 1
        // when blood reaches 0.
        Assert.Equal(1, Time.timeScale);
    }
}
