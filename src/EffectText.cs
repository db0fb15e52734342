/*
 * Drives the floating HUD texts. A singleton holds the effect objects and caches their transforms.
 * The count methods show a "+delta" label and tick a counter upward through chained coroutines,
 * while the plus methods show a single signed label. Each label is the Text on the first child of
 * its object. Switching the object off before writing and on again afterwards re-enables it even
 * when it is already visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class EffectText : MonoBehaviour
{
    public static EffectText instance;
    public GameObject coinEffect;
    public GameObject scoreEffect;
    public GameObject levelUpEffect;

    public GameObject coinEffectPlus;
    public GameObject scoreEffectPlus;
    public GameObject skillPointEffectPlus;
    public GameObject expEffectPlus;
    public GameObject diamondEffectPlus;

    public Transform transformCoinEffectPlus;
    public Transform transformCoinEffect;
    public Transform transformScoreEffectPlus;
    public Transform transformScoreEffect;
    public Transform transformExpEffectPlus;
    public Transform transformSkillPointEffectPlus;
    public Transform transformDiamondEffectPlus;

    /// <summary>
    /// These hold the running count chains, so that a new count can stop the old one.
    /// </summary>
    Coroutine coinCount, scoreCount;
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
        // loadTransform runs even on a duplicate being destroyed, so every effect object field
        // must be assigned or this throws.
        loadTransform();
    }

    void Start()
    {
    }

    private void loadTransform()
    {
        transformCoinEffectPlus = coinEffectPlus.transform;
        transformCoinEffect = coinEffect.transform;
        transformScoreEffectPlus = scoreEffectPlus.transform;
        transformScoreEffect = scoreEffect.transform;
        transformExpEffectPlus = expEffectPlus.transform;
        transformSkillPointEffectPlus = skillPointEffectPlus.transform;
        transformDiamondEffectPlus =diamondEffectPlus.transform ;
    }
    /// <summary>
    /// The counter moves from the old value toward the new one in jumpStep steps every 0.05 s and
    /// hides when less than one step remains, so the last shown value can fall short of coinNew.
    /// jumpStep must be positive or the loop never ends. A new count stops the earlier one.
    /// </summary>
    public void effectCoinCount(int coinOld, int coinNew, int jumpStep)
    {
        if (coinCount != null) StopCoroutine(coinCount);
        coinEffectPlus.SetActive(false);
        // The plus label shows the whole difference at once: coinOld 100 and coinNew 130 give
        // "+30".
        transformCoinEffectPlus.GetChild(0).GetComponent<Text>().text = "+" + (coinNew - coinOld);
        coinEffectPlus.SetActive(true);
        transformCoinEffect.GetChild(0).GetComponent<Text>().text = coinOld + "";
        coinEffect.SetActive(true);
        coinCount = StartCoroutine(effectCoinCountIEnumerator(coinOld, coinNew, jumpStep));
    }
    private IEnumerator effectCoinCountIEnumerator(int coinOld, int coinNew, int jumpStep)
    {
        yield return new WaitForSeconds(0.05f);
        // Each pass waits 0.05 s, then starts a fresh coroutine for the next step instead of
        // looping. coinCount is reassigned each time, so the stop in effectCoinCount reaches the
        // live link. With 100, 130 and step 7 the counter shows 107, 114, 121 and 128, then hides
        // because only 2 remain.
        if (coinNew - coinOld >= jumpStep)
        {
            coinOld += jumpStep;
            transformCoinEffect.GetChild(0).GetComponent<Text>().text = coinOld + "";
            coinCount = StartCoroutine(effectCoinCountIEnumerator(coinOld, coinNew, jumpStep));
        }
        else
        {
            coinEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Follows the same scheme as the coin count, using the score objects and the scoreCount
    /// handle. jumpStep must be positive for the chain to end.
    /// </summary>
    public void effectScoreCount(int scoreOld, int scoreNew, int jumpStep)
    {
        if (scoreCount != null) StopCoroutine(scoreCount);
        scoreEffectPlus.SetActive(false);
        transformScoreEffectPlus.GetChild(0).GetComponent<Text>().text = "+" + (scoreNew - scoreOld);
        scoreEffectPlus.SetActive(true);
        transformScoreEffect.GetChild(0).GetComponent<Text>().text = scoreOld + "";
        scoreEffect.SetActive(true);
        scoreCount = StartCoroutine(effectScoreCountIEnumerator(scoreOld, scoreNew, jumpStep));
    }
    private IEnumerator effectScoreCountIEnumerator(int scoreOld, int scoreNew, int jumpStep)
    {
        yield return new WaitForSeconds(0.05f);
        if (scoreNew - scoreOld >= jumpStep)
        {
            scoreOld += jumpStep;
            transformScoreEffect.GetChild(0).GetComponent<Text>().text = scoreOld + "";
            scoreCount = StartCoroutine(effectScoreCountIEnumerator(scoreOld, scoreNew, jumpStep));
        }
        else
        {
            scoreEffect.SetActive(false);
        }
    }
    public void effectExpTextPlus(int i)
    {
        expEffectPlus.SetActive(false);
        transformExpEffectPlus.GetChild(0).GetComponent<Text>().text ="+" + i ;
        expEffectPlus.SetActive(true);
    }
    public void effectSkillPointTextPlus(int i)
    {
        skillPointEffectPlus.SetActive(false);
        // Zero counts as a gain. Amounts of zero or more get an orange "+" label, and negative
        // amounts get a red label whose minus sign comes from the number itself.
        if(i>=0)
        {transformSkillPointEffectPlus.GetChild(0).GetComponent<Text>().color=new Color32(255,155,0,255);
        transformSkillPointEffectPlus.GetChild(0).GetComponent<Text>().text ="+" + i ;
        }
        else
        {transformSkillPointEffectPlus.GetChild(0).GetComponent<Text>().color=new Color32(255,0,0,255);
        transformSkillPointEffectPlus.GetChild(0).GetComponent<Text>().text =i+"" ;

        }
        skillPointEffectPlus.SetActive(true);
    }
    public void effectDiamondTextPlus(int i)
    {
        diamondEffectPlus.SetActive(false);
        // Uses the same sign rule as skill points, with light blue for gains.
        if(i>=0)
        {transformDiamondEffectPlus.GetChild(0).GetComponent<Text>().color=new Color32(80,207,255,255);
        transformDiamondEffectPlus.GetChild(0).GetComponent<Text>().text = "+" + i ;
        }
        else
        {transformDiamondEffectPlus.GetChild(0).GetComponent<Text>().color=new Color32(255, 0, 0,255);
        transformDiamondEffectPlus.GetChild(0).GetComponent<Text>().text =i+"" ;
        }
        diamondEffectPlus.SetActive(true);
    }
}
