using UnityEngine;

/// <summary>
/// A card on the board: a child of CardList named as its point, with name the point's number.
/// </summary>
public class Card : MonoBehaviour
{
    public int level;
    public new int name;

    public void resetPosition()
    {
        transform.position = GameplayController.instance.transformCardPoint.GetChild(name).position;
    }
}
