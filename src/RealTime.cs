/*
 * Runs two self-rescheduling timers once the scene starts: getTime every second and saveGame every
 * half second. getTime stamps the current time. When a GameplayController exists, it also counts
 * down the timed boosts kept in SaveGame, sets the matching gameplay multipliers and pushes the
 * remaining times and level progress to UIController. saveGame stores the game only while play is
 * on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public class RealTime : MonoBehaviour
{
    public static RealTime instance;
    public int minutes;
    public int seconds;
    public string date;
    void Awake()
    {

        if (instance == null)
        {
            instance = this;

        }

    }

    void Start()
    {
        // Invoke by method name starts both loops, and each method invokes itself again at its
        // end.
        Invoke("getTime", 1f);
        Invoke("saveGame", 1f);
    }
    public void getTime()
    {
        try
        {

            DateTime dateTime = DateTime.Now;
            // Whole seconds since 1970 in local time.
            seconds = (int)((dateTime.Ticks - new DateTime(1970, 1, 1).Ticks) / TimeSpan.TicksPerSecond);
            minutes = seconds / 60;
            string format = "dd:MM:yyyy";
            date = dateTime.ToString(format);
            if (GameplayController.instance != null)
            {

                setTimeOnline();
            }
        }
        catch { }
        // This is reached even after an exception, because the catch swallows it, so the
        // one-second tick never stops.
        Invoke("getTime", 1f);
    }
    /// <summary>
    /// Formats seconds as minutes:seconds with no padding except for zero: 125 gives "2:5", 60
    /// gives "1:00" and 0 gives "00:00".
    /// </summary>
    private string convertSecondToMinute(int second)
    {
        int time = second % 60;
        int minute = second / 60;
        string m;
        if (minute > 0)
        {
            m = minute + "";
        }
        else { m = "00"; }
        string t;
        if (time > 0)
        {
            t = time + "";
        }
        else { t = "00"; }
        return m + ":" + t;
    }
    private void setTimeOnline()
    {

        int[] itemTime=new int[5];
        // Each boost counter drops by one per one-second tick only while play is true, so time
        // with play off does not use it up.
        int soul=SaveGame.instance.getKey(StaticVar.keySaveGame[12], 0);
        if (soul > 0)
        {
            GameplayController.instance.speedAttack = 2;
            if(GameplayController.instance!=null&&GameplayController.instance.play)
            {
                soul--;
            }
            SaveGame.instance.setKey(soul, StaticVar.keySaveGame[12]);
        }
        else
        {
            GameplayController.instance.speedAttack = 1;
        }
        itemTime[0]=soul;
        int plusCoin=SaveGame.instance.getKey(StaticVar.keySaveGame[14], 0);
        if (plusCoin > 0)
        {
            // This boost sets a coin factor of 4, which the next boost checks for and yields to.
            GameplayController.instance.coefficientPlusCoin = 4;
            if(GameplayController.instance!=null&&GameplayController.instance.play)
            {
                plusCoin--;
            }
            SaveGame.instance.setKey(plusCoin, StaticVar.keySaveGame[14]);
        }
        else
        {
            GameplayController.instance.coefficientPlusCoin = 1;
        }
        itemTime[1]=plusCoin;
         int plusCoinSpeed=SaveGame.instance.getKey(StaticVar.keySaveGame[15], 0);
        if (plusCoinSpeed > 0)
        {
            // The factor-2 boost is applied and counted down only when the factor-4 boost is
            // inactive, so its time is held in reserve meanwhile. It is still written back each
            // tick.
            if (GameplayController.instance.coefficientPlusCoin != 4)
            {
                GameplayController.instance.coefficientPlusCoin = 2;
                if(GameplayController.instance!=null&&GameplayController.instance.play)
                {
                    plusCoinSpeed--;
                }

            }
            SaveGame.instance.setKey(plusCoinSpeed, StaticVar.keySaveGame[15]);
        }
        else if (GameplayController.instance.coefficientPlusCoin != 4)
        {
            GameplayController.instance.coefficientPlusCoin = 1;
        }
        itemTime[2]=plusCoinSpeed;
        int discountCost=SaveGame.instance.getKey(StaticVar.keySaveGame[16], 0);
        if (discountCost > 0)
        {
            GameplayController.instance.coefficientCostHero = 0.8f;
            if(GameplayController.instance!=null&&GameplayController.instance.play)
            {
                discountCost--;
            }
            SaveGame.instance.setKey(discountCost, StaticVar.keySaveGame[16]);
        }
        else
        {
            GameplayController.instance.coefficientCostHero = 1;
        }
        itemTime[3]=discountCost;
        // A non-empty value here needs at least two "_"-separated parts, the second an integer.
        // The value is only read, and it is cleared once that count is not positive.
        string  coefficientTime=SaveGame.instance.getKey(StaticVar.keySaveGame[17]);
        if (coefficientTime.Length>0)
        {
            string[] s = coefficientTime.Split('_');
            int count = int.Parse(s[1]);
            if (count >0)
            {

                itemTime[4] = count;
            }
            else
            {
                SaveGame.instance.setKey("", StaticVar.keySaveGame[17]);
                itemTime[4] = 0;
            }
        }
        else
        {
            itemTime[4] = 0;
        }
        List<string>list=new List<string>();
        list.Add(convertSecondToMinute(itemTime[0]));
        list.Add(convertSecondToMinute(itemTime[1]));
        list.Add(convertSecondToMinute(itemTime[2]));
        list.Add(convertSecondToMinute(itemTime[3]));
        list.Add(convertSecondToMinute(itemTime[4]));

        // The UI receives the five strings in the fixed order of itemTime.
        UIController.instance.loadTimeItem(list);
        // Progress is the value under keySaveGame[25] divided by StaticVar.expLevel at the level
        // stored under keySaveGame[23]: 50 over 200 gives 0.25. That level must be a valid index.
        UIController.instance.setStaticLevel(SaveGame.instance.getKey(StaticVar.keySaveGame[23],0),(float)SaveGame.instance.getKey(StaticVar.keySaveGame[25],0)/StaticVar.expLevel[SaveGame.instance.getKey(StaticVar.keySaveGame[23],0)]);
    }

    public void saveGame()
    {if(GameplayController.instance !=null&&GameplayController.instance.play)
        {SaveGame.instance.saveGame();}
        // The call reschedules itself whatever play is, so saving resumes as soon as play becomes
        // true.
        Invoke("saveGame", 0.5f);
    }
}
