/*
 * Drives the shop screen. While the shop panel is open, a repeating coroutine refreshes the prices
 * and cover states of the hero and item slots from GameplayController coin and card data and from
 * SaveGame values. Purchases go through buyHero and buyItem. They spend coin, diamonds or skill
 * points, update the saved counters, and then call buyItemFinish, which shows the matching popup
 * entry, plays a sound and reports daily mission event 6. The ads methods request a rewarded ad
 * and grant diamonds or gold from its callback. Slots are found by child position in the
 * hierarchy, so the panels' child order must match these indices.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShopController : MonoBehaviour
{
    public static ShopController instance;
    public GameObject shopPanel;
    public GameObject heroPanel;
    public GameObject towerPanel;
    public GameObject itemPanel;
    public GameObject coinPanel;
    public GameObject shopBuyPanel;
    /// <summary>
    /// Keeps one ShopController as the shared instance. Duplicates destroy their GameObject.
    /// </summary>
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
    void Start()
    {
        StartCoroutine(delayLoadShop());
    }
    /// <summary>
    /// Refreshes every 0.5 s, and only while shopPanel is active. Each pass starts a fresh copy of
    /// itself and then ends, so one pending copy exists at a time. Unity stops it when this
    /// component's object is disabled or destroyed.
    /// </summary>
    IEnumerator delayLoadShop()
    {
        yield return new WaitForSeconds(0.5f);
        if (shopPanel.activeSelf)
        {
            loadHero();
            loadItem();
        }
        StartCoroutine(delayLoadShop());
    }
    /// <summary>
    /// Each child i of the hero panel's first child is a hero slot. Its children 1 and 2 both show
    /// the cost. Child 0's child 4 turns off once i ≤ cardMax. Child 2 turns off only when the slot
    /// can be bought under the rules below.
    /// </summary>
    public void loadHero()
    {
        int coin = GameplayController.instance.coin;
        Transform trHero = heroPanel.transform.GetChild(0);
        int cardMax = GameplayController.instance.cardMax;
        for (int i = 0; i < trHero.childCount; i++)
        {
            // The same price as buyHero takes.
            int cost = GameplayController.instance.costHero(i);
            trHero.GetChild(i).GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = cost.ToString();
            trHero.GetChild(i).GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = cost.ToString();
            // With fewer than 12 cards, slot i needs the coins and i ≤ cardMax − 3. With cardMax 5
            // and enough coins, child 2 is off for slots 0 to 2, slots 3 to 5 have child 2 on but
            // child 4 off, and slots 6 and up have child 4 on.
            if (cardMax < 12)
            {
                if (cardMax >= i)
                    trHero.GetChild(i).GetChild(0).GetChild(4).gameObject.SetActive(false);
                else
                    trHero.GetChild(i).GetChild(0).GetChild(4).gameObject.SetActive(true);
                if (cost <= coin && cardMax - 3 >= i)
                    trHero.GetChild(i).GetChild(2).gameObject.SetActive(false);
                else
                    trHero.GetChild(i).GetChild(2).gameObject.SetActive(true);
            }
            else if (i < 12)
            {
                if (cardMax >= i)
                    trHero.GetChild(i).GetChild(0).GetChild(4).gameObject.SetActive(false);
                else
                    trHero.GetChild(i).GetChild(0).GetChild(4).gameObject.SetActive(true);
                if (cost <= coin && cardMax - 3 >= i)
                    trHero.GetChild(i).GetChild(2).gameObject.SetActive(false);
                else
                    trHero.GetChild(i).GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                // From slot 12 on, the slot needs cardMax ≥ i and cardMax ≥ 14 instead of the
                // three-slot margin. With cardMax 14, slots 12 to 14 are buyable when coins allow.
                if (cardMax >= i)
                    trHero.GetChild(i).GetChild(0).GetChild(4).gameObject.SetActive(false);
                else
                    trHero.GetChild(i).GetChild(0).GetChild(4).gameObject.SetActive(true);
                if (cost <= coin && cardMax >= i && cardMax >= 14)
                    trHero.GetChild(i).GetChild(2).gameObject.SetActive(false);
                else
                    trHero.GetChild(i).GetChild(2).gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Returns 100-ns ticks since 1970-01-01, measured from local DateTime.Now (not UTC). It
    /// returns 0 if any step throws.
    /// </summary>
    public long getTime()
    {
        try
        {
            DateTime date = DateTime.Now;
            long ticks = date.Ticks;
            DateTime epochStart = new DateTime(1970, 1, 1);
            return (ticks - epochStart.Ticks);
        }
        catch
        {
            return 0;
        }
    }
    /// <summary>
    /// Coins are checked first and taken only after addCard succeeds. A refused card costs nothing
    /// and plays no sound.
    /// </summary>
    public void buyHero(int i)
    {
        int cost = GameplayController.instance.costHero(i);
        if (GameplayController.instance.checkCoin(cost))
        {
            if (GameplayController.instance.addCard(i))
            {
                GameplayController.instance.changeCoin(-cost);
                SoundController.instance.turnOnMusic(7);
            }
        }
    }

    /// <summary>
    /// Slots 0 to 2 are upgrades paid in skill points. Slots from 3 on are paid in diamonds at
    /// StaticVar.costItem[i − 3].
    /// </summary>
    public void loadItem()
    {
        int diamond = SaveGame.instance.getKey(StaticVar.keySaveGame[1], 0);
        int skillPoint = SaveGame.instance.getKey(StaticVar.keySaveGame[24], 0);
        Transform trItem = itemPanel.transform.GetChild(0);
        for (int i = 0; i < 3; i++)
        {
            // Upgrade cost is saved level / 3 + 1 with integer division: levels 0 to 2 cost 1, and
            // level 7 costs 3. buyItem uses the same formula, so the shown price matches the
            // charge.
            int cost = SaveGame.instance.getKey(StaticVar.keySaveGame[20 + i], 0) / 3 + 1;
            trItem.GetChild(i).GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = cost.ToString();
            trItem.GetChild(i).GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = cost.ToString();
            trItem.GetChild(i).GetChild(0).GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = "Level: " + SaveGame.instance.getKey(StaticVar.keySaveGame[20 + i], 0);
            // Child 2 turns off when the player has enough skill points, and stays on otherwise.
            if (skillPoint >= cost)
            {
                trItem.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                trItem.GetChild(i).GetChild(2).gameObject.SetActive(true);

            }
        }
        for (int i = 3; i < trItem.childCount; i++)
        {
            int cost = StaticVar.costItem[i - 3];
            trItem.GetChild(i).GetChild(1).GetChild(0).GetChild(0).GetComponent<Text>().text = cost.ToString();
            trItem.GetChild(i).GetChild(2).GetChild(0).GetChild(0).GetComponent<Text>().text = cost.ToString();
            if (cost <= diamond)
            {
                trItem.GetChild(i).GetChild(2).gameObject.SetActive(false);
            }
            else
            {
                trItem.GetChild(i).GetChild(2).gameObject.SetActive(true);
            }
        }
    }
    public void buyItem(int i)
    {
        // Amount added by the consumable purchases (items 5 to 9).
        int countBuy = 600;
        // Diamond items are charged through setDiamond with a negative amount. The saved counter
        // changes and the popup shows only when that call returns true.
        if (i > 2 && SaveGame.instance.checkDiamond( StaticVar.costItem[i - 3]))
        {
            if (i == 5)
            {
                if (SaveGame.instance.setDiamond(- StaticVar.costItem[i - 3]))
                {
                    // Item 5 adds 600 to the value saved under keySaveGame[16]. Items 6, 7 and 8
                    // do the same for keys 12, 15 and 14.
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[16], 0) + countBuy), StaticVar.keySaveGame[16]);
                    Debug.Log("buyItem  " + i);
                    buyItemFinish(i);
                }
            }
            else if (i == 6)
            {
                if (SaveGame.instance.setDiamond(- StaticVar.costItem[i - 3]))
                {
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[12], 0) + countBuy), StaticVar.keySaveGame[12]);
                    Debug.Log("buyItem  " + i);
                    buyItemFinish(i);
                }
            }
            else if (i == 7)
            {
                if (SaveGame.instance.setDiamond(- StaticVar.costItem[i - 3]))
                {
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[15], 0) + countBuy), StaticVar.keySaveGame[15]);
                    Debug.Log("buyItem  " + i);
                    buyItemFinish(i);
                }
            }
            else if (i == 8)
            {
                if (SaveGame.instance.setDiamond(- StaticVar.costItem[i - 3]))
                {
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[14], 0) + countBuy), StaticVar.keySaveGame[14]);
                    Debug.Log("buyItem  " + i);
                    buyItemFinish(i);
                }
            }
            else if (i == 9)
            {
                
                if (SaveGame.instance.setDiamond(- StaticVar.costItem[i - 3]))
                {
                    // Item 9 is saved as "<first>_<amount>". A purchase keeps the first part and
                    // adds 600 to the amount, so "120_600" becomes "120_1200". An empty value is
                    // created as RealTime seconds followed by "_600". A saved value without "_"
                    // throws at strs[1].
                    string key = SaveGame.instance.getKey(StaticVar.keySaveGame[17]);
                    if (key.Length > 0)
                    {

                        string[] strs = key.Split('_');
                        strs[1] = (int.Parse(strs[1]) + countBuy).ToString();
                        SaveGame.instance.setKey(strs[0] + "_" + strs[1], StaticVar.keySaveGame[17]);
                        Debug.Log("buyItem  " + i);
                    }
                    else
                    {
                        SaveGame.instance.setKey(RealTime.instance.seconds + "_" + countBuy, StaticVar.keySaveGame[17]);
                    }
                    buyItemFinish(i);
                }
            }
            else if (i == 10)
            {
                
                if (SaveGame.instance.setDiamond(- StaticVar.costItem[i - 3]))
                {
                    // Item 10 adds one to the count under keySaveGame[11] and refreshes the ticket
                    // display.
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[11], 0) +1), StaticVar.keySaveGame[11]);
                    Debug.Log("buyItem  " + i);
                    UIController.instance.setTicket();
                    buyItemFinish(i);
                }
            }
            else if (i == 3)
            {
                
                if (SaveGame.instance.setDiamond(- StaticVar.costItem[i - 3]))
                {
                    // Items 3 and 4 increment keys 18 and 19. The skill display is refreshed with
                    // both counts, so either purchase updates both values shown.
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0) + 1), StaticVar.keySaveGame[18]);
                    Debug.Log("buyItem  " + i);
                    UIController.instance.setSkill(SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0), SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0));
                    buyItemFinish(i);
                }
            }
            else if (i == 4)
            {
                
                if (SaveGame.instance.setDiamond(- StaticVar.costItem[i - 3]))
                {
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0) + 1), StaticVar.keySaveGame[19]);
                    Debug.Log("buyItem  " + i);
                    UIController.instance.setSkill(SaveGame.instance.getKey(StaticVar.keySaveGame[18], 0), SaveGame.instance.getKey(StaticVar.keySaveGame[19], 0));
                    buyItemFinish(i);
                }
            }
            // Runs after any diamond-path attempt, even one where setDiamond refused.
            UIController.instance.setDiamond();
        }
        else
        {
            // Skill-point upgrades raise the level under keySaveGame[20 + i] by one. The next
            // price then follows from the loadItem formula.
            int cost = SaveGame.instance.getKey(StaticVar.keySaveGame[20 + i], 0) / 3 + 1;
            if (i == 0)
            {
                
                if (SaveGame.instance.changeSkillPoint(-cost))
                {
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[20], 0) + 1), StaticVar.keySaveGame[20]);
                    Debug.Log("buyItem  " + i);
                    buyItemFinish(i);
                }
            }
            else if (i == 1)
            {
                
                if (SaveGame.instance.changeSkillPoint( -cost))
                {
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[21], 0) + 1), StaticVar.keySaveGame[21]);
                    Debug.Log("buyItem  " + i);
                    buyItemFinish(i);
                }
            }
            else if (i == 2)
            {
                
                if (SaveGame.instance.changeSkillPoint( - cost))
                {
                    SaveGame.instance.setKey((SaveGame.instance.getKey(StaticVar.keySaveGame[22], 0) + 1), StaticVar.keySaveGame[22]);
                    Debug.Log("buyItem  " + i);
                    buyItemFinish(i);
                }
            }
            // Called after every pass through this branch.
            GameplayController.instance.setPlusTower();
        }
    }
    /// <summary>
    /// Shows the purchase popup. All entries in its list are hidden first, and then only entry i is
    /// shown, so the list needs a child at every item index bought. The call also plays sound 4 and
    /// reports daily mission event 6 with a count of 1.
    /// </summary>
    public void buyItemFinish(int i)
    {
        shopBuyPanel.SetActive(true);
        for (int j = 0; j < shopBuyPanel.transform.GetChild(0).GetChild(1).GetChild(1).childCount; j++)
        {
            shopBuyPanel.transform.GetChild(0).GetChild(1).GetChild(1).GetChild(j).gameObject.SetActive(false);
        }
        shopBuyPanel.transform.GetChild(0).GetChild(1).GetChild(1).GetChild(i).gameObject.SetActive(true);
        UIController.instance.popupScale(shopBuyPanel.transform.GetChild(0).gameObject, new Vector2(0, 0));
        SoundController.instance.turnOnMusic(4);
        MissionController.instance.eventDailyMission(6, 1);
    }
    public void ads2() {
        UnityEvent event1 = new UnityEvent();
            event1.AddListener(() =>
            {
                Debug.Log("meo meo");
            });
        LormeTix.Bridge.BridgeController.instance.ShowRewardedAd(event1, null);
    }
    public void ads(int i)
    {
        // The reward is granted inside the listener passed to ShowRewardedAd, not when the ad is
        // requested. The listener captures i: 0 gives 15 diamonds, and any other value gives 200
        // gold.
        UnityEvent event1 = new UnityEvent();
        event1.AddListener(() =>
        {
            if (i == 0)
            {
                SaveGame.instance.setDiamond(15);
                UIController.instance.setNotication("You get 15 diamond!", 3);
                SoundController.instance.turnOnMusic(8);
            }
            else
            {
                GameplayController.instance.changeCoin(200);
                UIController.instance.setNotication("You get 200 gold!", 3);
                SoundController.instance.turnOnMusic(8);
            }
        });
        LormeTix.Bridge.BridgeController.instance.ShowRewardedAd(event1, null);
    }
}
