/*
 * Moves one enemy leftward under physics while the game is playing, keeps its health bar in step
 * and handles its death. Damage goes through changeBlood, which applies it 0.05 s later. The first
 * hit that takes health to zero or below pays coin, and during play may also grant diamonds,
 * experience and score, then calls die. Touching a Tower calls changeBlood(-1) on
 * GameplayController and kills the enemy without any reward. EnemyData holds the same base stats
 * as a plain serializable record.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Enemy : MonoBehaviour
{

    private int blood;
    private int bloodMax;
    private int coin;
    private float speed;
    private string iD;
    private Rigidbody2D body;
    private Vector2 defaultPos;
    private int level;
    private bool run;
    private bool isDie;
    private Image bloodUI;
    private Animator anim;
    private float coefficientSpeed;
    private Coroutine slowing;
    void Awake()
    {
        body = GetComponent<Rigidbody2D>();
        defaultPos = body.position;
        // Child 0 must hold an Image, whose fillAmount serves as the health bar.
        bloodUI = transform.GetChild(0).GetComponent<Image>();
        coefficientSpeed = 1;
        run = false;
        isDie = false;
        anim = GetComponent<Animator>();
    }

    void Start()
    {
    }

    void FixedUpdate()
    {
        addVelocity();
    }
    public void addVelocity()
    {
        // Only x velocity is driven, and y is left to physics. When not running, or when play is
        // false, both components are zeroed, so the body also stops falling.
        if (run&& GameplayController.instance.play)
        {
            // Negative x moves the enemy left: speed 2 under a 0.5 slow gives an x velocity of -1.
            body.velocity = new Vector2(-1*speed* coefficientSpeed, body.velocity.y);
        }
        else
        {
            body.velocity = new Vector2(0, 0);
        }
    }
    public void changeBlood(int i)
    {
        StartCoroutine(delayChangeBlood(i));
    }
    private IEnumerator delayChangeBlood(int i)
    {
        yield return new WaitForSeconds(0.05f);
        // Hits that arrive after death still subtract, but the isDie check stops the reward and
        // die from running twice.
        blood -= i;
        if (blood > 0)
        {
            // Fill is health over maximum as a float: 30 of 120 gives 0.25.
            bloodUI.fillAmount = (1f * blood) / (bloodMax);
        }
        else
        {
            if(!isDie)
            {
                bloodUI.fillAmount = 0;
                // A diamond drops only when this remainder is 5. For level 0 the modulus is 80,
                // and 13 of the 1000 possible draws leave 5, a 1.3% chance. 80 - level must not be
                // zero.
                int plusGem = Random.Range(0,1000)%(80-level);
                coinEffect();
                GameplayController.instance.openCoinFly(body.position);
                // Coin is paid even when play is false, multiplied by the current coin bonus and
                // truncated.
                GameplayController.instance.changeCoin( (int)(coin* GameplayController.instance.coefficientPlusCoin));
                if(GameplayController.instance.play)
                {
                    if(plusGem==5)
                {
                    diamondEffect();
                    // The same variable is reused as the diamond amount, 2 to 5, because the
                    // integer upper bound is exclusive.
                    plusGem=Random.Range(2,6);
                    GameplayController.instance.openDiamondFly(body.position);
                    SaveGame.instance.setDiamond(plusGem);
                    
                }
                    // Experience grows with the level: level 3 gives 5 + 15 = 20 exp and 200
                    // score.
                    int plusScore=5+5*GameplayController.instance.level.level;
                    SaveGame.instance.changeExp(plusScore);
                    // The step is worked out from the old score before the score is raised. For
                    // 200 added it is 1 + 200/7 = 29, so the counter ticks six times and then
                    // hides.
                    EffectText.instance.effectScoreCount(GameplayController.instance.score,GameplayController.instance.score+plusScore*10,1+plusScore*10/(7));
                    GameplayController.instance.score+=plusScore*10;
                    GameplayController.instance.setTopCenter();
                    MissionController.instance.eventGroupMission(7,1);
                    
                    
                }
                
                
                die();
            }
                

            
        }

    }
    public void coinEffect()
    {
        StartCoroutine(delayCoinEffect());
    }
     private IEnumerator delayCoinEffect()
     {
         yield return new WaitForSeconds(Random.Range(0.04f,0.1f));
         // Reuses the first pooled coin whose child 0 is inactive. If all are active, no coin is
         // shown and no sound plays.
         Transform pool=GameplayController.instance.coinEffect.transform;
         for(int i=0;i<pool.childCount;i++)
         {
             if(!pool.GetChild(i).GetChild(0).gameObject.activeSelf)
             {
                 pool.GetChild(i).position=body.position;
                 pool.GetChild(i).GetChild(0).gameObject.SetActive(true);
                 SoundController.instance.turnOnMusic(7);
                 break;
             }
         }
    }
    /// <summary>
    /// Runs the same pool search as coinEffect, but immediately and without sound.
    /// </summary>
    public void diamondEffect()
    {
        Transform pool=GameplayController.instance.diamondEffectPool.transform;
        for(int i=0;i<pool.childCount;i++)
        {
            if(!pool.GetChild(i).GetChild(0).gameObject.activeSelf)
            {
                pool.GetChild(i).position=body.position;
                pool.GetChild(i).GetChild(0).gameObject.SetActive(true);
                break;
            }
        }
    }

    public void die()
    {
        // A disabled collider is no longer found by tower collisions or by Boom's circle cast.
        GetComponent<BoxCollider2D>().enabled = false;
        run = false;
        isDie = true;
        if(level<9)
        {SoundController.instance.turnOnMusic((int)Sound.enemyDie);
        }
        else
        {SoundController.instance.turnOnMusic((int)Sound.enemyDieboss);
        }
        anim.SetTrigger("Die");
    }
    public void loadEnemy(int blood, float speed, string iD, int level, int coin)
    {
        this.blood = blood;
        this.bloodMax = blood;
        this.speed = speed;
        this.iD = iD;
        this.level = level;
        this.coin = coin;
        // Nothing moves until loadEnemy sets run, because Awake starts the enemy stopped.
        run = true;

    }
    void OnCollisionEnter2D(Collision2D other)
    {
        if(other.gameObject.tag=="Tower")
        {
            GameplayController.instance.changeBlood(-1);
            transform.GetChild(0).gameObject.SetActive(false);
            // Up to two contacts are read. The effect spawns at the first contact, and only if the
            // collision reports any.
            ContactPoint2D[] contacts = new ContactPoint2D[2];
            int numberOfContacts=other.GetContacts(contacts);
            if(numberOfContacts>0)
            {
            Instantiate(PrefapList.instance.boomEffect[1],contacts[0].point,Quaternion.identity);

            }
            SoundController.instance.turnOnMusic((int)Sound.towerBreak);

            die();
        }
    }
    /// <summary>
    /// A new slow only replaces the current one if it is at least as strong, meaning its factor is
    /// no higher, and it stops the earlier timer.
    /// </summary>
    public void slowDown(float f, float time)
    {
        if(coefficientSpeed>=f)
        {
            if (slowing != null) StopCoroutine(slowing);
        slowing = StartCoroutine(slowDownIEnumerator(f, time));

        }
    }
    private IEnumerator slowDownIEnumerator(float f, float time)
    {
        coefficientSpeed = f;
        yield return new WaitForSeconds(time);
        // The reset applies only if nothing else changed the factor during the wait.
        if (coefficientSpeed == f)
        {
            coefficientSpeed=1;
        }
    }
    public int Blood { get => blood; set => blood = value; }
    public float Speed { get => speed; set => speed = value; }
    public int Coin { get => coin; set => coin = value; }
    public string ID { get => iD; set => iD = value; }
    public Rigidbody2D Body { get => body; set => body = value; }
    public int Level { get => level; set => level = value; }

    public void destroy()
    {
        StartCoroutine(delayDestroy());
    }
    /// <summary>
    /// Disables the collider at once and destroys the object three seconds later.
    /// </summary>
    private IEnumerator delayDestroy()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        yield return new WaitForSeconds(3);

        StopAllCoroutines();
        Destroy(gameObject);
    }

    public bool IsDie { get => isDie; set => isDie = value; }
    public float CoefficientSpeed { get => coefficientSpeed; set => coefficientSpeed = value; }
}
[System.Serializable]
public class EnemyData
{
    private int bloodMax;
    private int coin;
    private float speed;
    private string iD;
    private int level;
    public EnemyData()
    {

    }
    public EnemyData(int blood, float speed, string iD, int level, int coin)
    {
        this.bloodMax = blood;
        this.speed = speed;
        this.iD = iD;
        this.level = level;
        this.coin = coin;

    }
    public float Speed { get => speed; set => speed = value; }
    public int Coin { get => coin; set => coin = value; }
    public string ID { get => iD; set => iD = value; }
    public int Level { get => level; set => level = value; }
    public int BloodMax { get => bloodMax; set => bloodMax = value; }
}
