/*
 * Runs a play session from Start: it loads the prefabs, sizes the card array from the card points,
 * restores the saved level and coins, then chains runWave coroutines that spawn each level's
 * enemies and move on to the next level. Other scripts reach it through the static instance to
 * change blood and coins, place, remove and upgrade cards, grant gifts and skills, and show pooled
 * damage texts and flying coins. Most changes end in setTopCenter, which pushes score, coins,
 * level, blood and skill counts to UIController, and coin changes also refresh the quick-buy
 * price. Saved values are read and written through SaveGame with keys from StaticVar.keySaveGame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The run: waves of enemies, the tower's blood, coins and score, the cards on the board, gifts
/// and skills, and the effects that go with them.
/// </summary>
public class GameplayController : MonoBehaviour
{
    public static GameplayController instance;
    /// <summary>
    /// While false, heroes stop attacking and runWave waits frame by frame before the next second
    /// of the countdown.
    /// </summary>
    public bool play;
    public Level level;
    public int score;
    public int coin;
    public int blood;
    /// <summary>
    /// levelBuy derives the quick-buy card level from this value.
    /// </summary>
    public int cardMax;
    public float speedAttack = 1;
    public float coefficientPlusCoin = 1;
    public float coefficientCostHero = 1;
    /// <summary>
    /// costHero subtracts this from coefficientCostHero; at its default of 0 heroes cost full
    /// price.
    /// </summary>
    public float coefficientCostHeroVip;
    public float plusDameTower;
    public float plusBulletTower;
    public float plusSpeedAttack;
    public int startCoin = 200;
    public float giftTime = 30;
    public GameObject coinEffect;
    public GameObject diamondEffectPool;
    public GameObject damageEffectPool;
    public GameObject lvUpEffectCenter;
    public GameObject newHeroPanel;
    public GameObject ratePanel;
    public GameObject giftBox;
    public Transform transformHeroList;
    public Transform transformCardPoint;
    public Transform transformCardList;
    public Transform spawnPoint;
    /// <summary>
    /// Indexed by card point number, where a null entry means the point is free; Start sets the
    /// length from the card point count.
    /// </summary>
    private Card[] cards;
    /// <summary>
    /// Holds the items now in flight, so an overlapping fly call skips an item that is already
    /// moving.
    /// </summary>
    private List<Transform> flying = new List<Transform>();

    void Awake()
    {
        // The first instance to wake is kept; any later GameplayController destroys its own
        // GameObject.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        // The prefab lists must be loaded first, since spawnEnemy and addCard read them.
        PrefapList.instance.loadPrefaps();
        cards = new Card[transformCardPoint.childCount];
        // The saved level index is clamped to the last level: with 10 levels a saved 14 starts at
        // index 9, and a missing key starts at 0.
        int wave = Mathf.Min(SaveGame.instance.getKey(StaticVar.keySaveGame[6], 0), DontDestroyOnload.instance.listLevel.Count - 1);
        level = DontDestroyOnload.instance.listLevel[wave];
        // Coins resume from the save, or start at startCoin (200) when nothing is saved.
        coin = SaveGame.instance.getKey(StaticVar.keySaveGame[3], startCoin);
        blood = level.blood;
        play = true;
        // level must be set before these calls, as setTopCenter reads level.level and level.blood.
        setPlusTower();
        setTopCenter();
        setCoinBuy();
        StartCoroutine(runWave());
    }

    /// <summary>
    /// One wave: the timer counts level.time seconds down while the enemies that level.enemy lists
    /// go out, one a second (more when they outnumber the seconds); then the next level begins.
    /// </summary>
    private IEnumerator runWave()
    {
        UIController.instance.setWave(level.level + 1);
        UIController.instance.setWave(level.level + 1, 0);
        StartCoroutine(UIController.instance.delayDisableObject(UIController.instance.waveText2, 2));
        string[] enemies = level.enemy.Split(',');
        // Kept at least 1, so a zero time still runs one tick and the division below never divides
        // by zero.
        int time = Mathf.Max(1, (int)level.time);
        // Ceiling division: 25 enemies over 10 seconds gives 3 a second, so seconds 1 to 8 send
        // 24, second 9 sends the last one and second 10 sends none.
        int perSecond = (enemies.Length + time - 1) / time;
        int k = 0;
        for (int t = time; t > 0; t--)
        {
            UIController.instance.setTime(t);
            for (int i = 0; i < perSecond && k < enemies.Length; i++, k++)
            {
                spawnEnemy(int.Parse(enemies[k]));
            }
            yield return new WaitForSeconds(1);
            // The pause check comes after the wait, so a second that has begun still finishes
            // before the countdown stops.
            while (!play)
            {
                yield return null;
            }
        }
        // The next level is taken at index level.level + 1, clamped so the last level repeats.
        level = DontDestroyOnload.instance.listLevel[Mathf.Min(level.level + 1, DontDestroyOnload.instance.listLevel.Count - 1)];
        // Blood is not refilled between levels; the new level's maximum only caps it.
        blood = Mathf.Min(blood, level.blood);
        setTopCenter();
        // Each wave starts a fresh coroutine and this one ends, so waves follow one another
        // without nesting.
        StartCoroutine(runWave());
    }

    private void spawnEnemy(int i)
    {
        // The same index picks both the data row and the prefab, so listEnemy and enemyListPrefaps
        // must line up.
        EnemyData data = DontDestroyOnload.instance.listEnemy[i];
        GameObject obj = Instantiate(PrefapList.instance.enemyListPrefaps[i], spawnPoint.position, Quaternion.identity);
        obj.GetComponent<Enemy>().loadEnemy(data.BloodMax, data.Speed, data.ID, data.Level, data.Coin);
    }

    public void changeBlood(int i)
    {
        // Positive i heals and negative i hurts, kept between 0 and the level's maximum. For
        // example, blood 3 with i -5 gives 0 and opens the dead panel.
        blood = Mathf.Clamp(blood + i, 0, level.blood);
        setTopCenter();
        if (blood == 0)
        {
            UIController.instance.dead(true, score, level.level);
        }
    }

    public void changeCoin(int i)
    {
        if (i > 0)
        {
            // Only gains are animated, and the last argument grows by one per 7 coins, so a gain
            // of 20 passes 3. Spending only updates the labels.
            EffectText.instance.effectCoinCount(coin, coin + i, 1 + i / 7);
        }
        coin += i;
        setTopCenter();
        setCoinBuy();
    }

    public bool checkCoin(int cost)
    {
        return coin >= cost;
    }

    public void setTopCenter()
    {
        UIController ui = UIController.instance;
        ui.setScore(score);
        ui.setCoin(coin);
        ui.setLevel(level.level + 1);
        ui.setLifeCount(blood + "/" + level.blood, (float)blood / level.blood);
        ui.setSkill(SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0), SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0));
    }

    /// <summary>
    /// The quick-buy card is the best one the shop lets the player buy: three below cardMax.
    /// </summary>
    public int levelBuy()
    {
        // A cardMax of 5 gives 2, and any cardMax below 3 gives 0.
        return Mathf.Max(0, cardMax - 3);
    }

    /// <summary>
    /// Price is base × (coefficient − VIP coefficient), rounded. Example: base 100 with
    /// coefficients 1.0 and 0.2 gives 80.
    /// </summary>
    public int costHero(int i)
    {
        return Mathf.RoundToInt(StaticVar.costHero[i] * (coefficientCostHero - coefficientCostHeroVip));
    }

    public void setCoinBuy()
    {
        UIController.instance.setCoinBuy(costHero(levelBuy()), levelBuy());
    }

    public void buyHero()
    {
        ShopController.instance.buyHero(levelBuy());
    }

    public void setPlusTower()
    {
        // Each saved upgrade level adds 0.03, so 5 levels give 0.15.
        plusDameTower = 0.03f * SaveGame.instance.getKey(StaticVar.keySaveGame[20], 0);
        plusSpeedAttack = 0.03f * SaveGame.instance.getKey(StaticVar.keySaveGame[21], 0);
        plusBulletTower = 0.03f * SaveGame.instance.getKey(StaticVar.keySaveGame[22], 0);
        UIController.instance.setPlusTower();
    }

    public bool checkCardList(string point)
    {
        // point is a card point's name; a name that is not a number makes int.Parse throw.
        return cards[int.Parse(point)] != null;
    }

    public bool addCard(int level)
    {
        // Takes the lowest free point. setTutorial(1) moves the tutorial on only if it still
        // stands at step 0.
        for (int i = 0; i < cards.Length; i++)
        {
            if (cards[i] == null)
            {
                addCard(level, i + "");
                setTutorial(1);
                return true;
            }
        }
        UIController.instance.setNotication("No free place for a card!", 2);
        return false;
    }

    public void addCard(int level, string point)
    {
        int i = int.Parse(point);
        // Levels from 100 up are VIP, so 101 picks cardVipListPrefaps[1]; lower levels index
        // cardListPrefaps directly.
        GameObject prefab = level < 100 ? PrefapList.instance.cardListPrefaps[level] : PrefapList.instance.cardVipListPrefaps[level - 100];
        GameObject obj = Instantiate(prefab, transformCardPoint.GetChild(i).position, Quaternion.identity, transformCardList);
        // The GameObject takes the point number as its name, and Card's own int name field gets
        // the same number for resetPosition.
        obj.name = point;
        // cards[i] is not checked. A card already there stays in the scene but leaves the array,
        // so free the point with delCard first.
        cards[i] = obj.GetComponent<Card>();
        cards[i].level = level;
        cards[i].name = i;
    }

    public void delCard(int point)
    {
        // An empty point is left as it is.
        if (cards[point] != null)
        {
            Destroy(cards[point].gameObject);
            cards[point] = null;
        }
    }

    public void setLvUpEffect(int lvUp, int point)
    {
        addCard(lvUp, point + "");
        // The level-up effect removes itself after 1 second.
        Destroy(Instantiate(PrefapList.instance.effect[0], transformCardPoint.GetChild(point).position, Quaternion.identity), 1f);
    }

    /// <summary>
    /// A new record also opens the centre effect, which holds the board until its whiteLight
    /// event closes it, and the new-hero panel.
    /// </summary>
    public void setLvUpEffect(int lvUp, int point, int i)
    {
        setLvUpEffect(lvUp, point);
        lvUpEffectCenter.transform.GetChild(0).gameObject.SetActive(true);
        // lvUp is zero-based, so level 4 is shown as Hero 5.
        newHeroPanel.transform.GetChild(0).GetComponent<Text>().text = "Hero " + (lvUp + 1);
        newHeroPanel.SetActive(true);
    }

    public void disableLvUpCenter(GameObject panel, float time)
    {
        StartCoroutine(delayDisableLvUpCenter(panel, time));
    }

    private IEnumerator delayDisableLvUpCenter(GameObject panel, float time)
    {
        yield return new WaitForSeconds(time);
        lvUpEffectCenter.transform.GetChild(0).gameObject.SetActive(false);
        panel.SetActive(false);
    }

    public void setTutorial(int step)
    {
        // Steps advance only in order: with the saved step at 0, setTutorial(1) stores 1, while
        // setTutorial(3) changes nothing. A repeated call changes nothing either.
        if (SaveGame.instance.getKey(StaticVar.keySaveGame[2], 0) == step - 1)
        {
            SaveGame.instance.setKey(step, StaticVar.keySaveGame[2]);
        }
    }

    public void damageEffect(Vector3 pos, int dame)
    {
        Transform pool = damageEffectPool.transform;
        for (int i = 0; i < pool.childCount; i++)
        {
            GameObject g = pool.GetChild(i).gameObject;
            // The first hidden entry is reused; when all entries are busy, no text is shown.
            if (!g.activeSelf)
            {
                g.transform.position = pos;
                g.GetComponent<Text>().text = "-" + dame;
                g.SetActive(true);
                StartCoroutine(UIController.instance.delayDisableObject(g, 0.5f));
                return;
            }
        }
    }

    public void openCoinFly(Vector2 pos)
    {
        // Coins fly to child 2 of the top-centre bar.
        StartCoroutine(fly(coinEffect.transform, UIController.instance.transformTopCenter.GetChild(2).gameObject));
    }

    public void openDiamondFly(Vector2 pos)
    {
        StartCoroutine(fly(diamondEffectPool.transform, UIController.instance.diamondText.gameObject));
    }

    /// <summary>
    /// Enemy shows the coin (child 0 of a free pool entry) up to 0.1 s after the kill; each one
    /// shown and not yet flying then flies to its counter, and is free again back at its entry.
    /// </summary>
    private IEnumerator fly(Transform pool, GameObject target)
    {
        // Waiting 0.12 s outlasts the 0.1 s window, so a coin that was just shown is already
        // active when the pool is scanned.
        yield return new WaitForSeconds(0.12f);
        for (int i = 0; i < pool.childCount; i++)
        {
            Transform item = pool.GetChild(i).GetChild(0);
            if (item.gameObject.activeSelf && !flying.Contains(item))
            {
                StartCoroutine(land(item, target));
            }
        }
    }

    private IEnumerator land(Transform item, GameObject target)
    {
        flying.Add(item);
        yield return item.GetComponent<CoinFlyEffect>().MoveOverSeconds(item.gameObject, target.transform.position, Random.Range(0.4f, 0.6f));
        // Resetting the local position puts the item back on its pool entry for its next use.
        item.localPosition = Vector3.zero;
        flying.Remove(item);
    }

    public void resetGift()
    {
        giftBox.SetActive(false);
        // CancelInvoke drops every pending Invoke on this component, so an earlier showGift cannot
        // fire before the new timer.
        CancelInvoke();
        Invoke("showGift", giftTime);
    }

    public void showGift()
    {
        giftBox.SetActive(true);
    }

    public void gift(GameObject box, int type)
    {
        string s;
        // Each branch sets the notice; the box is hidden and the timer restarted whatever the
        // type.
        if (type == (int)GiftData.Level)
        {
            // On a full board addCard's own notice stands.
            s = addCard(levelBuy()) ? "You get a hero card!" : null;
        }
        else if (type == (int)GiftData.SpeedAttack)
        {
            addSeconds(12);
            s = "Attack x2 for 60 s!";
        }
        else if (type == (int)GiftData.PlusCoin)
        {
            addSeconds(15);
            s = "Gold x2 for 60 s!";
        }
        else if (type == (int)GiftData.Coin)
        {
            // Twice the quick-buy price, so a price of 80 gives 160 gold.
            int c = 2 * costHero(levelBuy());
            changeCoin(c);
            s = "You get " + c + " gold!";
        }
        else
        {
            // RatioCost and every other type not matched above land here.
            addSeconds(16);
            s = "Heroes 20% off for 60 s!";
        }
        if (s != null)
        {
            UIController.instance.setNotication(s, 2);
        }
        box.SetActive(false);
        resetGift();
    }

    private void addSeconds(int key)
    {
        // Adds 60 to the value saved under the key, so two gifts of the same kind give 120.
        SaveGame.instance.setKey(SaveGame.instance.getKey(StaticVar.keySaveGame[key], 0) + 60, StaticVar.keySaveGame[key]);
    }

    /// <summary>
    /// A skill, while its count (Ice key 19, Boom key 18) lasts: Ice slows every enemy to half
    /// speed for 5 s, Boom takes half the blood of every enemy.
    /// </summary>
    public void gift(int type)
    {
        // Any type other than Ice is treated as Boom.
        int key = type == (int)GiftData.Ice ? 19 : 18;
        int count = SaveGame.instance.getKey(StaticVar.keySaveGame[key], 0);
        if (count <= 0)
        {
            return;
        }
        // One use is spent even when no living enemy is on the board.
        SaveGame.instance.setKey(count - 1, StaticVar.keySaveGame[key]);
        foreach (Enemy enemy in FindObjectsOfType<Enemy>())
        {
            if (enemy.IsDie)
            {
                continue;
            }
            if (key == 19)
            {
                enemy.slowDown(0.5f, 5);
            }
            else
            {
                // Half the current blood with a floor of 1: Blood 7 gives 3, and Blood 1 gives 1.
                int dame = Mathf.Max(1, enemy.Blood / 2);
                damageEffect(enemy.transform.GetChild(0).position, dame);
                enemy.changeBlood(dame);
            }
        }
        // Refreshes the skill counts on screen.
        setTopCenter();
    }

    public void watchVideoFinish()
    {
        MissionController.instance.eventDailyMission(9, 1);
    }
}
