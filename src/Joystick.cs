/*
 * Lets the player drag cards with the mouse and drop them to merge, place or move them. Each frame
 * while isTouch is set, checkMove handles the drag. A press picks a card with a point raycast, and
 * the card follows the cursor while the button is held. On release, a circle cast around the
 * cursor finds a target. A card of the same level merges into one of the next level, a free
 * "Fight" slot spawns a hero, and a free "CardPoint" moves the card; anything else sends the card
 * back. The fields cardChoose and ishold carry the drag state between frames.
 */
using UnityEngine;

public class Joystick : MonoBehaviour
{
    /// <summary>
    /// Awake keeps the first Joystick as instance, and any later copy destroys its own GameObject.
    /// </summary>
    public static Joystick instance;
    /// <summary>
    /// The card being dragged, or null when none is held. rayCast(Vector3, float) reads its name to
    /// skip the dragged card's own collider, so it must be set before that overload is called.
    /// </summary>
    public GameObject cardChoose;
    /// <summary>
    /// The last cursor position, converted to world space.
    /// </summary>
    public Vector2 position;
    /// <summary>
    /// Set to true by init in Start. Update only runs checkMove while it is true.
    /// </summary>
    public bool isTouch;
    /// <summary>
    /// Set on a press and cleared on release. It stays true even when the press hit no card, so
    /// later presses are ignored until the button is released.
    /// </summary>
    public bool ishold;
    private void Awake()
    {
        if(instance== null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        init();
    }
    private void init()
    {
        isTouch = true;
    }
    // Update is called once per frame
    void Update()
    {
        if(isTouch)
        {
            checkMove();
        }
    }
    public void checkMove()
    {
        // Input is skipped entirely while the first child of lvUpEffectCenter is active, or when
        // there is no GameplayController.
        if(GameplayController.instance!=null)
            if (GameplayController.instance.lvUpEffectCenter.transform.GetChild(0).gameObject.activeSelf == false)
            {
                // Physics2D only uses x and y, so the camera's z in ScreenToWorldPoint does not
                // affect the hit test.
                if (Input.GetMouseButtonDown(0) && ishold == false)
                {
                    ishold = true;
                    cardChoose = rayCast(Camera.main.ScreenToWorldPoint(Input.mousePosition), "Card", "CardList");
                }
                // This also runs on the press frame, so the card snaps to the cursor at once.
                if (ishold == true && cardChoose != null)
                {
                    position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    cardChoose.transform.position = position;

                }
                if (Input.GetMouseButtonUp(0) && ishold == true && cardChoose != null)
                {
                    position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Looks for a target within radius 1, checking cards first, then "Fight"
                    // slots, then "CardPoint" targets.
                    GameObject cardCenter = rayCast(position, 1);
                    if (cardCenter != null)
                    {
                        Card cardChooseC = (Card)cardChoose.GetComponent(typeof(Card));
                        if (cardCenter.tag == "Card")
                        {
                            Card cardCenterC = (Card)cardCenter.GetComponent(typeof(Card));
                            if (cardCenterC.level == cardChooseC.level)
                            {
                                // For example, two level 3 cards give lvUp 4, and idCard keeps the
                                // target card's name for the effect.
                                int lvUp = cardCenterC.level + 1;
                                int idCard = cardCenterC.name;
                                bool isActiveEff = false;
                                // When the merge sets a new highest level below 15, this records
                                // cardMax and calls setCoinBuy. It grants one blood if play is on
                                // and blood is under level.blood, and it reports lvUp + 1 to
                                // mission group 4 once that reaches its key. isActiveEff then
                                // selects the setLvUpEffect overload that takes the extra 0
                                // argument.
                                if (GameplayController.instance.cardMax < lvUp && lvUp < 15)
                                {
                                    GameplayController.instance.cardMax = lvUp;
                                    isActiveEff = true;
                                    GameplayController.instance.setCoinBuy();

                                    if (GameplayController.instance.blood < GameplayController.instance.level.blood && GameplayController.instance.play)
                                    {
                                        GameplayController.instance.blood += 1;
                                        GameplayController.instance.setTopCenter();
                                    }
                                    if ((lvUp + 1) >= MissionController.instance.getKey(MissionController.instance.keyProcessGroupMission[4], 0))
                                    {
                                        MissionController.instance.setEventGroupMission(4, lvUp + 1);
                                    }
                                }
                                // A merge that would reach 15 or more is refused. For example, two
                                // level 14 cards give 15, and the dragged card snaps back through
                                // resetPosition.
                                if (lvUp < 15)
                                {
                                    // Both source cards are deleted by name, then setLvUpEffect
                                    // receives the new level and the target card's name.
                                    GameplayController.instance.delCard(cardChooseC.name);
                                    GameplayController.instance.delCard(cardCenterC.name);
                                    GameplayController.instance.setTutorial(2);
                                    if (isActiveEff == false)
                                    {
                                        
                                        GameplayController.instance.setLvUpEffect(lvUp, idCard);
                                    }
                                    else
                                    {
                                        GameplayController.instance.setLvUpEffect(lvUp, idCard, 0);
                                    }
                                }
                                else
                                {
                                    Card cardParent = (Card)cardChoose.GetComponent(typeof(Card));
                                    cardParent.resetPosition();
                                }
                            }
                            else
                            {
                                Card cardParent = (Card)cardChoose.GetComponent(typeof(Card));
                                cardParent.resetPosition();
                            }
                        }
                        else if (cardCenter.tag == "Fight")
                        {
                            // Uses the first active hero slot with no children. The new hero
                            // becomes that slot's child, which marks the slot as filled.
                            for (int i = 0; i < GameplayController.instance.transformHeroList.GetChildCount(); i++)
                            {
                                if (GameplayController.instance.transformHeroList.GetChild(i).gameObject.activeSelf && GameplayController.instance.transformHeroList.GetChild(i).GetChildCount() == 0)
                                {
                                    // Levels below 15 index heroListPrefaps and listHero directly.
                                    // Any other level is offset by 100 into heroVipListPrefaps and
                                    // getHeroVip, so level 102 uses index 2.
                                    if (cardChooseC.level < 15)
                                    {

                                        GameObject obj = Instantiate(PrefapList.instance.heroListPrefaps[cardChooseC.level], GameplayController.instance.transformHeroList.GetChild(i));
                                        obj.transform.localScale = new Vector3(1 * 2, 1 * 2, 1);
                                        Hero hero = obj.GetComponent<Hero>();
                                        HeroData heroData = DontDestroyOnload.instance.listHero[cardChooseC.level];
                                        // The lifetime is LifeTime * (1 + plusBulletTower) *
                                        // speedAttack, cut to an int. For example, 10 * 1.5 * 1
                                        // gives 15.
                                        hero.loadHero("Hero_" + heroData.Level, heroData.Level, (int)(heroData.LifeTime * (1 + GameplayController.instance.plusBulletTower) * GameplayController.instance.speedAttack), heroData.Dame, heroData.SpeedAttack, GameplayController.instance.transformHeroList.GetChild(i).position, heroData.Distance);
                                        GameplayController.instance.delCard(cardChooseC.name);
                                        cardChoose = null;
                                        ishold = false;
                                        // localPosition is zeroed after loadHero, which centres
                                        // the hero on its slot.
                                        obj.transform.localPosition = new Vector3(0, 0, 0);
                                        GameplayController.instance.setTutorial(3);
                                    }
                                    else
                                    {
                                        GameObject obj = Instantiate(PrefapList.instance.heroVipListPrefaps[cardChooseC.level - 100], GameplayController.instance.transformHeroList.GetChild(i));
                                        obj.transform.localScale = new Vector3(1 * 2, 1 * 2, 1);
                                        Hero hero = obj.GetComponent<Hero>();
                                        Hero heroData = StaticVar.getHeroVip(cardChooseC.level - 100);
                                        hero.loadHero("HeroVip_" + heroData.Level, heroData.Level, (int)(heroData.LifeTime * (1 + GameplayController.instance.plusBulletTower)* GameplayController.instance.speedAttack), heroData.Dame, heroData.SpeedAttack, GameplayController.instance.transformHeroList.GetChild(i).position, heroData.Distance);

                                        GameplayController.instance.delCard(cardChooseC.name);
                                        cardChoose = null;
                                        ishold = false;
                                        obj.transform.localPosition = new Vector3(0, 0, 0);
                                    }
                                    // Returning here skips the shared reset at the end, so both
                                    // branches above clear cardChoose and ishold themselves.
                                    return;
                                }
                            }
                            // No free slot was found, so the card goes back to its place.
                            Card cardParent = (Card)cardChoose.GetComponent(typeof(Card));
                            cardParent.resetPosition();
                        }
                        else
                        {
                            // For a "CardPoint" target, the card is removed and added again at the
                            // point's name with the same level.
                            GameplayController.instance.delCard(cardChooseC.name);
                            GameplayController.instance.addCard(cardChooseC.level, cardCenter.name);
                        }
                    }
                    else
                    {
                        Card cardParent = (Card)cardChoose.GetComponent(typeof(Card));
                        cardParent.resetPosition();
                    }
                    // Clears the drag state after every release outcome except hero placement,
                    // which has already returned.
                    cardChoose = null;
                    ishold = false;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    cardChoose = null;
                    ishold = false;
                }
            }

    }
    /// <summary>
    /// A cast with a zero direction acts as a point test. It returns the first hit, in RaycastAll's
    /// order, that has the given tag and a parent transform with the given name, or null when there
    /// is none.
    /// </summary>
    public GameObject rayCast(Vector3 vec,string tag,string name)
    {
        RaycastHit2D[] hit = Physics2D.RaycastAll(vec, new Vector2(0, 0), 1000);
        for (int i = 0; i < hit.Length; i++)
        {
            if(hit[i].collider.tag==tag&&hit[i].collider.transform.parent.name==name)
            {
                return hit[i].collider.gameObject;
            }
        }
        return null;
    }
    /// <summary>
    /// Casts a circle of radius distance around vec. Targets are chosen by priority (Card, then
    /// Fight, then CardPoint) regardless of hit order. Colliders named like cardChoose are skipped,
    /// and a CardPoint only counts when checkCardList returns false for its name.
    /// </summary>
    public GameObject rayCast(Vector3 vec,float distance)
    {
        RaycastHit2D[] hit = Physics2D.CircleCastAll(vec,distance, new Vector2(0, 0));
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.tag == "Card" && cardChoose.name != hit[i].collider.name)
            {
                return hit[i].collider.gameObject;
            }
        }
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.tag == "Fight" && cardChoose.name != hit[i].collider.name)
            {
                return hit[i].collider.gameObject;
            }
        }
        for (int i = 0; i < hit.Length; i++)
        {
            if (hit[i].collider.tag == "CardPoint" && cardChoose.name != hit[i].collider.name && !GameplayController.instance.checkCardList(hit[i].collider.name))
            {
                return hit[i].collider.gameObject;
            }
        }
        return null;
    }
}
