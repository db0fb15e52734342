/*
 * Builds the Gameplay scene in code and registers the prefab resources it uses. registerResources
 * turns numbered prefabs from Host into cards, heroes, bullets and enemies and registers each one
 * under its folder path. build then creates the controllers, the spin wheel, the board, the effect
 * pools and the UI panels, and wires them into the fields of GameplayController, UIController,
 * ShopController and the others. Every object comes from child, which places it at its parent's
 * world position plus an offset. box adds a tagged collider to such an object, pool makes a set of
 * numbered entries, and prefabs makes a set of numbered prefabs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Gameplay scene and its prefabs. Board (world units): card points "0".."11" on a 4x3 grid,
/// x -8..-2 step 2, y -2..-6 step -2; the fight area x -9..0, y -0.5..1.5 with 5 hero slots at
/// y 0.5; the enemies walk left along y 3 from the spawn at x 9 to the tower at x -9.
/// </summary>
public static class GameplayScene
{
    /// <summary>
    /// Program.registerScenes calls this right after registering the two scenes, before any scene
    /// loads.
    /// </summary>
    public static void registerResources()
    {
        // Resources are named from 1, as PrefapList sorts them.
        void list(string path, string name, int n, System.Action<GameObject, int> make)
        {
            // The prefab names start at 1 while make gets the zero-based index, so Card1 is built
            // with level 0 and Card15 with level 14.
            foreach (GameObject g in prefabs(name, n, make, 1))
            {
                Host.RegisterResource(path, g);
            }
        }
        list("Prefaps/Cards", "Card", 15, (g, i) => card(g, i));
        list("Prefaps/Heros", "Hero", 15, (g, i) => g.AddComponent<Hero>());
        list("Prefaps/Bullets", "Bullet", 15, (g, i) => bullet(g));
        // Enemies get 18 prefabs. Their first child, Blood, sits 0.8 above the enemy with its
        // Image fully filled, and GameplayController.gift places damage text at child 0.
        list("Prefaps/Enemies", "Enemy", 18, (g, i) =>
        {
            g.tag = "Enemy";
            g.AddComponent<Rigidbody2D>();
            g.AddComponent<BoxCollider2D>();
            g.AddComponent<Animator>();
            child(g, "Blood", 0, 0.8f).AddComponent<Image>().fillAmount = 1;
            g.AddComponent<Enemy>();
        });
        // Fifteen sprites named heroCoinBuy0 to heroCoinBuy14, all registered under the same path.
        for (int i = 0; i < 15; i++)
        {
            Host.RegisterResource("Sprites/Heros/heroCoinBuy", new Sprite { name = "heroCoinBuy" + i });
        }
    }

    static void card(GameObject g, int level)
    {
        g.tag = "Card";
        // The collider matches the 1.5 by 1.5 card point boxes, so a card at a point covers it
        // exactly.
        g.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
        g.AddComponent<Card>().level = level;
    }

    static void bullet(GameObject g)
    {
        g.AddComponent<Rigidbody2D>();
        Boom boom = g.AddComponent<Boom>();
        // Hero.shoot passes this radius back into defaultBoom, so it sets the blast size of both
        // regular and VIP bullets.
        boom.radius = 1.5f;
        boom.layer = -1;
    }

    static GameObject child(GameObject parent, string name, float x = 0, float y = 0, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent != null)
        {
            g.transform.SetParent(parent.transform);
        }
        // The offset is added to the parent's world position, so x and y act as a local offset;
        // with no parent they are world coordinates.
        g.transform.position = (parent == null ? Vector3.zero : parent.transform.position) + new Vector3(x, y, 0);
        // An object created inactive also hides its children, so a child under a hidden panel
        // stays unseen even though it is itself active.
        g.SetActive(active);
        return g;
    }

    static GameObject box(GameObject parent, string name, string tag, float x, float y, float w, float h)
    {
        GameObject g = child(parent, name, x, y);
        g.tag = tag;
        g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return g;
    }

    static GameObject pool(string name, int n, System.Action<GameObject> make)
    {
        GameObject g = child(null, name);
        for (int i = 0; i < n; i++)
        {
            // Entries are named name0, name1 and so on, and make gets each entry to add its own
            // children or components.
            make(child(g, name + i));
        }
        return g;
    }

    static GameObject[] prefabs(string name, int n, System.Action<GameObject, int> make, int first = 0)
    {
        return Enumerable.Range(0, n).Select(i =>
        {
            // Names start at first, but make gets the zero-based index; with first 0, as for the
            // VIP lists, CardVip0 gets level 100.
            GameObject g = Host.Prefab(name + (first + i));
            make(g, i);
            return g;
        }).ToArray();
    }

    public static void build()
    {
        GameplayController game = child(null, "GameplayController").AddComponent<GameplayController>();
        UIController ui = child(null, "UIController").AddComponent<UIController>();
        ShopController shop = child(null, "ShopController").AddComponent<ShopController>();
        child(null, "EffectText").AddComponent<EffectText>();
        child(null, "Joystick").AddComponent<Joystick>();
        child(null, "MissionController").AddComponent<MissionController>();
        child(null, "SaveGame").AddComponent<SaveGame>();
        child(null, "RealTime").AddComponent<RealTime>();
        SoundController sound = child(null, "SoundController").AddComponent<SoundController>();
        sound.listSound = Enumerable.Range(0, 16).Select(i => new AudioClip { name = "sound" + i }).ToArray();
        sound.backgroundMusic = new AudioClip { name = "backgroundMusic" };

        PrefapList prefap = child(null, "PrefapList").AddComponent<PrefapList>();
        // VIP cards take levels from 100 up, which GameplayController.addCard maps back to
        // cardVipListPrefaps by subtracting 100.
        prefap.cardVipListPrefaps = prefabs("CardVip", 3, (g, i) => card(g, 100 + i));
        prefap.heroVipListPrefaps = prefabs("HeroVip", 3, (g, i) => g.AddComponent<Hero>());
        prefap.bulletVipListPrefaps = prefabs("BulletVip", 3, (g, i) => bullet(g));
        prefap.boomEffect = prefabs("BoomEffect", 2, (g, i) => { });
        prefap.effect = prefabs("LvUpEffect", 1, (g, i) => { });

        Spin spin = child(null, "Spin").AddComponent<Spin>();
        spin.roll = child(spin.gameObject, "Roll").transform;
        for (int i = 0; i < 6; i++)
        {
            GameObject slot = child(spin.roll.gameObject, "Slot" + i);
            child(slot, "Light", 0, 0, false);
            child(slot, "Icon");
            child(slot, "Item");
        }
        spin.spinReward = child(spin.gameObject, "SpinReward", 0, 0, false);
        GameObject rewards = child(child(child(spin.spinReward, "Popup"), "Frame"), "Title");
        // Rewards is made under Title's parent, so it is a sibling of Title inside Frame, not its
        // child.
        rewards = child(rewards.transform.parent.gameObject, "Rewards");
        for (int i = 0; i < 6; i++)
        {
            child(rewards, "Reward" + i);
        }

        // The board.
        GameObject board = child(null, "Board");
        GameObject points = child(board, "CardPoints");
        for (int i = 0; i < 12; i++)
        {
            // The name is the index as a string, which GameplayController parses with int.Parse.
            // Index i sits in column i % 4 and row i / 4, so point 5 lands at x -6, y -4.
            box(points, i + "", "CardPoint", -8 + 2 * (i % 4), -2 - 2 * (i / 4), 1.5f, 1.5f);
        }
        // The 12 points made here size GameplayController's cards array in its Start.
        game.transformCardPoint = points.transform;
        game.transformCardList = child(board, "CardList").transform;
        GameObject fight = box(board, "Fight", "Fight", -4.5f, 0.5f, 9, 2);
        GameObject heroes = child(fight, "HeroList");
        for (int i = 0; i < 5; i++)
        {
            // Slots sit relative to Fight's x of -4.5: Slot0 ends at world x -8 and Slot4 at -4.5
            // + 2.5 = -2.
            child(heroes, "Slot" + i, -3.5f + 1.5f * i, 0);
        }
        game.transformHeroList = heroes.transform;
        box(board, "Tower", "Tower", -9, 3, 1, 2);
        game.spawnPoint = child(board, "SpawnPoint", 9, 3).transform;
        game.giftBox = child(board, "GiftBox", 5, -3);
        game.giftBox.AddComponent<Gift>();
        child(board, "SkillIce", 4, -6).AddComponent<Gift>();
        child(board, "SkillBoom", 6, -6).AddComponent<Gift>();

        // Effects.
        game.coinEffect = pool("CoinEffect", 8, g => child(g, "Coin", 0, 0, false).AddComponent<CoinFlyEffect>());
        // Like the coin pool, each entry stays active and holds a hidden child, because
        // GameplayController.fly checks child 0 of each entry and flies only the shown ones.
        game.diamondEffectPool = pool("DiamondEffect", 4, g => child(g, "Diamond", 0, 0, false).AddComponent<CoinFlyEffect>());
        // Damage texts hide the entry itself instead, which matches the activeSelf check in
        // damageEffect; 10 entries allow at most 10 texts at once.
        game.damageEffectPool = pool("DamageEffect", 10, g => { g.AddComponent<Text>(); g.SetActive(false); });
        game.lvUpEffectCenter = child(null, "LvUpEffectCenter");
        // The centre effect is child 0 of LvUpEffectCenter and starts hidden; GameplayController
        // shows and hides it through GetChild(0).
        child(child(game.lvUpEffectCenter, "Effect", 0, 0, false), "Light").AddComponent<DestroyGameObject>();
        game.lvUpEffectCenter.transform.GetChild(0).gameObject.AddComponent<LvUpEffect>();
        game.newHeroPanel = child(null, "NewHeroPanel", 0, 0, false);
        // The Text must stay child 0, as setLvUpEffect writes the hero number through GetChild(0).
        child(game.newHeroPanel, "Text").AddComponent<Text>();
        game.ratePanel = child(null, "RatePanel", 0, 0, false);

        // The screen: panels that the code checks with activeSelf start hidden.
        GameObject u = ui.gameObject;
        ui.deadPanel = child(u, "DeadPanel", 0, 0, false);
        ui.noticationPanel = child(u, "NoticationPanel", 0, 0, false);
        ui.noticationText = child(ui.noticationPanel, "Text").AddComponent<Text>();
        ui.sharePanel = child(u, "SharePanel", 0, 0, false);
        ui.resumePanel = child(u, "ResumePanel", 0, 0, false);
        ui.loadingPanel = child(u, "LoadingPanel", 0, 0, false);
        ui.waveText2 = child(u, "WaveText2", 0, 0, false);
        ui.timeItemPanel = child(u, "TimeItemPanel");
        for (int i = 0; i < 5; i++)
        {
            child(ui.timeItemPanel, "Item" + i);
        }
        // One panel object is shared by UIController and ShopController.
        ui.shopPanel = shop.shopPanel = child(u, "ShopPanel", 0, 0, false);
        // The shop's frame: title, the three tabs (1-3), then the hero (4), item (5) and diamond (6) pages;
        // the shop opens on the hero page.
        GameObject shopFrame = child(ui.shopPanel, "Frame");
        foreach (string name in new[] { "Title", "TabHero", "TabDiamond", "TabItem" })
        {
            child(shopFrame, name);
        }
        shop.heroPanel = child(child(shopFrame, "HeroPage"), "HeroPanel");
        GameObject list = child(shop.heroPanel, "List");
        for (int i = 0; i < 15; i++)
        {
            child(list, "Hero" + i);
        }
        // The item page starts hidden, so its ItemPanel stays unseen until the page is shown.
        shop.itemPanel = child(child(shopFrame, "ItemPage", 0, 0, false), "ItemPanel");
        list = child(shop.itemPanel, "List");
        for (int i = 0; i < 11; i++)
        {
            child(list, "Item" + i);
        }
        child(shopFrame, "DiamondPage", 0, 0, false);
        shop.shopBuyPanel = child(u, "ShopBuyPanel", 0, 0, false);
        GameObject popup = child(shop.shopBuyPanel, "Popup");
        child(popup, "Title");
        GameObject frame = child(popup, "Frame");
        child(frame, "Title");
        list = child(frame, "Icons");
        for (int i = 0; i < 11; i++)
        {
            child(list, "Icon" + i);
        }
    }
}
