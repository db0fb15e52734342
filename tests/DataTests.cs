/*
 * Checks how the game keeps and shows its saved data: diamonds, experience and levels, the sound
 * and music switches, the autosave of a level in progress, and the level table. Each test begins
 * with TestGame.start and calls the game's controllers directly. It advances time with Host.Step
 * or Host.Run so delayed work can happen, then compares the values key reads and the on-screen
 * Text with expected values. Where a test calls TestGame.start(true), the assertions after it
 * check what the restarted game still holds.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static TestGame;

public class DataTests
{
    static string text(Transform t) => t.GetComponent<UnityEngine.UI.Text>().text;
    // The sound effects' source, then the music's.
    static AudioSource[] sources() => Object.FindObjectsOfType<AudioSource>().Where(a => a.gameObject == SoundController.instance.gameObject).ToArray();

    [Fact]
    public void RewardOf15DiamondsShowsAndANewStartFindsIt()
    {
        TestGame.start();
        ShopController.instance.ads(0);
        // One Host.Step lets the reward reach both the diamond label and the "+15" effect text
        // before they are read.
        Host.Step();
        Assert.Equal("15", UIController.instance.diamondText.text);
        Assert.Equal("+15", text(EffectText.instance.transformDiamondEffectPlus.GetChild(0)));
        Host.Run(1.5f);
        TestGame.start(true);
        Assert.Equal("15", UIController.instance.diamondText.text);
    }

    [Fact]
    public void DiamondsNeverGoBelowZero()
    {
        TestGame.start();
        SaveGame.instance.setDiamond(5);
        // Worked example: with 5 diamonds, a check for 6 fails and a change of -6 is refused
        // because it would leave -1; the later -5 leaves exactly 0 and is accepted.
        Assert.False(SaveGame.instance.checkDiamond(6));
        Assert.False(SaveGame.instance.setDiamond(-6));
        // Item 10 is not bought: key(1) stays 5 and key(11) stays 0.
        ShopController.instance.buyItem(10);
        Assert.Equal(5, key(1));
        Assert.Equal(0, key(11));
        Assert.Equal("5", UIController.instance.diamondText.text);
        Assert.True(SaveGame.instance.setDiamond(-5));
        Assert.Equal("0", UIController.instance.diamondText.text);
    }

    [Fact]
    public void ExpRaisesTheLevelWithASkillPointThatBuysAnUpgrade()
    {
        TestGame.start();
        // Without a skill point this purchase does nothing, so key(20) stays 0.
        ShopController.instance.buyItem(0);
        Assert.Equal(0, key(20));
        // expLevel[0] + 50 fills the first level: key(23) becomes 1, 50 carries over into key(25),
        // one skill point is granted, and the bar reads Lv: 2, filled to 50 / expLevel[1].
        SaveGame.instance.changeExp(StaticVar.expLevel[0] + 50);
        Assert.Equal(1, key(23));
        Assert.Equal(50, key(25));
        Assert.Equal("1", UIController.instance.skillPointText.text);
        Transform bar = UIController.instance.transformTopLeft.GetChild(0);
        Assert.Equal("Lv: 2", text(bar.GetChild(1).GetChild(0)));
        Assert.Equal(50f / StaticVar.expLevel[1], bar.GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().fillAmount);
        ShopController.instance.buyItem(0);
        Assert.Equal(1, key(20));
        Assert.Equal(0, key(24));
        Assert.Equal("-1", text(EffectText.instance.transformSkillPointEffectPlus.GetChild(0)));
    }

    [Fact]
    public void ExpPassesSeveralLevelsAtOnceAndStopsAtTheLast()
    {
        TestGame.start();
        // Passing two thresholds with 1 to spare gives level index 2, two skill points and 1
        // leftover experience.
        SaveGame.instance.changeExp(StaticVar.expLevel[0] + StaticVar.expLevel[1] + 1);
        Assert.Equal(2, key(23));
        Assert.Equal(2, key(24));
        Assert.Equal(1, key(25));
        int last = StaticVar.expLevel.Length - 1;
        // At the last index, even twice that level's threshold leaves the level where it is.
        SaveGame.instance.setKey(last, StaticVar.keySaveGame[23]);
        SaveGame.instance.changeExp(StaticVar.expLevel[last] * 2);
        Assert.Equal(last, key(23));
        Host.Run(1.1f);
        Assert.Equal("Lv: 100", text(UIController.instance.transformTopLeft.GetChild(0).GetChild(1).GetChild(0)));
    }

    [Fact]
    public void SoundAndMusicSwitchesFlipAndStay()
    {
        TestGame.start();
        AudioSource[] audio = sources();
        Assert.True(audio[1].isPlaying);
        UIController.instance.setMusic(0);
        UIController.instance.setSound(0);
        Host.Step();
        Assert.False(audio[1].isPlaying);
        Assert.True(UIController.instance.musicButton.transform.GetChild(1).gameObject.activeSelf);
        UIController.instance.buttonSound();
        Assert.DoesNotContain("sound2", audio[0].played);
        // The PlayerPrefs stub holds changes in memory until Save writes its file, so the switch
        // states are written out before the restart.
        PlayerPrefs.Save();

        TestGame.start(true);
        audio = sources();
        UIController.instance.buttonSound();
        // The restart brings new sources, so played starts empty; the click plays nothing because
        // the sound switch stayed off.
        Assert.Empty(audio[0].played);
        Assert.False(audio[1].isPlaying);
        Assert.True(UIController.instance.soundButton.transform.GetChild(1).gameObject.activeSelf);
        UIController.instance.setSound(0);
        UIController.instance.setMusic(0);
        UIController.instance.buttonSound();
        Host.Step();
        Assert.Equal("sound2", audio[0].played.Last());
        Assert.True(audio[1].isPlaying);
    }

    [Fact]
    public void AutosaveKeepsWaveAndCoinsWhilePlaying()
    {
        TestGame.start();
        GameplayController.instance.level = DontDestroyOnload.instance.listLevel[4];
        GameplayController.instance.coin = 500;
        // The level and 500 coins are expected to be saved by now. Taking the tower's 10 blood
        // then ends play, so the 999 set afterwards is not kept, and level index 4 shows as Wave
        // 5.
        Host.Run(1.5f);
        GameplayController.instance.changeBlood(-10);
        GameplayController.instance.coin = 999;
        Host.Run(1);
        TestGame.start(true);
        Assert.Equal(4, GameplayController.instance.level.level);
        Assert.Equal(500, GameplayController.instance.coin);
        Assert.Equal("Wave 5", UIController.instance.waveText.text);
    }

    [Fact]
    public void LaterLevelsSendMoreAndNoWeakerEnemies()
    {
        int[] enemies(int i) => StaticVar.getLevel(i).enemy.Split(',').Select(int.Parse).ToArray();
        Assert.Equal(new[] { 0, 0, 0, 0 }, enemies(0));
        // Each level is compared with the one before: the list never shrinks, the weakest kind
        // never drops, no kind reaches 18, and the strongest kind's BloodMax never falls.
        for (int i = 1; i < 100; i++)
        {
            Assert.True(enemies(i).Length >= enemies(i - 1).Length);
            Assert.True(enemies(i).Min() >= enemies(i - 1).Min());
            Assert.True(enemies(i).Max() < 18);
            Assert.True(StaticVar.getEnemy(enemies(i).Max()).BloodMax >= StaticVar.getEnemy(enemies(i - 1).Max()).BloodMax);
        }
        Assert.Equal(17, enemies(99).Min());
    }
}
