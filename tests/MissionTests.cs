/*
 * Checks mission progress driven by the game's own events: enemy kills, card drags, a final score,
 * finished runs, shop buys, wheel spins and rewarded videos. Each test starts a fresh game with
 * TestGame.start and drives it through controller calls and Host stepping. It then reads back the
 * diamond balance, the notice label and the saved progress and tier keys. Progress for a group is
 * stored under keyProcessGroupMission and the tier reached under keyGroupMission, so setProcess
 * can seed a group part of the way to a tier.
 */
using UnityEngine;
using Xunit;

public class MissionTests
{
    static MissionController missions => MissionController.instance;
    /// <summary>
    /// Read again on every access, so an assertion sees the balance after the calls before it; a
    /// key that was never saved reads as 0.
    /// </summary>
    static int diamonds => SaveGame.instance.getKey(StaticVar.keySaveGame[1], 0);
    static string notice => UIController.instance.noticationText.text;

    /// <summary>
    /// Writes the progress straight to PlayerPrefs instead of going through the game's events, so a
    /// test can start just short of a tier.
    /// </summary>
    static void setProcess(int group, int value) => PlayerPrefs.SetInt(missions.keyProcessGroupMission[group], value);

    [Fact]
    public void KillingEnemiesPaysATierOnceAndMovesToTheNext()
    {
        TestGame.start();
        // Seeds 48 so that the three kills below go 49, 50, 51 and cross the 50 tier exactly once.
        setProcess(7, 48);
        for (int i = 0; i < 3; i++)
        {
            Enemy e = Object.Instantiate(PrefapList.instance.enemyListPrefaps[0], new Vector3(5, 3, 0), Quaternion.identity).GetComponent<Enemy>();
            e.loadEnemy(10, 0, "Enemy_0", 0, 10);
            e.changeBlood(10);
            // Advances 0.1 s of game time between kills.
            Host.Run(0.1f);
        }
        // Progress keeps counting past the tier (51), while the tier key records 50 and the 10
        // diamonds are paid once, not again at 51.
        Assert.Equal(51, missions.getKey(missions.keyProcessGroupMission[7], 0));
        Assert.Equal(10, diamonds);
        Assert.Equal("Mission done: Kill enemies 50! +10 diamonds", notice);
        Assert.Equal(50, missions.getKey(missions.keyGroupMission[7], 0));
    }

    [Fact]
    public void ARecordCardPaysTheCardMissionOnce()
    {
        TestGame.start();
        GameplayController game = GameplayController.instance;
        // Adds four cards of the same kind, so that two separate drags are possible: child 0 onto
        // 1, then child 2 onto 3.
        for (int i = 0; i < 4; i++) game.addCard(3);
        TestGame.drag(game.transformCardPoint.GetChild(0).position, game.transformCardPoint.GetChild(1).position);
        Assert.Equal(10, diamonds);
        TestGame.drag(game.transformCardPoint.GetChild(2).position, game.transformCardPoint.GetChild(3).position);
        // The second drag makes no payment, so the balance stays 10 and the card mission is
        // expected to pay only once.
        Assert.Equal(10, diamonds);
        Assert.Equal(5, missions.getKey(missions.keyProcessGroupMission[4], 0));
    }

    [Fact]
    public void AHighScorePaysEveryTierItPasses()
    {
        TestGame.start();
        GameplayController.instance.score = 12000;
        // With the score at 12000, a blood change of -10 is expected to pay every tier the score
        // passes: 10 for the lower tier plus 30 for the 10000 tier.
        GameplayController.instance.changeBlood(-10);
        Assert.Equal(10 + 30, diamonds);
        Assert.Equal(10000, missions.getKey(missions.keyGroupMission[6], 0));
        // Reporting 12000 again through setEventGroupMission is expected to pay nothing, because
        // the tier key already holds 10000.
        missions.setEventGroupMission(6, 12000);
        Assert.Equal(40, diamonds);
    }

    [Fact]
    public void RunsPayTheDailyAndTheGroupMission()
    {
        TestGame.start();
        for (int i = 0; i < 5; i++)
        {
            GameplayController old = GameplayController.instance;
            UIController.instance.reset();
            // Steps at most 600 frames, and stops once UIController.reset has replaced the
            // GameplayController instance with a new one.
            for (int f = 0; f < 600 && (GameplayController.instance == null || GameplayController.instance == old); f++) Host.Step();
            // The expected balances trace as i=0,1 → 0, i=2,3 → 10 and i=4 → 20, so one mission
            // pays on the third run and another on the fifth.
            Assert.Equal(i < 2 ? 0 : i < 4 ? 10 : 20, diamonds);
        }
    }

    [Fact]
    public void ShopBuysSpinsAndVideosPayTheirDailyMissionOnce()
    {
        TestGame.start();
        SaveGame.instance.setDiamond(100);
        // Four buys at 10 each cost 40, and the third buy pays the daily mission: 100 - 40 + 10 =
        // 70.
        for (int i = 0; i < 4; i++) ShopController.instance.buyItem(10);
        Assert.Equal(100 - 40 + 10, diamonds);
        Assert.Equal("Mission done: Buy 3 times in the shop! +10 diamonds", notice);
        Spin spin = Object.FindObjectsOfType<Spin>()[0];
        for (int i = 0; i < 3; i++)
        {
            spin.spin(1);
            // Eight seconds per spin give the wheel time to finish before the next spin.
            Host.Run(8);
        }
        Assert.Equal("Mission done: Spin the wheel 3 times! +10 diamonds", notice);
        int before = diamonds;
        GameplayController.instance.watchVideoFinish();
        GameplayController.instance.watchVideoFinish();
        GameplayController.instance.watchVideoFinish();
        // Three finished videos together add 15 to the balance taken just before them.
        Assert.Equal(before + 15, diamonds);
    }

    [Fact]
    public void ANewDateStartsTheDailyMissionsAgain()
    {
        TestGame.start();
        SaveGame.instance.setDiamond(100);
        for (int i = 0; i < 3; i++) ShopController.instance.buyItem(10);
        Assert.Equal(80, diamonds);
        // Changing RealTime's date starts the daily missions again, so three more buys pay once
        // more: 80 - 30 + 10 = 60.
        RealTime.instance.date = "01:01:2000";
        for (int i = 0; i < 3; i++) ShopController.instance.buyItem(10);
        Assert.Equal(60, diamonds);
    }
}
