/*
 * Plays through the game's board and battle. Enemy waves walk left and drain the tower's blood
 * until the dead panel appears, and reset starts a fresh game. Cards are bought, merged and moved
 * between board points, heroes dropped in the fight area shoot, and kills, the gift box and the
 * skills pay out. The helpers read live objects from GameplayController.instance, such as a board
 * point's position or the card on it. Tests act through addCard, the shop and TestGame.drag, let
 * time pass with Host.Run, then check coins, blood, card levels, saved keys and UI text.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class GameplayTests
{
    static GameplayController game => GameplayController.instance;
    static Vector2 point(int i) => game.transformCardPoint.GetChild(i).position;
    /// <summary>
    /// A drop position the tests expect to lie in the fight area, where a dropped card becomes a
    /// hero.
    /// </summary>
    static readonly Vector2 fight = new Vector2(-4.5f, 0.5f);

    /// <summary>
    /// Matches Card's own name member against the point index and gives null if no card is there;
    /// the bool test skips destroyed cards, since a destroyed Object converts to false.
    /// </summary>
    static Card card(int point) =>
        game.transformCardList.Cast<Transform>().Select(t => t.GetComponent<Card>()).FirstOrDefault(c => c && c.name == point);

    static Enemy[] living() => Object.FindObjectsOfType<Enemy>().Where(e => !e.IsDie).ToArray();

    // A still enemy of the first kind, placed in the lane.
    static Enemy enemy(float x, int blood)
    {
        Enemy e = Object.Instantiate(PrefapList.instance.enemyListPrefaps[0], new Vector3(x, 3, 0), Quaternion.identity).GetComponent<Enemy>();
        e.loadEnemy(blood, 0, "Enemy_0", 0, 10);
        return e;
    }

    [Fact]
    public void WavesArriveWalkLeftAndTheNextWaveFollows()
    {
        TestGame.start();
        Assert.Equal("Wave 1", UIController.instance.waveText.text);
        Host.Run(2);
        Enemy[] enemies = living();
        Assert.True(enemies.Length >= 2);
        Assert.Equal("28", UIController.instance.timeTurn.text);
        float x = enemies[0].transform.position.x;
        // After one more second the first enemy is expected about 1 unit further left, within 0.1
        // either way.
        Host.Run(1);
        Assert.InRange(enemies[0].transform.position.x, x - 1.1f, x - 0.9f);
        // 28 more seconds, 31 in all, end the turn: level index 1 shows as Wave 2, and the new
        // enemies join those still alive, so more than four exist.
        Host.Run(28);
        Assert.Equal(1, game.level.level);
        Assert.Equal("Wave 2", UIController.instance.waveText.text);
        Assert.True(Object.FindObjectsOfType<Enemy>().Length > 4);
    }

    [Fact]
    public void EnemiesAtTheTowerTakeItsBloodUntilTheDeadPanelAndResetRestarts()
    {
        TestGame.start();
        Host.Run(19);
        Assert.True(game.blood < 10);
        Assert.Equal(game.blood + "/10", UIController.instance.transformTopCenter.GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
        game.score = 120;
        // Taking all remaining blood opens the dead panel with score 120 and Level: 1 and stops
        // play; enemies then stay still for the next second.
        game.changeBlood(-game.blood);
        GameObject dead = UIController.instance.deadPanel;
        Assert.True(dead.activeSelf);
        Assert.False(game.play);
        Assert.Equal("120", dead.transform.GetChild(0).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal("Level: 1", dead.transform.GetChild(0).GetChild(0).GetChild(1).GetComponent<UnityEngine.UI.Text>().text);
        Vector3 p = living()[0].transform.position;
        Host.Run(1);
        Assert.Equal(p, living()[0].transform.position);

        GameplayController old = game;
        game.coin = 999;
        UIController.instance.reset();
        // Steps up to 600 frames until a new controller replaces the old one; a destroyed
        // controller counts as null through the Object == operator.
        for (int i = 0; i < 600 && (game == null || game == old); i++) Host.Step();
        Host.Run(0.1f);
        Assert.True(game.play);
        Assert.Equal(10, game.blood);
        Assert.Equal(200, game.coin);
        Assert.False(UIController.instance.deadPanel.activeSelf);
    }

    [Fact]
    public void ShopBuysCardsOnFreePointsOnlyWhileAffordableAndRoomLeft()
    {
        TestGame.start();
        // buyHero(1) drops the coins to 100 and puts a level 1 card on point 0; buyHero(2), which
        // costs more than the 100 left, places nothing.
        ShopController.instance.buyHero(1);
        Assert.Equal(100, game.coin);
        Assert.Equal(1, card(0).level);
        Assert.Equal(point(0), (Vector2)card(0).transform.position);
        Assert.Equal(1, key(2));
        ShopController.instance.buyHero(2);
        Assert.Equal(100, game.coin);
        Assert.Null(card(1));
        game.coin = 10000;
        // Eleven level 0 cards at 50 each cost 550 and fill the board's 12 points, so addCard then
        // fails and buyHero charges nothing.
        for (int i = 0; i < 11; i++) ShopController.instance.buyHero(0);
        Assert.Equal(10000 - 11 * 50, game.coin);
        Assert.False(game.addCard(0));
        ShopController.instance.buyHero(0);
        Assert.Equal(10000 - 11 * 50, game.coin);
    }

    [Fact]
    public void QuickBuyOffersThreeBelowCardMaxAtTheDiscountedPrice()
    {
        TestGame.start();
        UnityEngine.UI.Text price = UIController.instance.transformBottomRight.GetChild(0).GetChild(1).GetChild(0).GetComponent<UnityEngine.UI.Text>();
        Assert.Equal("50", price.text);
        // Worked example: cardMax 5 gives a quick-buy level of 2, and key 16 brings the cost
        // factor to 0.8, so the price shows 160; paying it leaves 40 of 200 coins.
        game.cardMax = 5;
        setKey(16, 100);
        Host.Run(1.1f);
        Assert.Equal(0.8f, game.coefficientCostHero);
        Assert.Equal("160", price.text);
        game.buyHero();
        Assert.Equal(2, card(0).level);
        Assert.Equal(40, game.coin);
    }

    [Fact]
    public void MergeByDragMakesTheNextLevelAndARecordHealsAndOpensTheNewHeroPanel()
    {
        TestGame.start();
        game.addCard(0);
        game.addCard(0);
        game.blood = 5;
        // Merging two level 0 cards makes level 1, a new record: cardMax becomes 1, the tower
        // heals from 5 to 6, and the new-hero panel and level-up effect appear.
        TestGame.drag(point(0), point(1));
        Assert.Null(card(0));
        Assert.Equal(1, card(1).level);
        Assert.Equal(1, game.cardMax);
        Assert.Equal(6, game.blood);
        Assert.True(game.newHeroPanel.activeSelf);
        Assert.True(game.lvUpEffectCenter.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal(2, key(2));
    }

    [Fact]
    public void MergeBelowTheRecordOpensNoPanelAndTwoLevelsDoNotMerge()
    {
        TestGame.start();
        game.cardMax = 4;
        game.addCard(0);
        game.addCard(0);
        game.addCard(1);
        TestGame.drag(point(0), point(1));
        Assert.Equal(1, card(1).level);
        Assert.False(game.newHeroPanel.activeSelf);
        Assert.Equal(4, game.cardMax);
        TestGame.drag(point(1), point(2));
        Assert.Equal(2, card(2).level);
        // The level 2 card moves to free point 5, and a level 0 card fills point 2; dragging
        // across two levels snaps back to point 5.
        TestGame.drag(point(2), point(5));
        game.addCard(0, "2");
        TestGame.drag(point(5), point(2));
        Assert.Equal(point(5), (Vector2)card(5).transform.position);
        Assert.Equal(0, card(2).level);
    }

    [Fact]
    public void LevelUpEffectHoldsTheBoardUntilItsAnimationEvents()
    {
        TestGame.start();
        game.addCard(0);
        game.addCard(0);
        game.addCard(0, "4");
        TestGame.drag(point(0), point(1));
        Transform effect = game.lvUpEffectCenter.transform.GetChild(0);
        // While the level-up effect shows, the drag leaves the card on point 4.
        TestGame.drag(point(4), point(6));
        Assert.NotNull(card(4));
        DestroyGameObject light = effect.GetChild(0).GetComponent<DestroyGameObject>();
        // The test fires the effect's animation events itself; after the second one, dragging
        // works again.
        light.whiteLight();
        Host.Run(1.1f);
        Assert.False(game.newHeroPanel.activeSelf);
        Assert.False(effect.gameObject.activeSelf);
        effect.gameObject.SetActive(true);
        light.setActiveFalseLvUpEffect();
        Assert.False(effect.gameObject.activeSelf);
        TestGame.drag(point(4), point(6));
        Assert.Null(card(4));
        Assert.Equal(0, card(6).level);
    }

    [Fact]
    public void CardMovesToAFreePointAndSnapsBackElsewhere()
    {
        TestGame.start();
        game.addCard(3);
        TestGame.drag(point(0), point(7));
        Assert.False(game.checkCardList("0"));
        Assert.True(game.checkCardList("7"));
        Assert.Equal(3, card(7).level);
        Assert.Equal(point(7), (Vector2)card(7).transform.position);
        // (5, 5) is no board point, so the card returns to point 7.
        TestGame.drag(point(7), new Vector2(5, 5));
        Assert.Equal(point(7), (Vector2)card(7).transform.position);
    }

    [Fact]
    public void HeroInTheFightAreaShootsTheNearestEnemyUntilItsBulletsRunOut()
    {
        TestGame.start();
        setKey(21, 10);
        game.setPlusTower();
        game.addCard(0);
        TestGame.drag(point(0), fight);
        Assert.Null(card(0));
        Transform slot = game.transformHeroList.GetChild(0);
        Hero hero = slot.GetComponentInChildren<Hero>();
        Assert.Equal(10, hero.LifeTime);
        // Cutting LifeTime from 10 to 2 makes the hero leave after two shots.
        hero.LifeTime = 2;
        Enemy near = enemy(-6, 1000), far = enemy(2, 1000);
        // Worked example: the first 10-damage shot lands between 0.8 and 0.9 s on the enemy at x =
        // -6, not the one at x = 2; a second shot by 1.7 s leaves 980 and empties the hero slot.
        Host.Run(0.8f);
        Assert.Equal(1000, near.Blood);
        Host.Run(0.1f);
        Assert.Equal(990, near.Blood);
        Assert.Equal(1000, far.Blood);
        Assert.Contains(game.damageEffectPool.GetComponentsText(), t => t == "-10");
        Host.Run(0.8f);
        Assert.Equal(980, near.Blood);
        Assert.Equal(0, slot.childCount);
        game.addCard(0);
        TestGame.drag(point(0), fight);
        Assert.Equal(1, slot.childCount);
    }

    [Fact]
    public void VipCardBecomesAVipHeroThatShootsVipBullets()
    {
        TestGame.start();
        game.addCard(101);
        Assert.Equal(101, card(0).level);
        TestGame.drag(point(0), fight);
        Hero hero = game.transformHeroList.GetChild(0).GetComponentInChildren<Hero>();
        Assert.Equal(40, hero.LifeTime);
        Enemy e = enemy(-6, 100000);
        Host.Run(0.6f);
        // One VIP shot deals 10 << 8 = 2560, leaving 97440 blood, and spends one of 40 LifeTime.
        Assert.Equal(100000 - (10 << 8), e.Blood);
        Assert.Equal(39, hero.LifeTime);
        Assert.Contains(Object.FindObjectsOfType<Boom>(), b => b.name == "BulletVip1(Clone)");
    }

    [Fact]
    public void KillPaysBoostedCoinsScoreExpAndTheMission()
    {
        TestGame.start();
        setKey(15, 100);
        Host.Run(1.1f);
        Assert.Equal(2, game.coefficientPlusCoin);
        Enemy e = enemy(0, 10);
        int coin = game.coin, kills = MissionController.instance.getKey(MissionController.instance.keyProcessGroupMission[7], 0);
        // The test expects a change of 10 to kill the 10-blood enemy; with the coin factor
        // doubled, the kill pays 20 coins, 50 score, 5 experience and one mission kill.
        e.changeBlood(10);
        Host.Run(0.5f);
        Assert.True(e.IsDie);
        Assert.Equal(coin + 20, game.coin);
        Assert.Equal(50, game.score);
        Assert.Equal(5, key(25));
        Assert.Equal(kills + 1, MissionController.instance.getKey(MissionController.instance.keyProcessGroupMission[7], 0));
        Assert.Equal("50", UIController.instance.transformTopCenter.GetChild(3).GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
    }

    [Fact]
    public void GiftBoxComesBackAndPaysAndSkillsSpendTheirCount()
    {
        TestGame.start();
        Assert.False(game.giftBox.activeSelf);
        Host.Run(game.giftTime);
        Assert.True(game.giftBox.activeSelf);
        int coin = game.coin;
        game.gift(game.giftBox, (int)GiftData.Coin);
        Assert.Equal(coin + 100, game.coin);
        Assert.False(game.giftBox.activeSelf);
        game.gift(game.giftBox, (int)GiftData.SpeedAttack);
        Assert.Equal(60, key(12));
        // Twelve cards fill every point, so the level gift only shows the notice.
        for (int i = 0; i < 12; i++) game.addCard(0);
        game.gift(game.giftBox, (int)GiftData.Level);
        Assert.Equal("No free place for a card!", UIController.instance.noticationText.text);

        Enemy e = enemy(0, 100);
        setKey(19, 1);
        // The single ice charge halves the enemy's speed factor and is spent.
        Host.Find("SkillIce").GetComponent<Gift>().giftAnimation();
        Assert.Equal(0.5f, e.CoefficientSpeed);
        Assert.Equal(0, key(19));
        setKey(18, 1);
        // One boom charge takes 50 of 100 blood within 0.1 s; with no charge left, a second use
        // does nothing.
        Host.Find("SkillBoom").GetComponent<Gift>().giftAnimation();
        Host.Run(0.1f);
        Assert.Equal(50, e.Blood);
        Host.Find("SkillBoom").GetComponent<Gift>().giftAnimation();
        Host.Run(0.1f);
        Assert.Equal(50, e.Blood);
        Assert.Equal(0, key(18));
    }
}

/// <summary>
/// Collects the Text of each active child of a pool, in child order, so a test can look for a
/// number such as "-10".
/// </summary>
static class TextPool
{
    public static string[] GetComponentsText(this GameObject pool) =>
        pool.transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).Select(t => t.GetComponent<UnityEngine.UI.Text>().text).ToArray();
}
