/*
 * Keeps one persistent holder of static game data across scene loads. The first instance fills the
 * level, hero and enemy lists from StaticVar, and later copies destroy themselves. Start turns
 * vsync off, sets a 60 fps target and keeps the screen awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class DontDestroyOnload : MonoBehaviour
{
    public static DontDestroyOnload instance;
    public  List<Level> listLevel;
    public  List<HeroData> listHero;
    public  List<EnemyData> listEnemy;
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            loadData();
        }
        else
        {
            Destroy(gameObject);
        }

        // This line is also reached by a duplicate already queued for Destroy, and that duplicate
        // is still removed at the end of the frame.
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // Vsync must be off for targetFrameRate to take effect.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

    }
    public void loadData()
    {
        // The empty lists created here are replaced at once by the lists the static getters build.
        listLevel = new List<Level>();
        listHero = new List<HeroData>();
        listEnemy = new List<EnemyData>();
        listLevel = getLevel();
        listHero = getHero();
        listEnemy = getEnemy();
    }
    public static List<Level> getLevel()
    {
        List<Level> list = new List<Level>();
        // The counts are fixed: levels 0 to 99, heroes 0 to 14 and enemies 0 to 17, each fetched
        // by index from StaticVar.
        for (int i = 0; i < 100; i++)
        {
            Level level = StaticVar.getLevel(i);
            list.Add(level);
        }
        return list;
    }
    public static List<HeroData> getHero()
    {
        List<HeroData> list = new List<HeroData>();
        for (int i = 0; i < 15; i++)
        {
            HeroData hero = StaticVar.getHero(i);
            list.Add(hero);
        }
        return list;
    }
    public static List<EnemyData> getEnemy()
    {
        List<EnemyData> list = new List<EnemyData>();
        for (int i = 0; i < 18; i++)
        {
            EnemyData enemy = StaticVar.getEnemy(i);
            list.Add(enemy);
        }
        return list;
    }
}
