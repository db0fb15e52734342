using System.Linq;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The game's data and save keys. Enemies, levels, prices and exp follow formulas; heroes ship as JSON.
/// </summary>
public static class StaticVar
{
    // Index meanings: 1 diamonds, 3 run coins, 6 run wave, 11 tickets, 12-17 boosts, 18/19 skills,
    // 20-22 tower upgrades, 23 player level, 24 skill points, 25 exp, 28/29 sound/music off, 30 rated.
    public static string[] keySaveGame =
    {
        "BestScore", "Diamond", "Tutorial", "Coin", "Key4", "Key5", "Wave", "Key7", "Key8", "SkillUnlocked",
        "Key10", "Ticket", "SoulTime", "Key13", "CoinX4Time", "CoinX2Time", "DiscountTime", "Boost", "BoomSkill", "IceSkill",
        "TowerDamage", "AttackSpeed", "Bullets", "PlayerLevel", "SkillPoint", "Exp", "GiftTime", "Key27", "SoundOff", "MusicOff",
        "Rated"
    };
    public static string hero = """
        [
        {"Level":0,"LifeTime":10,"Dame":10,"SpeedAttack":1.0,"Distance":8.0},
        {"Level":1,"LifeTime":12,"Dame":20,"SpeedAttack":0.96,"Distance":8.5},
        {"Level":2,"LifeTime":14,"Dame":40,"SpeedAttack":0.92,"Distance":9.0},
        {"Level":3,"LifeTime":16,"Dame":80,"SpeedAttack":0.88,"Distance":9.5},
        {"Level":4,"LifeTime":18,"Dame":160,"SpeedAttack":0.84,"Distance":10.0},
        {"Level":5,"LifeTime":20,"Dame":320,"SpeedAttack":0.8,"Distance":10.5},
        {"Level":6,"LifeTime":22,"Dame":640,"SpeedAttack":0.76,"Distance":11.0},
        {"Level":7,"LifeTime":24,"Dame":1280,"SpeedAttack":0.72,"Distance":11.5},
        {"Level":8,"LifeTime":26,"Dame":2560,"SpeedAttack":0.68,"Distance":12.0},
        {"Level":9,"LifeTime":28,"Dame":5120,"SpeedAttack":0.64,"Distance":12.5},
        {"Level":10,"LifeTime":30,"Dame":10240,"SpeedAttack":0.6,"Distance":13.0},
        {"Level":11,"LifeTime":32,"Dame":20480,"SpeedAttack":0.56,"Distance":13.5},
        {"Level":12,"LifeTime":34,"Dame":40960,"SpeedAttack":0.52,"Distance":14.0},
        {"Level":13,"LifeTime":36,"Dame":81920,"SpeedAttack":0.48,"Distance":14.5},
        {"Level":14,"LifeTime":38,"Dame":163840,"SpeedAttack":0.44,"Distance":15.0}
        ]
        """;
    // Card prices double with the level, as two cards make the next one.
    public static int[] costHero = Enumerable.Range(0, 15).Select(i => 50 << i).ToArray();
    // Diamond prices of ShopController items 3 to 10: Boom, Ice, discount, soul, x2 coin, x4 coin, boost, ticket.
    public static int[] costItem = { 10, 10, 20, 20, 20, 40, 30, 10 };
    public static int costTicket = 10;
    // Exp to pass player level i (0-based).
    public static int[] expLevel = Enumerable.Range(1, 100).Select(i => 100 * i * i).ToArray();

    public static HeroData getHero(int i)
    {
        JSONNode json = JSONNode.Parse(hero)[i];
        return new HeroData(json["Level"].AsInt, json["LifeTime"].AsInt, json["Dame"].AsInt, json["SpeedAttack"].AsFloat, json["Distance"].AsFloat);
    }
    /// <summary>
    /// VIP hero i (card level 100 + i) is as strong as a normal hero of level 5 + 3i and shoots twice as fast.
    /// </summary>
    public static Hero getHeroVip(int i)
    {
        return new Hero { Level = 100 + i, LifeTime = 40, Dame = 10 << (5 + 3 * i), SpeedAttack = 0.4f, Distance = 15 };
    }
    /// <summary>
    /// Level i sends 4 + i / 3 enemies; the k-th is enemy (i + k) / 5, at most 17. Level 0 is "0,0,0,0".
    /// </summary>
    public static Level getLevel(int i)
    {
        return new Level
        {
            iD = "Level_" + i,
            level = i,
            blood = 10,
            time = 30,
            enemy = string.Join(",", Enumerable.Range(0, 4 + i / 3).Select(k => Mathf.Min(17, (i + k) / 5))),
            timeDelayCard = 5
        };
    }
    /// <summary>
    /// Enemy i has twice the blood and coins of enemy i - 1 and walks 0.1 faster (1 to 2.7 units a second).
    /// </summary>
    public static EnemyData getEnemy(int i)
    {
        return new EnemyData(20 << i, 1 + 0.1f * i, "Enemy_" + i, i, 10 << i);
    }
}
