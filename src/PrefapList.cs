/*
 * Keeps the prefab arrays that other scripts read through a single static instance. Most arrays
 * are filled in the Inspector. loadPrefaps replaces four of them with prefabs loaded from
 * Resources folders, sorted into a fixed order.
 */
using UnityEngine;
using System.Linq;

public class PrefapList : MonoBehaviour
{
    public static PrefapList instance;
    public GameObject[] cardListPrefaps;
    [Header("")]
    public GameObject[] cardVipListPrefaps;
    [Header("")]
    public GameObject[] heroListPrefaps;
    [Header("")]
    public GameObject[] bulletListPrefaps;
    [Header("")]
    public GameObject[] bulletVipListPrefaps;
    [Header("")]
    public GameObject[] bloodListPrefaps;
    [Header("")]
    public GameObject[] enemyListPrefaps;
    [Header("")]
    public GameObject[] heroVipListPrefaps;
    [Header("")]
    public GameObject[] boomEffect;
    [Header("")]
    public GameObject[] boomBulletPrefaps;
    [Header("")]
    public GameObject[] effect;


    void Awake()
    {

        // The first PrefapList to wake becomes the shared instance. Any later copy destroys its
        // whole GameObject, so only one set of arrays stays reachable.
        if (instance == null)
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

    }

    public void loadPrefaps()
    {
        // The second OrderBy replaces the first as the main key, and LINQ ordering is stable. The
        // result is sorted by name length, with ties in name order: "Card9" (5 characters) comes
        // before "Card10" (6 characters), and "Card10" comes before "Card11".
        cardListPrefaps = Resources.LoadAll<GameObject>("Prefaps/Cards").OrderBy(go => go.name).OrderBy(go => go.name.Length).ToArray();
        // Hero, bullet and enemy prefabs use the same length-then-name ordering. The VIP, blood,
        // boom and effect arrays are not touched here and keep their Inspector values.
        heroListPrefaps = Resources.LoadAll<GameObject>("Prefaps/Heros").OrderBy(go => go.name).OrderBy(go => go.name.Length).ToArray();
        bulletListPrefaps = Resources.LoadAll<GameObject>("Prefaps/Bullets").OrderBy(go => go.name).OrderBy(go => go.name.Length).ToArray();
        enemyListPrefaps = Resources.LoadAll<GameObject>("Prefaps/Enemies").OrderBy(go => go.name).OrderBy(go => go.name.Length).ToArray();
    }
}
