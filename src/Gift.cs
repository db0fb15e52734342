/*
 * Turns a gift object into a random reward through GameplayController. When an object whose name
 * contains "Gift" starts, it asks the controller to reset gifts.
 */
using UnityEngine;

public class Gift : MonoBehaviour
{
    void Awake()
    {
    }

    void Start()
    {

        if (gameObject.name.IndexOf("Gift") >=0)
        {
            GameplayController.instance.resetGift();
        }
    }
    public void resetGift()
    {
        GameplayController.instance.resetGift();
        
    }
    public void gift()
    {
        // The draw covers 0 to 10 nearly evenly, since 1000 is not a multiple of 11. Level and
        // SpeedAttack get 1 in 11 each, PlusCoin 2, Coin 3 and RatioCost 4, so every value maps to
        // a gift.
        int ran=Random.Range(0,1000)%11;
        if(ran==2)
        {
        GameplayController.instance.gift(gameObject, (int)GiftData.Level);
        }
        else if(ran==5)
        {
        GameplayController.instance.gift(gameObject, (int)GiftData.SpeedAttack);
        }
        else if(ran==0|| ran==3)
        {
        GameplayController.instance.gift(gameObject, (int)GiftData.PlusCoin);
        }
        else if(ran==1||ran==4||ran==8)
        {
        GameplayController.instance.gift(gameObject, (int)GiftData.Coin);
        }
        else if(ran==6||ran==7||ran==9||ran==10)
        {
        GameplayController.instance.gift(gameObject, (int)GiftData.RatioCost);
        }
        Debug.Log("gift  "+ran);
    }
    public void giftAnimation()
    {
        // The test is greater than zero, so "Ice" must come after the first character of the name.
        // A name that only starts with "Ice" gets the Boom gift.
        if (gameObject.name.IndexOf("Ice") >0)
        {
            GameplayController.instance.gift((int)GiftData.Ice);
        }
        else
        {GameplayController.instance.gift((int)GiftData.Boom);
        }

    }
    public void setActiveTrue()
    {
        gameObject.SetActive(true);
    }
    public void setActiveFalse()
    {
        gameObject.SetActive(false);
    }
}
