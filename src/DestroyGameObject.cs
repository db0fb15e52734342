/*
 * Holds small public actions that other code can call on this object: destroying it, toggling it,
 * hiding the parent's LvUpEffect and closing the new-hero panel.
 */
using UnityEngine;

public class DestroyGameObject : MonoBehaviour
{
    void Start()
    {
    }

    public void destroy()
    {
        Destroy(gameObject);
    }
    public void setActiveTrue()
    {
        gameObject.SetActive(true);
    }
    public void setActiveFalse()
    {
        gameObject.SetActive(false);
    }
    public void setActiveFalseLvUpEffect()
    {
        // This local shadows the inherited gameObject property and holds the parent, which must
        // carry an LvUpEffect.
        GameObject gameObject=this.gameObject.transform.parent.gameObject;
        LvUpEffect lvUpEffect = gameObject.GetComponent<LvUpEffect>();
        lvUpEffect.setActiveFalse();
    }
    public void whiteLight()
    {
        GameplayController.instance.disableLvUpCenter(GameplayController.instance.newHeroPanel, 1f);
    }
}
