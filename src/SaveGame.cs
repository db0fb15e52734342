using UnityEngine;

/// <summary>
/// The player's saved state on PlayerPrefs, under the keys of StaticVar.keySaveGame.
/// </summary>
public class SaveGame : MonoBehaviour
{
    public static SaveGame instance;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public int getKey(string key, int value)
    {
        return PlayerPrefs.GetInt(key, value);
    }
    public string getKey(string key)
    {
        return PlayerPrefs.GetString(key, "");
    }
    public void setKey(int value, string key)
    {
        PlayerPrefs.SetInt(key, value);
    }
    public void setKey(string value, string key)
    {
        PlayerPrefs.SetString(key, value);
    }
    public bool checkDiamond(int cost)
    {
        return getKey(StaticVar.keySaveGame[1], 0) >= cost;
    }
    /// <summary>
    /// Refused (false, nothing changed) when the balance would go below 0.
    /// </summary>
    public bool setDiamond(int i)
    {
        int diamond = getKey(StaticVar.keySaveGame[1], 0) + i;
        if (diamond < 0)
        {
            return false;
        }
        setKey(diamond, StaticVar.keySaveGame[1]);
        UIController.instance.setDiamond();
        EffectText.instance.effectDiamondTextPlus(i);
        return true;
    }
    public bool changeSkillPoint(int i)
    {
        int point = getKey(StaticVar.keySaveGame[24], 0) + i;
        if (point < 0)
        {
            return false;
        }
        setKey(point, StaticVar.keySaveGame[24]);
        UIController.instance.setSkillPoint();
        EffectText.instance.effectSkillPointTextPlus(i);
        return true;
    }
    /// <summary>
    /// Key 25 holds the exp inside the current level; each expLevel[level] passed raises the level
    /// and gives a skill point. The last level keeps what it gets.
    /// </summary>
    public void changeExp(int exp)
    {
        int level = getKey(StaticVar.keySaveGame[23], 0);
        int total = getKey(StaticVar.keySaveGame[25], 0) + exp;
        while (level < StaticVar.expLevel.Length - 1 && total >= StaticVar.expLevel[level])
        {
            total -= StaticVar.expLevel[level];
            level++;
            setKey(level, StaticVar.keySaveGame[23]);
            changeSkillPoint(1);
        }
        setKey(total, StaticVar.keySaveGame[25]);
        EffectText.instance.effectExpTextPlus(exp);
        UIController.instance.setStaticLevel(level, (float)total / StaticVar.expLevel[level]);
    }
    /// <summary>
    /// Keeps the run (its wave and coins) for a new start; RealTime calls it every 0.5 s in play.
    /// </summary>
    public void saveGame()
    {
        setKey(GameplayController.instance.level.level, StaticVar.keySaveGame[6]);
        setKey(GameplayController.instance.coin, StaticVar.keySaveGame[3]);
        PlayerPrefs.Save();
    }
}
