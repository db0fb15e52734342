/*
 * Moves a coin object onto a target's position and then deactivates it. The movement uses either
 * an iTween tween, whose completion message calls disable, or a coroutine that steps a linear
 * interpolation every 0.05 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinFlyEffect : MonoBehaviour
{
    void Start()
    {

    }

    public void fly(GameObject target)
    {
        iTween.MoveTo(gameObject, iTween.Hash(
         "position", target.transform.position,
         "time", Random.Range(0.5f, 1f),
         "easetype", iTween.EaseType.easeInQuart,
         "oncomplete", "disable"
        ));
    }
    public void flys(GameObject target)
    {
        StartCoroutine(MoveOverSeconds(gameObject, target.transform.position, Random.Range(0.4f, 0.6f)));
    }


    public IEnumerator MoveOverSeconds(GameObject objectToMove, Vector2 end, float seconds)
    {
        float elapsedTime = 0;
        Vector2 startingPos = objectToMove.transform.position;
        while (elapsedTime < seconds)
        {
            objectToMove.transform.position = Vector2.Lerp(startingPos, end, (elapsedTime / seconds));
            // Time advances by the fixed wait rather than measured frame time: with seconds 0.5
            // the loop runs ten steps, then snaps the coin to end before disable.
            elapsedTime += 0.05f;
            yield return new WaitForSeconds(0.05f);
        }
        objectToMove.transform.position = end;
        disable();
    }
    public void disable()
    {
        gameObject.SetActive(false);
    }
}
